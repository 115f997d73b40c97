/*
 * Sends offer notification records, tied to an offer ID and a state and city, to one stored
 * procedure whose action the flag selects.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class OfferNotificationDAL
    {
        public DataSet OfferNotificationData(mOfferNotification m, string flag)
        {
            return DBHelper.ExecuteProcedure("OfferNotificationData", "p_flag", flag, "p_OfferNotificationID", m.OfferNotificationID,
                "p_OfferID", m.OfferID, "p_NotificationTitle", m.NotificationTitle, "p_NotificationBody", m.NotificationBody,
                "p_State", m.State, "p_City", m.City, "p_InsertedBy", m.InsertedBy);
        }
    }
}
