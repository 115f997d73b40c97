/*
 * Sends event notification records, tied to an event ID and a state and city, to one stored
 * procedure whose action the flag selects.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class EventNotificationDAL
    {
        public DataSet EventNotificationData(mEventNotification m, string flag)
        {
            return DBHelper.ExecuteProcedure("EventNotificationData", "p_flag", flag, "p_EventNotificationID", m.EventNotificationID,
                "p_EventID", m.EventID, "p_NotificationTitle", m.NotificationTitle, "p_NotificationBody", m.NotificationBody,
                "p_State", m.State, "p_City", m.City, "p_InsertedBy", m.InsertedBy);
        }
    }
}
