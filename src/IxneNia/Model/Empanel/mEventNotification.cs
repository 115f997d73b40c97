/*
 * Notification text for an EventID, with a target state and city, its own id and the user who
 * inserted it.
 */
namespace IxneNia.Model.Empanel
{
    public class mEventNotification
    {
        public string EventNotificationID { get; set; }
        public string EventID { get; set; }
        public string NotificationTitle { get; set; }
        public string NotificationBody { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string InsertedBy { get; set; }
    }
}
