/*
 * Turns broker booking, booking-cancellation and enquiry requests into calls on one
 * BrokerSFDCDataDAL object. Each method builds a fresh mBrokerBooking or mBrokerEnquiry, copies
 * its arguments into chosen model properties, and passes it to the DAL with a flag that selects
 * the operation. Booking and enquiry calls use the letters A to H, and cancellation calls use the
 * words LINE, GET, DETAILS and EXCEL. The controller keeps no state between calls beyond the
 * shared DAL object.
 */
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.Controller.Empanel
{
    public class BrokerSFDCDataController
    {
        /// <summary>
        /// Created once with the controller and reused by every method, so every result comes from
        /// this one object.
        /// </summary>
        private BrokerSFDCDataDAL objDAL = new BrokerSFDCDataDAL();

        public void DeleteBrokerBooking(string EmplID, string EmplContID)
        {
            mBrokerBooking model = new mBrokerBooking();
            model.EmplContID = EmplContID;
            model.EmplID = EmplID;
            // Only the two IDs are set before flag A is sent. The DataSet that BrokerBookingData
            // returns is dropped, so the caller gets nothing back from the delete.
            objDAL.BrokerBookingData(model, "A");
        }

        public void DeleteBrokerEnquiry(string EmplID, string EmplContID)
        {
            mBrokerEnquiry model = new mBrokerEnquiry();
            model.EmplContID = EmplContID;
            model.EmplID = EmplID;
            // Same flag A pairing as the booking delete, sent through the enquiry DAL method. Its
            // return value is also ignored.
            objDAL.BrokerEnquiryData(model, "A");
        }

        public void AddBrokerBooking(mBrokerBooking obj)
        {
            // The caller's model is passed through unchanged with flag B, so the caller must fill
            // every field the insert needs.
            objDAL.BrokerBookingData(obj, "B");
        }

        public void AddBrokerEnquiry(mBrokerEnquiry obj)
        {
            objDAL.BrokerEnquiryData(obj, "B");
        }

        public DataSet GetBrokerBookingQuarter(string EmplContID, string FiscalYearID)
        {
            mBrokerBooking model = new mBrokerBooking();
            model.EmplContID = EmplContID;
            // The fiscal year ID travels in the EmplID property because the model has no separate
            // field for it here. Flag C receives it only through that property.
            model.EmplID = FiscalYearID;
            return objDAL.BrokerBookingData(model, "C");
        }

        public DataSet GetBrokerEnquiryQuarter(string EmplContID, string FiscalYearID)
        {
            mBrokerEnquiry model = new mBrokerEnquiry();
            model.EmplContID = EmplContID;
            model.EmplID = FiscalYearID;
            return objDAL.BrokerEnquiryData(model, "C");
        }

        public DataSet GetBrokerBookingData(string EmplContID,string quarter,string projectName)
        {
            mBrokerBooking model = new mBrokerBooking();
            model.EmplContID = EmplContID;
            // The quarter string goes into the booking-date property and the project name into
            // title, which is where flag D receives them.
            model.SFDC_PropStrengthBookingDateC = quarter;
            model.title = projectName;
            return objDAL.BrokerBookingData(model, "D");
        }

        public DataSet GetBrokerBookingCancelData(string EmplContID,string quarter,string SFDCProjectID)
        {
            mBrokerBooking model = new mBrokerBooking();
            model.EmplContID = EmplContID;
            model.SFDC_PropStrengthBookingDateC = quarter;
            model.SFDC_PropStrengthProjectC = SFDCProjectID;
            // Cancellation queries go to BrokerBookingCancelData with word flags. This one passes
            // an SFDC project ID in SFDC_PropStrengthProjectC, while GetBrokerBookingData passes a
            // project name in title.
            return objDAL.BrokerBookingCancelData(model, "LINE");
        }

        public DataSet GetBrokerEnquiryData(string EmplContID,string quarter, string sfdcprojectname)
        {
            mBrokerEnquiry model = new mBrokerEnquiry();
            model.EmplContID = EmplContID;
            // Enquiries carry the quarter in the site-visit date property instead of a booking
            // date.
            model.SFDC_DateOfSiteVisitC = quarter;
            model.title = sfdcprojectname;
            return objDAL.BrokerEnquiryData(model, "D");
        }

        public DataSet GetBrokerBookingSummary(string EmplContID,string quarter)
        {
            mBrokerBooking model = new mBrokerBooking();
            model.EmplContID = EmplContID;
            model.SFDC_PropStrengthBookingDateC = quarter;
            // Summaries use flag E with only the contact ID and quarter set. The detail variants
            // below also put the location in SFDC_Region and use flag F.
            return objDAL.BrokerBookingData(model, "E");
        }

        public DataSet GetBrokerBookingCancelSummary(string EmplContID,string quarter)
        {
            mBrokerBooking model = new mBrokerBooking();
            model.EmplContID = EmplContID;
            model.SFDC_PropStrengthBookingDateC = quarter;
            // Same inputs as GetBrokerBookingSummary, sent to the cancellation DAL method with
            // GET.
            return objDAL.BrokerBookingCancelData(model, "GET");
        }

        public DataSet GetBrokerEnquirySummary(string EmplContID, string quarter)
        {
            mBrokerEnquiry model = new mBrokerEnquiry();
            model.EmplContID = EmplContID;
            model.SFDC_DateOfSiteVisitC = quarter;
            return objDAL.BrokerEnquiryData(model, "E");
        }

        public DataSet GetBrokerBookingSummaryDetail(string EmplContID,string quarter,string Location)
        {
            mBrokerBooking model = new mBrokerBooking();
            model.EmplContID = EmplContID;
            model.SFDC_PropStrengthBookingDateC = quarter;
            model.SFDC_Region = Location;
            return objDAL.BrokerBookingData(model, "F");
        }

        public DataSet GetBrokerBookingCancelSummaryDetail(string EmplContID,string quarter,string Location)
        {
            mBrokerBooking model = new mBrokerBooking();
            model.EmplContID = EmplContID;
            model.SFDC_PropStrengthBookingDateC = quarter;
            model.SFDC_Region = Location;
            // Same three inputs as GetBrokerBookingSummaryDetail, sent to the cancellation DAL
            // method with DETAILS.
            return objDAL.BrokerBookingCancelData(model, "DETAILS");
        }

        public DataSet GetBrokerEnquirySummaryDetail(string EmplContID, string quarter, string Location)
        {
            mBrokerEnquiry model = new mBrokerEnquiry();
            model.EmplContID = EmplContID;
            model.SFDC_DateOfSiteVisitC = quarter;
            model.SFDC_Region = Location;
            return objDAL.BrokerEnquiryData(model, "F");
        }

        public DataSet GetBrokerBookingFiscalYear(string EmplContID)
        {
            mBrokerBooking model = new mBrokerBooking();
            model.EmplContID = EmplContID;
            // Only the contact ID is set, so flag G gets no fiscal year or quarter.
            return objDAL.BrokerBookingData(model, "G");
        }
        #region Get Fiscal Year
        public DataSet GetBrokerEnquiryFiscalYear(string EmplContID)
        {
            mBrokerEnquiry model = new mBrokerEnquiry();
            model.EmplContID = EmplContID;
            return objDAL.BrokerEnquiryData(model, "G");
        }
        #endregion

        #region Booking Data By Fiscal Year
        public DataSet GetBrokerBookingExcel(string EmplContID, string FiscalYearID)
        {
            mBrokerBooking model = new mBrokerBooking();
            model.EmplContID = EmplContID;
            model.EmplID = FiscalYearID;
            // Flag H gets the fiscal year through EmplID, just as the flag C quarter lookups do.
            return objDAL.BrokerBookingData(model, "H");
        }
        #endregion 

        public DataSet GetBrokerBookingCancelExcel(string EmplContID,string FiscalYearID)
        {
            mBrokerBooking model = new mBrokerBooking();
            model.EmplContID = EmplContID;
            model.EmplID = FiscalYearID;
            // Mirrors GetBrokerBookingExcel, with the fiscal year in EmplID, but goes to the
            // cancellation method with EXCEL.
            return objDAL.BrokerBookingCancelData(model, "EXCEL");
        }
        #region Enquiry Data
        public DataSet GetBrokerEnquiryExcel(string EmplContID, string FiscalYearID)
        {
            mBrokerEnquiry model = new mBrokerEnquiry();
            model.EmplContID = EmplContID;
            model.EmplID = FiscalYearID;
            return objDAL.BrokerEnquiryData(model, "H");
        }
        #endregion

    }
}
