/*
 * Pairs an EmplId with an OTPNo string.
 */
namespace IxneNia.Model.Empanel
{
    public class mContactOTP
    {
        public string EmplId { get; set; }
        public string OTPNo { get; set; }
    }
}
