/*
 * Stores and reads push notifications, their per-device send logs, tracker and project-interest
 * reports, and CP project-interest replies. Each goes through its own stored procedure, with the
 * flag sent first wherever one is taken.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class NotificationDAL
    {
        /// <summary>
        /// One call sends the content, type and source, channel, redirect and link fields, the
        /// image, and the state and city.
        /// </summary>
        public DataSet NotificationData(mNotification m, string flag)
        {
            return DBHelper.ExecuteProcedure("NotificationData", "p_flag", flag, "p_NotificationID", m.NotificationID,
                "p_NotificationTitle", m.NotificationTitle, "p_NotificationBody", m.NotificationBody, "p_SubTitle", m.SubTitle,
                "p_NotificationType", m.NotificationType, "p_NotificationSourceID", m.NotificationSourceID,
                "p_ChannelType", m.ChannelType, "p_ChannelID", m.ChannelID, "p_MobileUrl", m.MobileUrl, "p_IsRedirect", m.IsRedirect,
                "p_NotificationImage", m.NotificationImage, "p_Link", m.Link, "p_LinkText", m.LinkText, "p_State", m.State,
                "p_City", m.City, "p_InsertedBy", m.InsertedBy);
        }

        /// <summary>
        /// The tracker and the interest report send only the flag and the model's start and end
        /// dates; other model fields are not read.
        /// </summary>
        public DataSet NotificationTracker(mNotification m, string flag)
        {
            return DBHelper.ExecuteProcedure("NotificationTracker", "p_flag", flag, "p_StartDate", m.StartDate, "p_EndDate", m.EndDate);
        }

        public DataSet GetProjectInterestReport(mNotification m, string flag)
        {
            return DBHelper.ExecuteProcedure("GetProjectInterestReport", "p_flag", flag, "p_StartDate", m.StartDate, "p_EndDate", m.EndDate);
        }

        /// <summary>
        /// Each log row ties a notification to a device log and a contact, along with its send
        /// status, error message and From/To values.
        /// </summary>
        public DataSet NotificationLogData(mNotificationLog m, string flag)
        {
            return DBHelper.ExecuteProcedure("NotificationLogData", "p_flag", flag, "p_NotificationLogID", m.NotificationLogID,
                "p_EmplContDeviceLogID", m.EmplContDeviceLogID, "p_EmplContID", m.EmplContID, "p_DeviceToken", m.DeviceToken,
                "p_MobilePlatform", m.MobilePlatform, "p_NotificationID", m.NotificationID, "p_InsertedBy", m.InsertedBy,
                "p_Active", m.Active, "p_SendStatus", m.SendStatus, "p_ErrorMsg", m.ErrorMsg, "p_From", m.From, "p_To", m.To);
        }

        public DataTable GetProjects(string city)
        {
            // Sends no flag and returns only the first table; if the procedure answers with no
            // tables, Tables[0] throws.
            return DBHelper.ExecuteProcedure("Notification_GetProjects", "p_City", city).Tables[0];
        }

        public DataSet SaveCPProjectInterest(string notificationID, string isInterested, string flag)
        {
            return DBHelper.ExecuteProcedure("SaveCPProjectInterest", "p_flag", flag, "p_NotificationID", notificationID,
                "p_IsInterested", isInterested);
        }
    }
}
