/*
 * Describes a contact after login: the ids linking it to its empanelment and broker records, name,
 * email, PAN, mobile, status, company, region and the isSentOTP marker. The tests expect null in
 * place of this object when the credentials do not match.
 */
namespace IxneNia.Model.Empanel
{
    public class mEmplLoginDetails
    {
        public string EmplContID { get; set; }
        public string EmpanelmentID { get; set; }
        public string BrokerID { get; set; }
        public string Name { get; set; }
        public string BrokerAccountID { get; set; }
        public string Email { get; set; }
        public string PanNo { get; set; }
        public string Mobile { get; set; }
        public string BrokerContactID { get; set; }
        public string Status { get; set; }
        public string CompanyName { get; set; }
        public string isSentOTP { get; set; }
        public string region { get; set; }
    }
}
