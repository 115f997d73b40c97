/*
 * Holds one competency document's fields, all strings, for an emplId. The same type also works as
 * a batch wrapper through CompDocs.
 */
using System.Collections.Generic;

namespace IxneNia.Model.Empanel
{
    public class mCompetencyDocs
    {
        /// <summary>
        /// Starts as an empty list, so callers can fill it with a collection initializer without
        /// creating the list first.
        /// </summary>
        public List<mCompetencyDocs> CompDocs { get; set; } = new List<mCompetencyDocs>();
        public string Id { get; set; }
        public string state { get; set; }
        public string enrollmentNo { get; set; }
        public string compCerti { get; set; }
        public string fileName { get; set; }
        public string status { get; set; }
        public string emplId { get; set; }
        public string issueDate { get; set; }
        public string expiryDate { get; set; }
        public string comment { get; set; }
        public string sfdcRegisted { get; set; }
    }
}
