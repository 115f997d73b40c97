/*
 * Handles scheduled notifications. Plain notification data goes to NotificationDAL, while schedule
 * records, template lookups and deletes call their own stored procedures.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class ScheduleNotificationDAL
    {
        public DataSet NotificationData(mNotification m, string flag)
        {
            // Delegates to a new NotificationDAL, so both classes send exactly the same
            // NotificationData parameters.
            return new NotificationDAL().NotificationData(m, flag);
        }

        /// <summary>
        /// Adds a template ID and a schedule date to the usual title, body, state and city fields.
        /// </summary>
        public DataSet ScheduleNotificationData(mScheduleNotification m, string flag)
        {
            return DBHelper.ExecuteProcedure("ScheduleNotificationData", "p_flag", flag, "p_NotificationID", m.NotificationID,
                "p_TemplateID", m.TemplateID, "p_NotificationTitle", m.NotificationTitle, "p_NotificationBody", m.NotificationBody,
                "p_State", m.State, "p_City", m.City, "p_ScheduleDate", m.ScheduleDate, "p_InsertedBy", m.InsertedBy);
        }

        /// <summary>
        /// Takes an int template ID and sends no flag.
        /// </summary>
        public DataSet GetTemplateById(int templateId)
        {
            return DBHelper.ExecuteProcedure("GetTemplateById", "p_TemplateID", templateId);
        }

        public DataSet DeleteNotificationByID(string notificationId, string flag)
        {
            return DBHelper.ExecuteProcedure("DeleteNotificationByID", "p_flag", flag, "p_NotificationID", notificationId);
        }
    }
}
