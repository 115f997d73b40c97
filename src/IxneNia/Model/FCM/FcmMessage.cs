namespace IxneNia.Model.FCM
{
    /// <summary>
    /// The body posted to FCM: one message for one device token.
    /// </summary>
    public class FcmMessage
    {
        public Message message { get; set; }

        public class Message
        {
            public string token { get; set; }
            public Notification notification { get; set; }
        }

        public class Notification
        {
            public string title { get; set; }
            public string body { get; set; }
        }
    }
}
