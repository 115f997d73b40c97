/*
 * Passes a flag and every mMailTemplate field as named parameters to the Call_SP_MailTemplate
 * stored procedure and returns the DataSet it produces.
 */
using IxneNia.Model.Master;
using System.Data;

namespace IxneNia.DAL.Master
{
    public class MailTemplateDAL
    {
        public DataSet Call_SP_MailTemplate(mMailTemplate model, string flag)
        {
            return DBHelper.ExecuteProcedure("Call_SP_MailTemplate", "p_flag", flag,
                "p_MailTemplateID", model.MailTemplateID, "p_MailTempleteCode", model.MailTempleteCode,
                "p_Subject", model.Subject, "p_Body", model.Body, "p_Active", model.Active);
        }
    }
}
