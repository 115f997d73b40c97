/*
 * Reads and changes profile data through one stored procedure per action. The actions cover
 * profile reads, profile OTP insertion, contact, email and address changes, login validation, and
 * RERA and GST lookups and additions. Most calls that change data also send input_user and
 * input_pass alongside the contact ID.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class ProfileDataDAL
    {
        /// <summary>
        /// Only the employee ID and the flag are sent; no other field of the model is read.
        /// </summary>
        public DataSet GetProfileData(mProfileData m, string flag)
        {
            return DBHelper.ExecuteProcedure("GetProfileData", "p_flag", flag, "p_EmplId", m.EmplId);
        }

        /// <summary>
        /// Uses ProfileData_InsertOTP, a different procedure from the EOI_OTP that EOIDAL calls.
        /// </summary>
        public DataSet InsertOTP(mContactOTP m, string flag)
        {
            return DBHelper.ExecuteProcedure("ProfileData_InsertOTP", "p_flag", flag, "p_EmplId", m.EmplId, "p_OTPNo", m.OTPNo);
        }

        /// <summary>
        /// Sends the OTP to verify, both the new and old contact values, and the user and password
        /// inputs in one call.
        /// </summary>
        public DataSet UpdateContact(string emplContID, string vertifyOtp, string newContact, string oldContact, string input_user, string input_pass, string flag)
        {
            return DBHelper.ExecuteProcedure("UpdateContact", "p_flag", flag, "p_emplContID", emplContID, "p_vertifyOtp", vertifyOtp,
                "p_newContact", newContact, "p_oldContact", oldContact, "p_input_user", input_user, "p_input_pass", input_pass);
        }

        public DataSet GetUserDetailsForAlert(string emplContID, string flag)
        {
            return DBHelper.ExecuteProcedure("GetUserDetailsForAlert", "p_flag", flag, "p_emplContID", emplContID);
        }

        public DataSet UpdateEmail(string emplContID, string newEmail, string input_user, string input_pass, string flag)
        {
            return DBHelper.ExecuteProcedure("UpdateEmail", "p_flag", flag, "p_emplContID", emplContID, "p_newEmail", newEmail,
                "p_input_user", input_user, "p_input_pass", input_pass);
        }

        /// <summary>
        /// Sends the same contact ID and credential inputs as the update calls, but with no change
        /// attached.
        /// </summary>
        public DataSet ValidateLogin(string emplContID, string input_user, string input_pass, string flag)
        {
            return DBHelper.ExecuteProcedure("ValidateLogin", "p_flag", flag, "p_emplContID", emplContID,
                "p_input_user", input_user, "p_input_pass", input_pass);
        }

        /// <summary>
        /// In this signature the flag comes before newCommCountry rather than last, so positional
        /// callers must keep that order.
        /// </summary>
        public DataSet UpdateCommAddress(string emplContID, string newCommAddress, string newCommCity, string newCommState, string newCommZipPostal, string input_user, string input_pass, string flag, string newCommCountry)
        {
            return DBHelper.ExecuteProcedure("UpdateCommAddress", "p_flag", flag, "p_emplContID", emplContID,
                "p_newCommAddress", newCommAddress, "p_newCommCity", newCommCity, "p_newCommState", newCommState,
                "p_newCommZipPostal", newCommZipPostal, "p_input_user", input_user, "p_input_pass", input_pass,
                "p_newCommCountry", newCommCountry);
        }

        /// <summary>
        /// Unlike the communication address, the registered address sends no credential inputs but
        /// does send an address-proof value.
        /// </summary>
        public DataSet UpdateRegAddress(string emplContID, string newRegAddress, string newRegCountry, string newRegState, string newRegCity, string newRegZipCode, string addrProof, string flag)
        {
            return DBHelper.ExecuteProcedure("UpdateRegAddress", "p_flag", flag, "p_emplContID", emplContID,
                "p_newRegAddress", newRegAddress, "p_newRegCountry", newRegCountry, "p_newRegState", newRegState,
                "p_newRegCity", newRegCity, "p_newRegZipCode", newRegZipCode, "p_addrProof", addrProof);
        }

        /// <summary>
        /// Takes no flag; docType is passed to the procedure as the selector.
        /// </summary>
        public DataSet GetEmplReraGst(string emplContID, string docType)
        {
            return DBHelper.ExecuteProcedure("GetEmplReraGst", "p_emplContID", emplContID, "p_docType", docType);
        }

        /// <summary>
        /// AddRera and AddGst take no flag and identify the owner by UserId.
        /// </summary>
        public DataSet AddRera(string UserId, string rerano, string state, string reracerti, string reraExpiryDate)
        {
            return DBHelper.ExecuteProcedure("AddRera", "p_UserId", UserId, "p_rerano", rerano, "p_state", state,
                "p_reracerti", reracerti, "p_reraExpiryDate", reraExpiryDate);
        }

        public DataSet AddGst(string UserId, string gstno, string state, string gstcerti)
        {
            return DBHelper.ExecuteProcedure("AddGst", "p_UserId", UserId, "p_gstno", gstno, "p_state", state, "p_gstcerti", gstcerti);
        }
    }
}
