/*
 * Forwards project and notification tracking events to TrackerDAL, using the fixed flags PROJ and
 * NOTIF.
 */
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;

namespace IxneNia.Controller.Empanel
{
    public class TrackerController
    {
        public void ProjectTracker(mTracker tracker)
        {
            objDAL.PushProjectTracker(tracker, "PROJ");
        }
        public void NotificationTracker(mTracker tracker)
        {
            objDAL.PushNotificationTracker(tracker, "NOTIF");
        }
        /// <summary>
        /// Although it is declared after the methods, this field is set when the controller is
        /// constructed, before any method can run.
        /// </summary>
        private readonly TrackerDAL objDAL = new TrackerDAL();
    }
}
