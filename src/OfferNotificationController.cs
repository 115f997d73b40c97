/*
 * Wraps OfferNotificationDAL.OfferNotificationData, where a one-letter flag picks the operation: A
 * with the caller's full model, B listing by OfferID, C for one notification by ID, and D marking
 * the send status. The readers fill only the key field on an empty model.
 */
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.Controller.Empanel
{
    public class OfferNotificationController
    {
        private readonly OfferNotificationDAL objDAL = new OfferNotificationDAL();

        public DataSet InsertUpdateNotification(mOfferNotification obj)
        {
            return objDAL.OfferNotificationData(obj, "A");
        }
        public DataSet GetNotificationAll(string OfferID)
        {
            mOfferNotification obj = new mOfferNotification();
            obj.OfferID = OfferID;
            return objDAL.OfferNotificationData(obj, "B");
        }
        public DataSet GetNotificationByID(string OfferNotificationID)
        {
            mOfferNotification obj = new mOfferNotification();
            obj.OfferNotificationID = OfferNotificationID;
            return objDAL.OfferNotificationData(obj, "C");
        }
        /// <summary>
        /// NotificationController.SendNotification calls this with a notification's source ID after
        /// pushing a row whose ChannelType is "offer".
        /// </summary>
        public DataSet UpdateNotificationSendStatus(string OfferNotificationID)
        {
            mOfferNotification obj = new mOfferNotification();
            obj.OfferNotificationID = OfferNotificationID;
            return objDAL.OfferNotificationData(obj, "D");
        }
    }
}
