/*
 * A string-only record that ties emplID, ticketID and queryID to a zone, project, booking and
 * free-text description.
 */
namespace IxneNia.Model.Empanel
{
    public class QueryLog
    {
        public string emplID { get; set; }
        public string ticketID { get; set; }
        public string queryID { get; set; }
        public string zone { get; set; }
        public string project { get; set; }
        public string booking { get; set; }
        public string description { get; set; }
    }
}
