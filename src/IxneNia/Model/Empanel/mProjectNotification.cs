/*
 * Notification text tied to a ProjectID, with a target state and city, its own id and the
 * inserting user. All fields are strings.
 */
namespace IxneNia.Model.Empanel
{
    public class mProjectNotification
    {
        public string ProjectNotificationID { get; set; }
        public string ProjectID { get; set; }
        public string NotificationTitle { get; set; }
        public string NotificationBody { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string InsertedBy { get; set; }
    }
}
