/*
 * A notification set for ScheduleDate, with its id, TemplateID, title, body, state, city and
 * inserting user. The date is kept as a string.
 */
namespace IxneNia.Model.Empanel
{
    public class mScheduleNotification
    {
        public string NotificationID { get; set; }
        public string TemplateID { get; set; }
        public string NotificationTitle { get; set; }
        public string NotificationBody { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string ScheduleDate { get; set; }
        public string InsertedBy { get; set; }
    }
}
