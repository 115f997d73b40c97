/*
 * Carries OTPNo, CpName, ProjectName, CountryCode and Mobile, all as strings.
 */
namespace IxneNia.Model.Empanel
{
    public class mEOI
    {
        public string OTPNo { get; set; }
        public string CpName { get; set; }
        public string ProjectName { get; set; }
        public string CountryCode { get; set; }
        public string Mobile { get; set; }
    }
}
