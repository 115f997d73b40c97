/*
 * Passes broker booking, booking-cancellation and enquiry records to their stored procedures, each
 * with the caller's flag as the first parameter. Booking and cancellation share one parameter list
 * through Booking and differ only in the procedure they call.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    public class BrokerSFDCDataDAL
    {
        public DataSet BrokerBookingData(mBrokerBooking m, string flag)
        {
            return Booking("BrokerBookingData", m, flag);
        }

        public DataSet BrokerBookingCancelData(mBrokerBooking m, string flag)
        {
            return Booking("BrokerBookingCancelData", m, flag);
        }

        /// <summary>
        /// Enquiries send a site-visit date in place of the booking date, project and amount.
        /// </summary>
        public DataSet BrokerEnquiryData(mBrokerEnquiry m, string flag)
        {
            return DBHelper.ExecuteProcedure("BrokerEnquiryData", "p_flag", flag, "p_EmplContID", m.EmplContID, "p_EmplID", m.EmplID,
                "p_SFDC_Name", m.SFDC_Name, "p_SFDC_DateOfSiteVisitC", m.SFDC_DateOfSiteVisitC, "p_SFDC_Region", m.SFDC_Region,
                "p_title", m.title);
        }

        /// <summary>
        /// Changing this list changes both the booking call and the cancellation call.
        /// </summary>
        private DataSet Booking(string procedure, mBrokerBooking m, string flag)
        {
            return DBHelper.ExecuteProcedure(procedure, "p_flag", flag, "p_EmplContID", m.EmplContID, "p_EmplID", m.EmplID,
                "p_SFDC_Name", m.SFDC_Name, "p_SFDC_PropStrengthBookingDateC", m.SFDC_PropStrengthBookingDateC,
                "p_SFDC_PropStrengthProjectC", m.SFDC_PropStrengthProjectC, "p_SFDC_Region", m.SFDC_Region, "p_title", m.title,
                "p_SFDC_Amount", m.SFDC_Amount);
        }
    }
}
