/*
 * Filter object for invoice queries. Each query sets only the fields it needs, such as EmplId plus
 * Region.
 */
namespace IxneNia.Model.Empanel
{
    public class mInvoices
    {
        public string EmplId { get; set; }
        public string FiscalYearID { get; set; }
        public string Quarter { get; set; }
        public string Region { get; set; }
        public string ProjectId { get; set; }
        public string InvoiceID { get; set; }
    }
}
