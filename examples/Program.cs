/*
 * Runs the mail-template controller end to end: it inserts a template under a fresh code, reads
 * the generated ID from the insert's answer, and updates the template by that ID. It then lists
 * all templates, fetches the template by ID and then by code, and shows that an unknown code
 * yields null. Each step after the insert depends on that ID.
 */
using IxneNia.Controller.Master;
using IxneNia.Model.Master;
using System;
using System.Data;

namespace IxneNia.Example
{
    /// <summary>
    /// Calls the library as the portal does, against MariaDB and the stand-ins, and prints what comes back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            AspNetHost.BeginRequest();
            // Ticks change on every run, so each run inserts under a code that no earlier run
            // used.
            string code = "WELCOME-" + DateTime.Now.Ticks;

            // Mail templates
            MailTemplateController mail = new MailTemplateController();
            DataSet added = mail.AddUpdateMailTemplete(new mMailTemplate { MailTempleteCode = code, Subject = "Welcome", Body = "Hello #EmpanelmentName#", Active = "Y" }, "I");
            // The insert answers with its new row, and the ID is read from the first row of the
            // first table.
            string id = added.Tables[0].Rows[0]["MailTemplateID"].ToString();
            mail.AddUpdateMailTemplete(new mMailTemplate { MailTemplateID = id, Subject = "Welcome aboard" }, "U");
            Console.WriteLine("Mail templates: " + mail.GetMailTempleteAll().Tables[0].Rows.Count);
            Console.WriteLine("Mail templates: by ID " + id + ": " + mail.GetMailTempleteByID(id).Tables[0].Rows[0]["Subject"]);
            mMailTemplate byCode = mail.GetMailTempleteByCode(code);
            Console.WriteLine("Mail templates: by code " + code + ": " + byCode.Subject + " / " + byCode.Body);
            Console.WriteLine("Mail templates: unknown code gives null: " + (mail.GetMailTempleteByCode("NO-SUCH-CODE") == null));
        }
    }
}
