/*
 * Describes one notification: title, body and subtitle, type and source id, channel type and id, a
 * mobile URL with an IsRedirect marker, image, link and link text, a state and city, the inserting
 * user, and start and end dates. All fields are strings, so the ids, the redirect marker and the
 * dates must be parsed by whoever reads them.
 */
namespace IxneNia.Model.Empanel
{
    public class mNotification
    {
        public string NotificationID { get; set; }
        public string NotificationTitle { get; set; }
        public string NotificationBody { get; set; }
        public string SubTitle { get; set; }
        public string NotificationType { get; set; }
        public string NotificationSourceID { get; set; }
        public string ChannelType { get; set; }
        public string ChannelID { get; set; }
        public string MobileUrl { get; set; }
        public string IsRedirect { get; set; }
        public string NotificationImage { get; set; }
        public string Link { get; set; }
        public string LinkText { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string InsertedBy { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
}
