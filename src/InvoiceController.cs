/*
 * Forwards invoice queries to InvoiceDAL and returns its DataSet unchanged, choosing the operation
 * by a fixed action code for each method. Methods that take an mInvoices pass the caller's object
 * straight through. Methods that take plain strings build a new mInvoices or mInvoiceSummaryDetail
 * holding only those values. No method checks input or reshapes the result, so the tables and
 * columns are whatever the DAL returns for each code.
 */
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using System.Data;


namespace IxneNia.Controller.Empanel
{
    public class InvoiceController
    {
        /// <summary>
        /// One DAL instance is created with each controller and shared by every method; the
        /// controller keeps no other state.
        /// </summary>
        InvoiceDAL objDAL = new InvoiceDAL();

        public DataSet GetRegionList(mInvoices obj)
        {
            return objDAL.GetInvoiceSummary(obj, "REG_LST");
        }

        public DataSet GetProjectList(mInvoices obj)
        {
            return objDAL.GetInvoiceSummary(obj, "PROJ_LST");
        }

        public DataSet GetBrokerInvoiceFiscalYear(mInvoices obj)
        {
            return objDAL.GetInvoiceSummary(obj, "GET_YR");    
        }

        /// <summary>
        /// Only EmplId and FiscalYearID are set on the new model, and every other field keeps its
        /// default when the "GET_QRTR" query runs.
        /// </summary>
        public DataSet GetBrokerInvoiceQuarter(string EmplContID ,string FiscalYearID)
        {
            mInvoices model = new mInvoices();
            model.EmplId = EmplContID;
            model.FiscalYearID = FiscalYearID;

            return objDAL.GetInvoiceSummary(model, "GET_QRTR");
        }

        /// <summary>
        /// Builds the model from four separate strings and uses the InvoiceData call with code
        /// "S2C" rather than the summary call used by the methods above.
        /// </summary>
        public DataSet GetInvoiceData(string emplId,string quarter, string projectid, string year)
        {
            mInvoiceSummaryDetail model = new mInvoiceSummaryDetail();
            model.EmplId = emplId;
            model.Quarters = quarter;
            model.ProjectId = projectid;
            model.Year = year;
            return objDAL.InvoiceData(model,"S2C");
        }

        public DataSet GetProjectInvoices(mInvoices obj)
        {
            return objDAL.GetInvoiceSummary(obj, "PROJ_INV");
        }

        public DataSet GetProjectInvoiceSingleDownload(mInvoices obj)
        {
            return objDAL.GetInvoiceSummary(obj, "PROJ_INV_SIN_DWD");
        }

        public DataSet GetAttachmentByInvoices(mInvoices obj)
        {
            return objDAL.GetInvoiceSummary(obj, "INV_ID");
        }

        public DataSet GetProjectInvoiceLineLevel(mInvoices obj)
        {
            return objDAL.GetInvoiceSummary(obj, "PROJ_INV_LL");
        }

        public DataSet GetProfileData(string emplId)
        {
            mProfileData model = new mProfileData();
            model.EmplId = emplId;
            return objDAL.GetProfileData(model,"GET_DETAILS");
        }

        /// <summary>
        /// Differs from GetInvoiceSummary below only by also sending a location and by using code
        /// "S1P" instead of "S1L"; both go through InvoiceSummaryData.
        /// </summary>
        public DataSet GetInvoiceSummaryDetail(string emplId, string quarter,string location, string year)
        {
            mInvoiceSummaryDetail model = new mInvoiceSummaryDetail();
            model.EmplId = emplId;
            model.Quarters = quarter;
            model.Location = location;
            model.Year = year;
            return objDAL.InvoiceSummaryData(model, "S1P");
        }

        public DataSet GetInvoiceSummary(string EmplID, string quarter,string year)
        {
            mInvoiceSummaryDetail model = new mInvoiceSummaryDetail();
            model.EmplId = EmplID;
            model.Quarters = quarter;
            model.Year= year;
            return objDAL.InvoiceSummaryData(model, "S1L");
        }
        /// <summary>
        /// Uses InvoiceExcelExport rather than the summary calls, and sends only the contact ID (in
        /// EmplId) and the fiscal year.
        /// </summary>
        public DataSet GetInvoiceExcel(string EmplContID,string FiscalYearID)
        {
            mInvoiceSummaryDetail model = new mInvoiceSummaryDetail();
            model.EmplId = EmplContID;
            model.FiscalYearID = FiscalYearID;
            return objDAL.InvoiceExcelExport(model,"EXCEL");
        }
       
    }
}
