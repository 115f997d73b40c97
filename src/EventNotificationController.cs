/*
 * Wraps EventNotificationDAL.EventNotificationData, where a one-letter flag picks the operation: A
 * with the caller's full model, B listing by EventID, C for one notification by ID, and D marking
 * the send status. The readers fill only the key field on an otherwise empty model.
 */
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.Controller.Empanel
{
    public class EventNotificationController
    {
        private readonly EventNotificationDAL objDAL = new EventNotificationDAL();

        public DataSet InsertUpdateNotification(mEventNotification obj)
        {
            return objDAL.EventNotificationData(obj, "A");
        }
        public DataSet GetNotificationAll(string EventID)
        {
            mEventNotification obj = new mEventNotification();
            obj.EventID = EventID;
            return objDAL.EventNotificationData(obj, "B");
        }
        public DataSet GetNotificationByID(string EventNotificationID)
        {
            mEventNotification obj = new mEventNotification();
            obj.EventNotificationID = EventNotificationID;
            return objDAL.EventNotificationData(obj, "C");
        }
        /// <summary>
        /// NotificationController.SendNotification calls this with a notification's source ID once
        /// it has finished pushing a row whose ChannelType is "event".
        /// </summary>
        public DataSet UpdateNotificationSendStatus(string EventNotificationID)
        {
            mEventNotification obj = new mEventNotification();
            obj.EventNotificationID = EventNotificationID;
            return objDAL.EventNotificationData(obj, "D");
        }
    }
}
