/*
 * Sends project notification records, tied to a project ID and a state and city, to one stored
 * procedure whose action the flag selects.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class ProjectNotificationDAL
    {
        public DataSet ProjectNotificationData(mProjectNotification m, string flag)
        {
            return DBHelper.ExecuteProcedure("ProjectNotificationData", "p_flag", flag, "p_ProjectNotificationID", m.ProjectNotificationID,
                "p_ProjectID", m.ProjectID, "p_NotificationTitle", m.NotificationTitle, "p_NotificationBody", m.NotificationBody,
                "p_State", m.State, "p_City", m.City, "p_InsertedBy", m.InsertedBy);
        }
    }
}
