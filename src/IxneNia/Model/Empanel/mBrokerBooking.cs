/*
 * Carries one booking row keyed by EmplID and EmplContID, with its SFDC name, booking date,
 * project, region, title and amount all held as strings.
 */
namespace IxneNia.Model.Empanel
{
    public class mBrokerBooking
    {
        public string EmplContID { get; set; }
        public string EmplID { get; set; }
        public string SFDC_Name { get; set; }
        public string SFDC_PropStrengthBookingDateC { get; set; }
        public string SFDC_PropStrengthProjectC { get; set; }
        public string SFDC_Region { get; set; }
        public string title { get; set; }
        public string SFDC_Amount { get; set; }
    }
}
