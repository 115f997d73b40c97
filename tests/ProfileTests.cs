/*
 * Tests partner profiles, profile and alert reads, login-guarded updates and RERA or GST documents
 * through CPProfileController and ProfileDataController. Each test seeds its own Empanelment row
 * and one linked EmpanelmentContact with SQL. It then checks controller results against direct
 * SELECTs on those tables. Updates that take a username and password return SUCCESS when the pair
 * matches the contact, and INVALID_LOGIN otherwise, leaving the rows as they were.
 */
using IxneNia.Controller.Empanel;
using IxneNia.Model.Empanel;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace IxneNia.Tests
{
    public class ProfileTests
    {
        CPProfileController cp = new CPProfileController();
        ProfileDataController pd = new ProfileDataController();

        public ProfileTests()
        {
            TestHost.Begin();
        }

        // A partner with one contact (username u, password p): {EmplID, EmplContID}.
        static string[] NewPartner(string user = "u", string pass = "p")
        {
            DataRow r = TestHost.Sql("INSERT INTO Empanelment (Company_Name, Email) VALUES (@c, 'old@x.com');"
                + "INSERT INTO EmpanelmentContact (EmpanelmentID, Name, Email, username, password) VALUES (LAST_INSERT_ID(), 'N', 'old@x.com', @u, @p);"
                + "SELECT EmpanelmentID, EmplContID FROM EmpanelmentContact WHERE EmplContID = LAST_INSERT_ID()",
                "@c", TestHost.Unique("Co"), "@u", user, "@p", pass).Rows[0];
            // Index 0 is the EmplID and index 1 the EmplContID; callers pick by position.
            return new[] { r[0].ToString(), r[1].ToString() };
        }

        static DataRow Partner(string id)
        {
            // The join puts the partner's and the contact's email in one row; with one contact per
            // partner, Rows[0] is that pair.
            return TestHost.Sql("SELECT e.*, c.Email AS ContEmail FROM Empanelment e JOIN EmpanelmentContact c ON c.EmpanelmentID = e.EmplID WHERE e.EmplID = @id", "@id", id).Rows[0];
        }

        [Fact]
        public void ProfilesAreSavedReadFoundAndReported()
        {
            string a = NewPartner()[0], b = NewPartner()[0], city1 = TestHost.Unique("C"), city2 = TestHost.Unique("C");
            // The same EmplID is saved twice; the returned row and the later reads expect the
            // second save's values, so saving again replaces the profile.
            cp.SaveCPProfile(new mCPProfile { EmplID = a, SelectedCities = city1 + ", Pune", TeamSize = "1-5", AvgTicketSize = "1 - 2 Cr", Answers = "{}" });
            // The city list mixes a non-ASCII name, commas without spaces and both unique cities.
            DataRow saved = cp.SaveCPProfile(new mCPProfile { EmplID = a, SelectedCities = "Thāne," + city1 + "," + city2, TeamSize = "6-20", AvgTicketSize = "1 - 2 Cr", Answers = "{\"4\":\"0-2\"}" }).Tables[0].Rows[0];
            Assert.Equal("6-20", saved["TeamSize"]);
            Assert.Equal("{\"4\":\"0-2\"}", cp.GetCPProfile(a).Tables[0].Rows[0]["Answers"]);
            Assert.Contains(city2, TestHost.Col(cp.GetCities().Tables[0], "City"));

            // The list "Goa, city2" with these sizes must return exactly a, which can only match
            // through city2.
            Assert.Equal(new[] { a }, TestHost.Col(cp.GetData("Goa, " + city2, "6-20", "1 - 2 Cr").Tables[0], "EmplID"));
            // Null team and ticket sizes do not filter, so a is found by city alone.
            Assert.Contains(a, TestHost.Col(cp.GetData(city1, null, null).Tables[0], "EmplID"));

            Assert.Contains(a, TestHost.Col(cp.GetCPProfilingReport("ALL").Tables[0], "EmplID"));
            // PENDING lists partners without a saved profile, such as b, and leaves out a.
            string[] pending = TestHost.Col(cp.GetCPProfilingReport("PENDING").Tables[0], "EmplID");
            Assert.Contains(b, pending);
            Assert.DoesNotContain(a, pending);
        }

        [Fact]
        public void QuestionsAreAllForNewOnlyFourAndFiveForOldAndOtherVersionsThrow()
        {
            // Old returns only questions 4 and 5, and any other version throws a plain Exception
            // with this message.
            Assert.Equal(5, cp.GetQuestions("New").Count);
            Assert.Equal(new[] { 4, 5 }, cp.GetQuestions("Old").Select(q => (int)((JObject)q)["inputId"]).ToArray());
            Assert.Equal("Invalid version specified.", Assert.Throws<Exception>(() => cp.GetQuestions("Other")).Message);
        }

        [Fact]
        public void ProfileDetailsAndAlertDetailsAreRead()
        {
            string[] p = NewPartner();
            // list is filled through a collection initializer, which calls Add on the existing
            // list, so mGstUpdate must create it; this row has insertflag true and is stored.
            pd.AddGst(new mGstUpdate { UserId = p[1], list = { new mGstDocs { gstno = "G1", state = "Goa", insertflag = true } } });
            Assert.Equal(p[0], pd.GetProfileData(p[0]).Tables[0].Rows[0]["EmplID"].ToString());
            Assert.Equal(p[0], new InvoiceController().GetProfileData(p[0]).Tables[0].Rows[0]["EmplID"].ToString());
            DataSet all = pd.GetUserProfileDetails(p[0]);
            // Four tables come back; table 1 holds the contacts and table 3 the GST rows, and the
            // others are not checked.
            Assert.Equal(4, all.Tables.Count);
            Assert.Equal(new[] { p[1] }, TestHost.Col(all.Tables[1], "EmplContID"));
            Assert.Equal("G1", all.Tables[3].Rows[0]["gstno"]);
            // The alert lookup takes the contact ID and returns the partner's email and
            // EmpanelmentID.
            DataRow alert = pd.GetUserDetailsForAlert(p[1]).Tables[0].Rows[0];
            Assert.Equal("old@x.com", alert["Email"]);
            Assert.Equal(p[0], alert["EmpanelmentID"].ToString());
        }

        [Fact]
        public void UpdatesBehindTheLoginChangeThePartner()
        {
            string[] p = NewPartner();
            // The guarded calls take the contact ID with its u and p; UpdateRegAddress takes no
            // credentials.
            Assert.Equal("SUCCESS", pd.ValidateLogin(p[1], "u", "p"));
            Assert.Equal("SUCCESS", pd.UpdateEmail(p[1], "new@x.com", "u", "p"));
            Assert.Equal("SUCCESS", pd.UpdateCommAddress(p[1], "1 Road", "Pune", "MH", "411001", "u", "p", "India"));
            Assert.Equal("SUCCESS", pd.UpdateRegAddress(p[1], "2 Road", "India", "MH", "Mumbai", "400001", "proof.pdf"));
            // An unknown contact ID gives NOT_FOUND instead of SUCCESS.
            Assert.Equal("NOT_FOUND", pd.UpdateRegAddress("0", "2 Road", "India", "MH", "Mumbai", "400001", "proof.pdf"));
            DataRow r = Partner(p[0]);
            Assert.Equal("new@x.com", r["Email"]);
            // UpdateEmail changes both the partner's and the contact's email.
            Assert.Equal("new@x.com", r["ContEmail"]);
            Assert.Equal("Pune|411001|India", r["Communication_City"] + "|" + r["Communication_Zip"] + "|" + r["Communication_Country"]);
            Assert.Equal("Mumbai|400001|proof.pdf", r["Registered_City"] + "|" + r["Registered_Zip"] + "|" + r["AddressProof"]);
        }

        [Fact]
        public void AWrongLoginChangesNothing()
        {
            string[] p = NewPartner();
            // The match is exact: a trailing space, a changed case or a wrong username each fail.
            Assert.Equal("INVALID_LOGIN", pd.ValidateLogin(p[1], "u", "p "));
            Assert.Equal("INVALID_LOGIN", pd.UpdateEmail(p[1], "new@x.com", "u", "P"));
            Assert.Equal("INVALID_LOGIN", pd.UpdateCommAddress(p[1], "1 Road", "Pune", "MH", "411001", "x", "p", "India"));
            DataRow r = Partner(p[0]);
            // A null Communication_City concatenates as empty, so this string shows that no field
            // changed.
            Assert.Equal("old@x.com|old@x.com|", r["Email"] + "|" + r["ContEmail"] + "|" + r["Communication_City"]);
        }

        [Fact]
        public void OnlyRowsWithInsertflagAreAddedAndReadByDocType()
        {
            string[] p = NewPartner();
            // Each list has two rows, and only the one with insertflag true is expected back.
            pd.AddRera(new mReraUpdate { UserId = p[1], list = {
                new mReraDocs { rerano = "R1", state = "Goa", reracerti = "r1.pdf", reraExpiryDate = "2030-01-31", insertflag = true },
                new mReraDocs { rerano = "R2", state = "Goa", insertflag = false } } });
            pd.AddGst(new mGstUpdate { UserId = p[1], list = {
                new mGstDocs { gstno = "G1", state = "Goa", insertflag = false },
                new mGstDocs { gstno = "G2", state = "Goa", gstcerti = "g2.pdf", insertflag = true } } });
            DataTable rera = pd.GetEmplReraGst(p[1], "RERA").Tables[0];
            Assert.Equal(new[] { "R1" }, TestHost.Col(rera, "rerano"));
            // The expiry text is stored as a date and read back as a DateTime.
            Assert.Equal(new DateTime(2030, 1, 31), rera.Rows[0]["reraExpiryDate"]);
            Assert.Equal(new[] { "G2" }, TestHost.Col(pd.GetEmplReraGst(p[1], "GST").Tables[0], "gstno"));
        }
    }
}
