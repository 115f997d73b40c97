/*
 * Records project and notification tracking events. Each public method picks one of two stored
 * procedures, and both pass through Push, which sends a flag plus the mTracker's EmplContID,
 * ProjectID, NotificationID and Source to DBHelper.ExecuteProcedure as named parameters.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class TrackerDAL
    {
        public DataSet PushProjectTracker(mTracker m, string flag)
        {
            return Push("PushProjectTracker", m, flag);
        }

        public DataSet PushNotificationTracker(mTracker m, string flag)
        {
            return Push("PushNotificationTracker", m, flag);
        }

        private DataSet Push(string procedure, mTracker m, string flag)
        {
            return DBHelper.ExecuteProcedure(procedure, "p_flag", flag, "p_EmplContID", m.EmplContID, "p_ProjectID", m.ProjectID,
                "p_NotificationID", m.NotificationID, "p_Source", m.Source);
        }
    }
}
