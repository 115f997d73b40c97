/*
 * Carries an emplID string with numeric query and query-type ids.
 */
namespace IxneNia.Model.Empanel
{
    public class Query
    {
        public string emplID { get; set; }
        public int queryID { get; set; }
        public int queryTypeID { get; set; }
    }
}
