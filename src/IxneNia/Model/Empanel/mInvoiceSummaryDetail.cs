/*
 * Filter values for an invoice summary: EmplId, Quarters, project, year, location and fiscal year
 * id, all as strings.
 */
namespace IxneNia.Model.Empanel
{
    public class mInvoiceSummaryDetail
    {
        public string EmplId { get; set; }
        public string Quarters { get; set; }
        public string ProjectId { get; set; }
        public string Year { get; set; }
        public string Location { get; set; }
        public string FiscalYearID { get; set; }
    }
}
