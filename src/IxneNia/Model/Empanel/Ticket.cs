/*
 * Describes one ticket almost entirely as strings: ticketID and queryID, subject, description,
 * timestamp, status, lastComment, and the filename, chatFilename and file fields. IsEscalated is
 * the only bool.
 */
namespace IxneNia.Model.Empanel
{
    public class Ticket
    {
        public string ticketID { get; set; }
        public string queryID { get; set; }
        public string subject { get; set; }
        public string description { get; set; }
        public string timestamp { get; set; }
        public string status { get; set; }
        public string lastComment { get; set; }
        public string filename { get; set; }
        public string chatFilename { get; set; }
        public string file { get; set; }
        public bool IsEscalated { get; set; }
    }
}
