/*
 * OTP exchange data for a contact: EmplContID and EmpanelmentID, mobile number, SMS message text,
 * actionCode, response and pin, all as strings.
 */
namespace IxneNia.Model.Empanel
{
    public class mOTP
    {
        public string EmplContID { get; set; }
        public string EmpanelmentID { get; set; }
        public string mobileNumber { get; set; }
        public string SMSmessage { get; set; }
        public string actionCode { get; set; }
        public string response { get; set; }
        public string pin { get; set; }
    }
}
