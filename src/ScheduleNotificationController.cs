/*
 * Passes scheduled-notification requests to ScheduleNotificationDAL and returns its DataSet. Most
 * methods fix the action code ("INSERT", "ALL", "ID", "DELETE"). GetRegionsPushNotifications
 * instead takes its code from the caller's flag and sends only the selected state. GetTemplateById
 * uses a separate DAL call that takes no code.
 */
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.Controller.Empanel
{
    public class ScheduleNotificationController
    {
        ScheduleNotificationDAL objDAL = new ScheduleNotificationDAL();

        public DataSet GetRegionsPushNotifications(string flag,string selected_state)
        {
            mNotification model = new mNotification();
            model.State = selected_state;

            return objDAL.NotificationData(model,flag);
        }

        public DataSet InsertUpdateScheduleNotification(mScheduleNotification obj)
        {
            return objDAL.ScheduleNotificationData(obj,"INSERT");
        }

        public DataSet GetScheduleNotificationAll()
        {
            // An empty model is sent with "ALL", so no field is set on this side.
            mScheduleNotification model = new mScheduleNotification();           

            return objDAL.ScheduleNotificationData(model, "ALL");
        }
        /// <summary>
        /// Only NotificationID is filled in before the "ID" lookup.
        /// </summary>
        public DataSet GetScheduleNotificationByID(string NotificationID)
        {
            mScheduleNotification model = new mScheduleNotification();
            model.NotificationID = NotificationID;

            return objDAL.ScheduleNotificationData(model, "ID");
        }

        public DataSet GetTemplateById(int templateId)
        {
           return objDAL.GetTemplateById(templateId);          
        }

        public DataSet DeleteNotificationByID(string notificationId)
        {
            return objDAL.DeleteNotificationByID(notificationId, "DELETE");
        }
    }
}
