/*
 * One mail template row as MailTemplateDAL passes it: id, code, subject, body and an Active flag,
 * all as strings.
 */
namespace IxneNia.Model.Master
{
    public class mMailTemplate
    {
        public string MailTemplateID { get; set; }
        public string MailTempleteCode { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string Active { get; set; }
    }
}
