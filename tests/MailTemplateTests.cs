/*
 * Checks the mail template controller end to end. A template inserted with mode "I" yields an ID,
 * and mode "U" edits it by that ID. The list, ID and code lookups must all then see the edited
 * template.
 */
using IxneNia.Controller.Master;
using IxneNia.Model.Master;
using System.Data;
using System.Linq;
using Xunit;

namespace IxneNia.Tests
{
    public class MailTemplateTests
    {
        public MailTemplateTests()
        {
            TestHost.Begin();
        }

        [Fact]
        public void TemplatesAreAddedListedAndReadByIdAndCode()
        {
            MailTemplateController ctrl = new MailTemplateController();
            string code1 = TestHost.Unique("T1-");
            string id1 = ctrl.AddUpdateMailTemplete(new mMailTemplate { MailTempleteCode = code1, Subject = "S1", Body = "B1", Active = "Y" }, "I").Tables[0].Rows[0]["MailTemplateID"].ToString();
            // Only Subject is set in this update, yet the asserts below expect Body to stay "B1",
            // so an update leaves fields it does not send unchanged.
            ctrl.AddUpdateMailTemplete(new mMailTemplate { MailTemplateID = id1, Subject = "S1 changed" }, "U");

            var codes = ctrl.GetMailTempleteAll().Tables[0].Rows.Cast<DataRow>().Select(r => r["MailTempleteCode"].ToString()).ToList();
            Assert.Contains(code1, codes);
            Assert.Equal(code1, ctrl.GetMailTempleteByID(id1).Tables[0].Rows[0]["MailTempleteCode"]);
            mMailTemplate byCode = ctrl.GetMailTempleteByCode(code1);
            Assert.Equal(id1, byCode.MailTemplateID);
            Assert.Equal("S1 changed", byCode.Subject);
            Assert.Equal("B1", byCode.Body);
            // A code that was never inserted yields null rather than an empty model.
            Assert.Null(ctrl.GetMailTempleteByCode(TestHost.Unique("NONE-")));
        }
    }
}
