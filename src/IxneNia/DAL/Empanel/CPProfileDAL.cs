/*
 * Saves and reads CP profile data and its lookup lists through stored procedures, and always sends
 * the flag first as p_flag.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class CPProfileDAL
    {
        public DataSet SaveCPProfile(mCPProfile m, string flag)
        {
            // Selected cities go as one string value, so the caller and the procedure must agree
            // on any list format inside it.
            return DBHelper.ExecuteProcedure("SaveCPProfile", "p_flag", flag, "p_EmplID", m.EmplID, "p_SelectedCities", m.SelectedCities,
                "p_TeamSize", m.TeamSize, "p_AvgTicketSize", m.AvgTicketSize, "p_Answers", m.Answers);
        }

        public DataSet GetCPProfile(string emplID, string flag)
        {
            return DBHelper.ExecuteProcedure("GetCPProfile", "p_flag", flag, "p_EmplID", emplID);
        }

        public DataSet GetCities(string flag)
        {
            return DBHelper.ExecuteProcedure("GetCities", "p_flag", flag);
        }

        /// <summary>
        /// Takes the same three criteria that SaveCPProfile stores, as plain strings rather than a
        /// model.
        /// </summary>
        public DataSet GetData(string selectedCities, string teamSize, string avgTicketSize, string flag)
        {
            return DBHelper.ExecuteProcedure("GetData", "p_flag", flag, "p_SelectedCities", selectedCities,
                "p_TeamSize", teamSize, "p_AvgTicketSize", avgTicketSize);
        }

        public DataSet GetCPProfilingReport(string flag)
        {
            return DBHelper.ExecuteProcedure("GetCPProfilingReport", "p_flag", flag);
        }
    }
}
