/*
 * Reads and writes mail templates through one MailTemplateDAL, passing an mMailTemplate and a flag
 * to Call_SP_MailTemplate on every call. The list and ID lookups return the raw DataSet, while the
 * code lookup copies the first row into the model it built.
 */
using IxneNia.DAL.Master;
using IxneNia.Model.Master;
using System.Data;

namespace IxneNia.Controller.Master
{
    public class MailTemplateController
    {
        private MailTemplateDAL objDAL = new MailTemplateDAL();

        public DataSet GetMailTempleteAll()
        {
            mMailTemplate model = new mMailTemplate();
            return objDAL.Call_SP_MailTemplate(model, "A");
        }

        public DataSet GetMailTempleteByID(string ID)
        {
            mMailTemplate model = new mMailTemplate();
            model.MailTemplateID = ID;
            return objDAL.Call_SP_MailTemplate(model, "B");
        }

        public mMailTemplate GetMailTempleteByCode(string Code)
        {
            mMailTemplate model = new mMailTemplate();
            model.MailTempleteCode = Code;
            var ds = objDAL.Call_SP_MailTemplate(model, "E");
            // Only Tables[0] is read, and only its first row is used. An empty table gives null,
            // so callers must check for it.
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                model.MailTemplateID = dr["MailTemplateID"].ToString();
                model.MailTempleteCode = dr["MailTempleteCode"].ToString();
                model.Subject = dr["Subject"].ToString();
                model.Body = dr["Body"].ToString();
                model.Active = dr["Active"].ToString();
                return model;
            }
            else
                return null;
        }

        public DataSet AddUpdateMailTemplete(mMailTemplate model, string strflag)
        {
            // The flag comes straight from the caller instead of being fixed, as it is in the
            // methods above.
            return objDAL.Call_SP_MailTemplate(model, strflag);
        }
    }
}
