/*
 * Runs every EOI OTP action through the one EOI_OTP procedure, and the flag alone tells insertion
 * from validation.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class EOIDAL
    {
        public DataSet InsertOTP(mEOI m, string flag)
        {
            return Execute(m, flag);
        }

        /// <summary>
        /// Returns the first cell of the procedure's answer.
        /// </summary>
        public string ValidateOTP(mEOI m, string flag)
        {
            // Expects at least one table with at least one row; an empty answer makes the indexing
            // throw.
            return Execute(m, flag).Tables[0].Rows[0][0].ToString();
        }

        private DataSet Execute(mEOI m, string flag)
        {
            return DBHelper.ExecuteProcedure("EOI_OTP", "p_flag", flag, "p_CountryCode", m.CountryCode, "p_Mobile", m.Mobile,
                "p_OTPNo", m.OTPNo, "p_CpName", m.CpName, "p_ProjectName", m.ProjectName);
        }
    }
}
