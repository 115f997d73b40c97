/*
 * Integration tests for the invoice reports and the SFDC booking and enquiry reports. Each test
 * seeds rows for unique contact ids, some through the controllers and some through raw SQL. It
 * then checks each report as flattened text with Is, so wrong grouping, filtering, totals or order
 * shows up as a string mismatch. Another contact's rows, other years and cancelled bookings are
 * seeded alongside, to prove each report counts only its own contact, period and kind of row.
 */
using IxneNia.Controller.Empanel;
using IxneNia.Model.Empanel;
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace IxneNia.Tests
{
    public class InvoiceTests
    {
        /// <summary>
        /// The labels below expect May in Q1 and August in Q2, so quarters run from April. Fy is
        /// then the starting year of the fiscal year that contains today; in February, for example,
        /// it is the previous calendar year.
        /// </summary>
        static readonly int Fy = DateTime.Today.AddMonths(-3).Year;
        /// <summary>
        /// Day strings that fall in Q1 and Q2 of Fy, with the labels the SFDC reports give those
        /// quarters.
        /// </summary>
        static readonly string Q1 = Fy + "-05-10", Q2 = Fy + "-08-10", Q1L = "Q1-" + Fy, Q2L = "Q2-" + Fy;
        BrokerSFDCDataController b = new BrokerSFDCDataController();
        /// <summary>
        /// The EmplID shared by all rows this instance seeds.
        /// </summary>
        string e = TestHost.Unique("e");

        public InvoiceTests()
        {
            TestHost.Begin();
        }

        // Rows as "a|b;c|d", of the given columns or all.
        static void Is(string expected, DataSet ds, params string[] cols)
        {
            // Each cell is turned into its default text, so DBNull becomes empty; that is why a
            // missing title shows as "||". An empty table yields "".
            Assert.Equal(expected, string.Join(";", ds.Tables[0].Rows.Cast<DataRow>().Select(r =>
                string.Join("|", cols.Length > 0 ? cols.Select(c => r[c]) : r.ItemArray))));
        }

        /// <summary>
        /// Adds a booking and an enquiry with the same date and region. The B or N prefix plus the
        /// amount, and T plus the project as the title, let assertions pick out each row.
        /// </summary>
        void Add(string c, string proj, string region, string date, string amount)
        {
            b.AddBrokerBooking(new mBrokerBooking { EmplID = e, EmplContID = c, SFDC_Name = "B" + amount, SFDC_PropStrengthProjectC = proj,
                title = "T" + proj, SFDC_Region = region, SFDC_PropStrengthBookingDateC = date, SFDC_Amount = amount });
            b.AddBrokerEnquiry(new mBrokerEnquiry { EmplID = e, EmplContID = c, SFDC_Name = "N" + amount, title = "T" + proj,
                SFDC_Region = region, SFDC_DateOfSiteVisitC = date });
        }

        /// <summary>
        /// Inserts a cancelled booking straight into BrokerBooking with only a CancelDate and no
        /// booking date, name or title. The cancel reports can place such rows only by CancelDate.
        /// </summary>
        void Cancelled(string c, string proj, string region, string date, int amount)
        {
            TestHost.Sql("INSERT INTO BrokerBooking (EmplID, EmplContID, SFDC_PropStrengthProjectC, SFDC_Region, SFDC_Amount, IsCancelled," +
                " CancelDate) VALUES (@e, @c, @p, @r, @a, 'Y', @d)", "@e", e, "@c", c, "@p", proj, "@r", region, "@d", date, "@a", amount);
        }

        /// <summary>
        /// A positional insert, so the values must follow BrokerInvoice's column order. The title
        /// is T plus the project and the attachment is the id plus .pdf.
        /// </summary>
        static void Invoice(string id, string c, string date, string proj, string region, int amount)
        {
            TestHost.Sql("INSERT INTO BrokerInvoice VALUES (@i, @c, @d, @p, CONCAT('T', @p), @r, @a, CONCAT(@i, '.pdf'))",
                "@i", id, "@c", c, "@d", date, "@p", proj, "@r", region, "@a", amount);
        }

        [Fact]
        public void InvoiceReportsCountOnlyTheirQuarterRegionAndContact()
        {
            InvoiceController inv = new InvoiceController();
            // c is the contact under test, o is another contact whose rows must be excluded, and y
            // is the fiscal year id.
            string c = TestHost.Unique("c"), o = TestHost.Unique("o"), y = "2024";
            Invoice(c + "1", c, "2024-05-10", "P1", "Pune", 100);
            Invoice(c + "2", c, "2024-06-10", "P2", "Goa", 200);
            Invoice(c + "3", c, "2024-08-10", "P1", "Pune", 50);
            Invoice(c + "4", c, "2023-05-10", "P1", "Pune", 70);
            Invoice(o + "1", o, "2024-05-10", "P1", "Pune", 999);
            Invoice(o + "2", o, "2022-05-10", "P1", "Pune", 9);

            // Region names for c are expected in alphabetical order.
            Is("Goa;Pune", inv.GetRegionList(new mInvoices { EmplId = c }));
            Is("P1|TP1", inv.GetProjectList(new mInvoices { EmplId = c, Region = "Pune" }));
            // Fiscal years are expected newest first.
            Is("2024;2023", inv.GetBrokerInvoiceFiscalYear(new mInvoices { EmplId = c }));
            Is("Q1;Q2", inv.GetBrokerInvoiceQuarter(c, y));
            // Q1 of y for c gives Goa with one invoice of 200 and Pune with one of 100. o's 999
            // and c's 70 from another year are left out, and amounts show two decimals.
            Is("Goa|1|200.00;Pune|1|100.00", inv.GetInvoiceSummary(c, "Q1", y));
            Is("P1|TP1|1|100.00", inv.GetInvoiceSummaryDetail(c, "Q1", "Pune", y));
            Is(c + "1", inv.GetInvoiceData(c, "Q1", "P1", y), "InvoiceID");
            // P1 sums the May and August invoices into 2 rows totalling 150.00, that is 100 plus
            // 50.
            Is("P1|TP1|2|150.00;P2|TP2|1|200.00", inv.GetProjectInvoices(new mInvoices { EmplId = c, FiscalYearID = y }));
            Is(c + "1;" + c + "3", inv.GetProjectInvoiceLineLevel(new mInvoices { EmplId = c, ProjectId = "P1", FiscalYearID = y }), "InvoiceID");
            // Looks up a single invoice by id; its amount must read 200.00.
            Is("200.00", inv.GetProjectInvoiceSingleDownload(new mInvoices { EmplId = c, InvoiceID = c + "2" }), "Amount");
            Is(c + "1|" + c + "1.pdf", inv.GetAttachmentByInvoices(new mInvoices { EmplId = c, InvoiceID = c + "1" }));
            // The export lists c's three invoices of year y in order, without the one from the
            // year before.
            Is(c + "1;" + c + "2;" + c + "3", inv.GetInvoiceExcel(c, y), "InvoiceID");
        }

        [Fact]
        public void DeletedBookingsAndEnquiriesAreGone()
        {
            string c = TestHost.Unique("c"), c2 = TestHost.Unique("c"), fy = Fy.ToString();
            // c and c2 book in the same project and quarter, and c also has a cancelled 40.
            Add(c, "P1", "Pune", Q1, "100.5");
            Add(c2, "P1", "Pune", Q1, "300");
            Cancelled(c, "P1", "Pune", Q1, 40);
            // The export shows only c's live booking, with 100.5 rendered as 100.50; the cancelled
            // row is absent.
            Is("B100.5|100.50", b.GetBrokerBookingExcel(c, fy), "SFDC_Name", "SFDC_Amount");

            // Deleting by EmplID and contact must clear c's bookings and enquiries.
            b.DeleteBrokerBooking(e, c);
            b.DeleteBrokerEnquiry(e, c);
            Is("", b.GetBrokerBookingExcel(c, fy));
            Is("", b.GetBrokerEnquiryExcel(c, fy));
            // c2's booking must survive c's deletion.
            Is("Pune|1|300.00", b.GetBrokerBookingSummary(c2, Q1L));
        }

        [Fact]
        public void SfdcReportsCountOnlyTheirQuarterRegionAndContact()
        {
            string c = TestHost.Unique("c"), o = TestHost.Unique("o"), fy = Fy.ToString();
            Add(c, "P1", "Pune", Q1, "100");
            Add(c, "P2", "Goa", Q1, "200");
            Add(c, "P1", "Pune", Q2, "50");
            Add(o, "P1", "Pune", Q1, "999");
            Add(o, "P1", "Pune", (Fy - 2) + "-05-10", "9");
            // Cancelled rows for c in Q1 and Q2; they must not count in the live booking reports.
            Cancelled(c, "P1", "Pune", Q1, 30);
            Cancelled(c, "P2", "Goa", Q2, 20);

            Is(fy, b.GetBrokerBookingFiscalYear(c));
            Is(Q1L + ";" + Q2L, b.GetBrokerBookingQuarter(c, fy));
            // Q1 for c gives Goa 200 and Pune 100, without o's 999, the other year's 9 or the
            // cancelled 30.
            Is("Goa|1|200.00;Pune|1|100.00", b.GetBrokerBookingSummary(c, Q1L));
            Is("P1|TP1|1|100.00", b.GetBrokerBookingSummaryDetail(c, Q1L, "Pune"));
            // Booking data is filtered by project title (TP1), while the cancel data below is
            // filtered by project id (P1).
            Is("B100", b.GetBrokerBookingData(c, Q1L, "TP1"), "SFDC_Name");
            Is("B100;B200;B50", b.GetBrokerBookingExcel(c, fy), "SFDC_Name");
            // Cancelled rows appear only in the cancel reports, grouped by CancelDate's quarter.
            Is("Pune|1|30.00", b.GetBrokerBookingCancelSummary(c, Q1L));
            // The cancelled row has no title, so that column is empty.
            Is("P2||1|20.00", b.GetBrokerBookingCancelSummaryDetail(c, Q2L, "Goa"));
            Is("30.00", b.GetBrokerBookingCancelData(c, Q1L, "P1"), "SFDC_Amount");
            Is("30.00;20.00", b.GetBrokerBookingCancelExcel(c, fy), "SFDC_Amount");
            Is(fy, b.GetBrokerEnquiryFiscalYear(c));
            Is(Q1L + ";" + Q2L, b.GetBrokerEnquiryQuarter(c, fy));
            // Enquiry summaries give only counts, with no amounts.
            Is("Goa|1;Pune|1", b.GetBrokerEnquirySummary(c, Q1L));
            Is("TP1|1", b.GetBrokerEnquirySummaryDetail(c, Q1L, "Pune"));
            Is("N100", b.GetBrokerEnquiryData(c, Q1L, "TP1"), "SFDC_Name");
            Is("N100;N200;N50", b.GetBrokerEnquiryExcel(c, fy), "SFDC_Name");
        }
    }
}
