/*
 * Carries one enquiry row for an EmplID and EmplContID: SFDC name, site-visit date, region and
 * title, all as strings.
 */
namespace IxneNia.Model.Empanel
{
    public class mBrokerEnquiry
    {
        public string EmplContID { get; set; }
        public string EmplID { get; set; }
        public string SFDC_Name { get; set; }
        public string SFDC_DateOfSiteVisitC { get; set; }
        public string SFDC_Region { get; set; }
        public string title { get; set; }
    }
}
