/*
 * Holds one partner registration: identity and PAN fields, name, email and mobile, company and
 * entity type, and three address blocks (communication, registered and billing), each with street,
 * city, state, zip and country. Three document lists follow for RERA, GST and competency records.
 * Each list starts empty, so an object built without setting them holds empty lists rather than
 * null and can be iterated straight away.
 */
using System.Collections.Generic;

namespace IxneNia.Model.Empanel
{
    public class mEmpanelment
    {
        /// <summary>
        /// The tests pass "0" here for a first registration, then pass the id it returned so that
        /// the next call updates the same record.
        /// </summary>
        public string EmplID { get; set; }
        public string Pan_No { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Mobile { get; set; }
        public string Company_Name { get; set; }
        public string entity_type { get; set; }
        public string pancerti { get; set; }
        public string status { get; set; }
        public string Communication_Street { get; set; }
        public string Communication_City { get; set; }
        public string Communication_State { get; set; }
        public string Communication_Zip { get; set; }
        public string Communication_Country { get; set; }
        public string Registered_Street { get; set; }
        public string Registered_City { get; set; }
        public string Registered_State { get; set; }
        public string Registered_Zip { get; set; }
        public string Registered_Country { get; set; }
        public string Billing_Street { get; set; }
        public string Billing_City { get; set; }
        public string Billing_State { get; set; }
        public string Billing_Zip { get; set; }
        public string Billing_Country { get; set; }
        public List<mReraDocs> ReraDoc { get; set; } = new List<mReraDocs>();
        public List<mGstDocs> GstDoc { get; set; } = new List<mGstDocs>();
        public List<mCompetencyDocs> CompDocs { get; set; } = new List<mCompetencyDocs>();
    }
}
