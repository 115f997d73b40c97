/*
 * Maps project notification requests onto ProjectNotificationDAL.ProjectNotificationData, one
 * action code per method: "A" for InsertUpdateNotification, "B" to list by project, "C" to fetch
 * by notification ID, and "D" to update the send status. InsertUpdateNotification passes the
 * caller's object through; the other methods build a new model holding only the one ID they need.
 */
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.Controller.Empanel
{
    public class ProjectNotificationController
    {
        ProjectNotificationDAL objDAL = new ProjectNotificationDAL();

        public DataSet InsertUpdateNotification(mProjectNotification obj)
        {
            return objDAL.ProjectNotificationData(obj, "A");
        }

        public DataSet GetNotificationAll(string ProjectID)
        {
            mProjectNotification objProj = new mProjectNotification();
            objProj.ProjectID = ProjectID;

            return objDAL.ProjectNotificationData(objProj, "B");
        }

        public DataSet GetNotificationByID(string ProjectNotificationID)
        {
            mProjectNotification objProj = new mProjectNotification();
            objProj.ProjectNotificationID = ProjectNotificationID;

            return objDAL.ProjectNotificationData(objProj,"C");
        }
        public DataSet UpdateNotificationSendStatus(string ProjectNotificationID)
        {
            mProjectNotification objProj = new mProjectNotification();
            objProj.ProjectNotificationID = ProjectNotificationID;

            return objDAL.ProjectNotificationData(objProj, "D");
        }
    }
}
