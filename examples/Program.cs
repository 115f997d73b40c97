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
            string code = "WELCOME-" + DateTime.Now.Ticks;

            // Job 1: mail templates
            MailTemplateController mail = new MailTemplateController();
            DataSet added = mail.AddUpdateMailTemplete(new mMailTemplate { MailTempleteCode = code, Subject = "Welcome", Body = "Hello #EmpanelmentName#", Active = "Y" }, "I");
            string id = added.Tables[0].Rows[0]["MailTemplateID"].ToString();
            mail.AddUpdateMailTemplete(new mMailTemplate { MailTemplateID = id, Subject = "Welcome aboard" }, "U");
            Console.WriteLine("Job 1: templates: " + mail.GetMailTempleteAll().Tables[0].Rows.Count);
            Console.WriteLine("Job 1: by ID " + id + ": " + mail.GetMailTempleteByID(id).Tables[0].Rows[0]["Subject"]);
            mMailTemplate byCode = mail.GetMailTempleteByCode(code);
            Console.WriteLine("Job 1: by code " + code + ": " + byCode.Subject + " / " + byCode.Body);
            Console.WriteLine("Job 1: unknown code gives null: " + (mail.GetMailTempleteByCode("NO-SUCH-CODE") == null));
        }
    }
}
