/*
 * Notification text tied to an OfferID, with a target state and city, its own id and the inserting
 * user.
 */
namespace IxneNia.Model.Empanel
{
    public class mOfferNotification
    {
        public string OfferNotificationID { get; set; }
        public string OfferID { get; set; }
        public string NotificationTitle { get; set; }
        public string NotificationBody { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string InsertedBy { get; set; }
    }
}
