/*
 * Passes OTP records to two stored procedures: Call_SP_OTP for SMS OTP actions on a contact and
 * empanelment, and OTP_Details for OTPs with an expiry and timestamps.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class OTPDAL
    {
        public DataSet Call_SP_OTP(mOTP m, string flag)
        {
            return DBHelper.ExecuteProcedure("Call_SP_OTP", "p_flag", flag, "p_EmplContID", m.EmplContID,
                "p_EmpanelmentID", m.EmpanelmentID, "p_mobileNumber", m.mobileNumber, "p_SMSmessage", m.SMSmessage,
                "p_actionCode", m.actionCode, "p_response", m.response, "p_pin", m.pin);
        }

        /// <summary>
        /// Expiry, creation and update times are sent exactly as the model holds them; no time is
        /// computed here.
        /// </summary>
        public DataSet OTP_Details(mLPinOTP m, string flag)
        {
            return DBHelper.ExecuteProcedure("OTP_Details", "p_flag", flag, "p_EmplId", m.EmplId, "p_EmplContId", m.EmplContId,
                "p_MobileNo", m.MobileNo, "p_Otp", m.Otp, "p_ExpiresAt", m.ExpiresAt, "p_CreateDate", m.CreateDate,
                "p_UpdatedAt", m.UpdatedAt);
        }
    }
}
