/*
 * Runs invoice summary, detail and Excel export procedures. The three detail-style calls share one
 * parameter list through Detail, and profile-data requests are handed to ProfileDataDAL.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class InvoiceDAL
    {
        /// <summary>
        /// The summary takes a single quarter, a region and an invoice ID, while the detail calls
        /// take quarters, a year and a location.
        /// </summary>
        public DataSet GetInvoiceSummary(mInvoices m, string flag)
        {
            return DBHelper.ExecuteProcedure("GetInvoiceSummary", "p_flag", flag, "p_EmplId", m.EmplId, "p_FiscalYearID", m.FiscalYearID,
                "p_Quarter", m.Quarter, "p_Region", m.Region, "p_ProjectId", m.ProjectId, "p_InvoiceID", m.InvoiceID);
        }

        public DataSet InvoiceData(mInvoiceSummaryDetail m, string flag)
        {
            return Detail("InvoiceData", m, flag);
        }

        public DataSet InvoiceSummaryData(mInvoiceSummaryDetail m, string flag)
        {
            return Detail("InvoiceSummaryData", m, flag);
        }

        public DataSet InvoiceExcelExport(mInvoiceSummaryDetail m, string flag)
        {
            return Detail("InvoiceExcelExport", m, flag);
        }

        public DataSet GetProfileData(mProfileData m, string flag)
        {
            // A new ProfileDataDAL is created on each call; it holds no state.
            return new ProfileDataDAL().GetProfileData(m, flag);
        }

        private DataSet Detail(string procedure, mInvoiceSummaryDetail m, string flag)
        {
            return DBHelper.ExecuteProcedure(procedure, "p_flag", flag, "p_EmplId", m.EmplId, "p_Quarters", m.Quarters,
                "p_ProjectId", m.ProjectId, "p_Year", m.Year, "p_Location", m.Location, "p_FiscalYearID", m.FiscalYearID);
        }
    }
}
