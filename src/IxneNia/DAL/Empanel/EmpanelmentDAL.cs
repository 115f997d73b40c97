/*
 * Maps each empanelment operation to one stored procedure of the same name. Each call sends the
 * caller's flag first as p_flag, then each model field under a p_-prefixed name. The methods fall
 * into groups: the empanelment record and its RERA, GST and competency documents; matching
 * guest-empanelment and CP EOI project lists; login, logout, contact and device-log data; and app
 * force-update checks. No method keeps state, so calls can come in any order the procedures allow.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class EmpanelmentDAL
    {
        /// <summary>
        /// Sends the communication, registered and billing addresses as three separate street,
        /// city, state, zip and country groups. A field added to one group is not carried into the
        /// others.
        /// </summary>
        public DataSet EmpanelmentData(mEmpanelment m, string flag)
        {
            return DBHelper.ExecuteProcedure("EmpanelmentData", "p_flag", flag, "p_EmplID", m.EmplID, "p_Pan_No", m.Pan_No,
                "p_Email", m.Email, "p_FirstName", m.FirstName, "p_LastName", m.LastName, "p_Mobile", m.Mobile,
                "p_Company_Name", m.Company_Name, "p_entity_type", m.entity_type, "p_pancerti", m.pancerti, "p_status", m.status,
                "p_Communication_Street", m.Communication_Street, "p_Communication_City", m.Communication_City,
                "p_Communication_State", m.Communication_State, "p_Communication_Zip", m.Communication_Zip,
                "p_Communication_Country", m.Communication_Country, "p_Registered_Street", m.Registered_Street,
                "p_Registered_City", m.Registered_City, "p_Registered_State", m.Registered_State,
                "p_Registered_Zip", m.Registered_Zip, "p_Registered_Country", m.Registered_Country,
                "p_Billing_Street", m.Billing_Street, "p_Billing_City", m.Billing_City, "p_Billing_State", m.Billing_State,
                "p_Billing_Zip", m.Billing_Zip, "p_Billing_Country", m.Billing_Country);
        }

        /// <summary>
        /// RERA and GST documents both send a state alongside the employee ID; RERA also sends an
        /// expiry date and GST does not.
        /// </summary>
        public DataSet EmplReraDocsData(mReraDocs m, string flag)
        {
            return DBHelper.ExecuteProcedure("EmplReraDocsData", "p_flag", flag, "p_emplid", m.emplid, "p_state", m.state,
                "p_rerano", m.rerano, "p_reracerti", m.reracerti, "p_reraExpiryDate", m.reraExpiryDate);
        }

        public DataSet EmplGstDocsData(mGstDocs m, string flag)
        {
            return DBHelper.ExecuteProcedure("EmplGstDocsData", "p_flag", flag, "p_emplid", m.emplid, "p_state", m.state,
                "p_gstno", m.gstno, "p_gstcerti", m.gstcerti);
        }

        /// <summary>
        /// Unlike the RERA and GST calls, competency documents also send their own Id, a status and
        /// comment, and the sfdcRegisted value.
        /// </summary>
        public DataSet EmplCompDocsData(mCompetencyDocs m, string flag)
        {
            return DBHelper.ExecuteProcedure("EmplCompDocsData", "p_flag", flag, "p_Id", m.Id, "p_emplId", m.emplId,
                "p_state", m.state, "p_enrollmentNo", m.enrollmentNo, "p_compCerti", m.compCerti, "p_issueDate", m.issueDate,
                "p_expiryDate", m.expiryDate, "p_status", m.status, "p_comment", m.comment, "p_sfdcRegisted", m.sfdcRegisted);
        }

        /// <summary>
        /// The guest-empanelment and CP EOI methods come in matching pairs (set, delete project,
        /// state, projects, insert project) that differ only in the procedure they call.
        /// </summary>
        public DataSet SetGuestEmpanelment(string set, string userId, string flag)
        {
            return DBHelper.ExecuteProcedure("SetGuestEmpanelment", "p_flag", flag, "p_set", set, "p_userId", userId);
        }

        public DataSet SetCPEOI(string set, string userId, string flag)
        {
            return DBHelper.ExecuteProcedure("SetCPEOI", "p_flag", flag, "p_set", set, "p_userId", userId);
        }

        /// <summary>
        /// Deletes take the project ID and the acting user ID but no model.
        /// </summary>
        public DataSet DeleteProjectGuestEmpl(string projectId, string userId, string flag)
        {
            return DBHelper.ExecuteProcedure("DeleteProjectGuestEmpl", "p_flag", flag, "p_projectId", projectId, "p_userId", userId);
        }

        public DataSet DeleteProjectCPEOI(string projectId, string userId, string flag)
        {
            return DBHelper.ExecuteProcedure("DeleteProjectCPEOI", "p_flag", flag, "p_projectId", projectId, "p_userId", userId);
        }

        public DataSet GetGuestEmpanelmentState(string flag)
        {
            return DBHelper.ExecuteProcedure("GetGuestEmpanelmentState", "p_flag", flag);
        }

        public DataSet GetCPEOIState(string flag)
        {
            return DBHelper.ExecuteProcedure("GetCPEOIState", "p_flag", flag);
        }

        public DataSet GetGuestEmpanelmentProjects(string flag)
        {
            return DBHelper.ExecuteProcedure("GetGuestEmpanelmentProjects", "p_flag", flag);
        }

        public DataSet GetCPEOIProjects(string flag)
        {
            return DBHelper.ExecuteProcedure("GetCPEOIProjects", "p_flag", flag);
        }

        /// <summary>
        /// The user ID comes as its own argument rather than from the model.
        /// </summary>
        public DataSet InsertEOIGuestProjects(mEOIGuest m, string userId, string flag)
        {
            return DBHelper.ExecuteProcedure("InsertEOIGuestProjects", "p_flag", flag, "p_ProjectId", m.ProjectId,
                "p_ProjectName", m.ProjectName, "p_userId", userId);
        }

        public DataSet InsertCPEOIProjects(mCPEOI m, string userId, string flag)
        {
            return DBHelper.ExecuteProcedure("InsertCPEOIProjects", "p_flag", flag, "p_ProjectId", m.ProjectId,
                "p_ProjectName", m.ProjectName, "p_userId", userId);
        }

        public DataSet AddGuestEmpanelment(mGuestEmpanelment m, string flag)
        {
            return DBHelper.ExecuteProcedure("AddGuestEmpanelment", "p_flag", flag, "p_Name", m.Name, "p_Mobile", m.Mobile,
                "p_Email", m.Email, "p_State", m.State, "p_ProjectId", m.ProjectId);
        }

        /// <summary>
        /// Sends only the flag, and the procedure alone determines what is disabled.
        /// </summary>
        public DataSet DisabledCPEOI(string flag)
        {
            return DBHelper.ExecuteProcedure("DisabledCPEOI", "p_flag", flag);
        }

        /// <summary>
        /// Logout identifies the session by contact ID together with the device token.
        /// </summary>
        public DataSet EmplLogout(mEmplLogout m, string flag)
        {
            return DBHelper.ExecuteProcedure("EmplLogout", "p_flag", flag, "p_EmplContID", m.EmplContID, "p_DeviceToken", m.DeviceToken);
        }

        /// <summary>
        /// This is the only call in this class without p_flag; it sends just the username and
        /// password.
        /// </summary>
        public DataSet GetEmplLoginDetails(mEmplLogin m)
        {
            return DBHelper.ExecuteProcedure("GetEmplLoginDetails", "p_username", m.username, "p_password", m.password);
        }

        /// <summary>
        /// Contact data sends the password and LPIN fields together in one call.
        /// </summary>
        public DataSet EmpanelmentContactData(mEmpanelmentContact m, string flag)
        {
            return DBHelper.ExecuteProcedure("EmpanelmentContactData", "p_flag", flag, "p_EmplContID", m.EmplContID,
                "p_Email", m.Email, "p_password", m.password, "p_LPIN", m.LPIN);
        }

        /// <summary>
        /// Each device log sends the platform, state and city together with the token.
        /// </summary>
        public DataSet EmplContDeviceLogData(mEmplContDeviceLog m, string flag)
        {
            return DBHelper.ExecuteProcedure("EmplContDeviceLogData", "p_flag", flag, "p_EmplContDeviceLogID", m.EmplContDeviceLogID,
                "p_EmplContID", m.EmplContID, "p_DeviceToken", m.DeviceToken, "p_MobilePlatform", m.MobilePlatform,
                "p_State", m.State, "p_City", m.City);
        }

        public DataSet AddPostUpdate(mPostUpdate m, string flag)
        {
            return DBHelper.ExecuteProcedure("AddPostUpdate", "p_flag", flag, "p_AppName", m.AppName, "p_BuildType", m.BuildType,
                "p_DeviceType", m.DeviceType, "p_AppVersion", m.AppVersion, "p_Message", m.Message);
        }

        /// <summary>
        /// Force-update checks come in three forms: a list by flag alone, a check from a PostUpdate
        /// model that includes its Id, and a status check from loose strings.
        /// </summary>
        public DataSet GetForceUpdate(string flag)
        {
            return DBHelper.ExecuteProcedure("GetForceUpdate", "p_flag", flag);
        }

        public DataSet GetIsForceUpdate(mPostUpdate m, string flag)
        {
            return DBHelper.ExecuteProcedure("GetIsForceUpdate", "p_flag", flag, "p_Id", m.Id, "p_AppName", m.AppName,
                "p_BuildType", m.BuildType, "p_DeviceType", m.DeviceType, "p_AppVersion", m.AppVersion);
        }

        /// <summary>
        /// The argument order is name, version, device type, then build type, which differs from
        /// the order the model-based call sends; positional callers must follow this signature.
        /// </summary>
        public DataSet GetIsForceUpdateStatus(string appname, string appversion, string devicetype, string buildtype, string flag)
        {
            return DBHelper.ExecuteProcedure("GetIsForceUpdateStatus", "p_flag", flag, "p_AppName", appname,
                "p_AppVersion", appversion, "p_DeviceType", devicetype, "p_BuildType", buildtype);
        }
    }
}
