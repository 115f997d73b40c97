/*
 * Ties a notification's content fields to one device entry. It holds the log and device-log ids,
 * the contact, device token and platform, a copy of the notification's title, body, type, channel,
 * link and image fields, the inserting user, an Active marker, a send status and an error message.
 * From and To are the only integer fields.
 */
namespace IxneNia.Model.Empanel
{
    public class mNotificationLog
    {
        public string NotificationLogID { get; set; }
        public string EmplContDeviceLogID { get; set; }
        public string EmplContID { get; set; }
        public string DeviceToken { get; set; }
        public string MobilePlatform { get; set; }
        public string NotificationID { get; set; }
        public string NotificationTitle { get; set; }
        public string NotificationBody { get; set; }
        public string NotificationSubTitle { get; set; }
        /// <summary>
        /// Both NotificationSubTitle and SubTitle exist here, and nothing in this type copies one
        /// into the other.
        /// </summary>
        public string SubTitle { get; set; }
        public string NotificationSourceID { get; set; }
        public string NotificationType { get; set; }
        public string ChannelType { get; set; }
        public string MobileUrl { get; set; }
        public string ChannelID { get; set; }
        public string IsRedirect { get; set; }
        public string NotificationImage { get; set; }
        public string Link { get; set; }
        public string LinkText { get; set; }
        public string InsertedBy { get; set; }
        public string Active { get; set; }
        public string SendStatus { get; set; }
        public string ErrorMsg { get; set; }
        public int From { get; set; }
        public int To { get; set; }
    }
}
