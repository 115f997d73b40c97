/*
 * Parameters for TrackerDAL: EmplContID, ProjectID, NotificationID and Source, passed to its
 * stored procedures as text.
 */
namespace IxneNia.Model.Empanel
{
    public class mTracker
    {
        public string EmplContID { get; set; }
        public string ProjectID { get; set; }
        public string NotificationID { get; set; }
        public string Source { get; set; }
    }
}
