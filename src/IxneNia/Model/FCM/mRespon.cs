using System.Collections.Generic;

namespace IxneNia.Model.FCM
{
    /// <summary>
    /// FCM's reply: the count of messages sent and one result per message.
    /// </summary>
    public class mRespon
    {
        public string success { get; set; }
        public string failure { get; set; }
        public List<Result> results { get; set; }

        public class Result
        {
            public string message_id { get; set; }
            public string error { get; set; }
        }
    }
}
