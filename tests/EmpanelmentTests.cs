/*
 * Integration tests that drive EmpanelmentController against the database and captured mail
 * through TestHost. They cover partner registration and later edits, RERA, GST and competency
 * documents, contact login and pins, the guest and CP EOI switches, app version records, and
 * document sizes. Every row a test creates is tagged with the per-instance value u, so counts can
 * skip rows left by other tests in shared tables. Assertions often join several results into one
 * string, so a single Equal checks them together.
 */
using IxneNia.Controller.Empanel;
using IxneNia.Example;
using IxneNia.Model.Empanel;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;
using static Xunit.Assert;

namespace IxneNia.Tests
{
    public class EmpanelmentTests
    {
        readonly EmpanelmentController c = new EmpanelmentController();
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own tag.
        /// </summary>
        readonly string u = TestHost.Unique("P");

        /// <summary>
        /// Runs before every test, because xUnit constructs the class once per test.
        /// </summary>
        public EmpanelmentTests() => TestHost.Begin();

        /// <summary>
        /// Builds the attachment path for a file named u plus a suffix. With an empty suffix,
        /// Path.GetDirectoryName of the result is the attachment folder itself.
        /// </summary>
        string Dir(string f) => Path.Combine(AspNetHost.Root, ConfigurationManager.AppSettings["AttachmentPhysicalPath"], u + f);

        string Sql(string sql, object v = null) => TestHost.Sql(sql, "@u", v ?? u).Rows[0][0].ToString();

        /// <summary>
        /// Counts rows of the first table whose column equals u, so rows from other tests are
        /// ignored.
        /// </summary>
        int Rows(DataSet ds, string col) => ds.Tables[0].Rows.Cast<DataRow>().Count(r => r[col].ToString() == u);

        /// <summary>
        /// Uses LAST_INSERT_ID twice: first to link the new contact to the empanelment just
        /// inserted, then to return the contact's own id. The contact's email and username both
        /// equal u.
        /// </summary>
        string NewContact() => Sql("INSERT INTO Empanelment (Pan_No, pancerti) VALUES (@u, 'p'); INSERT INTO EmpanelmentContact (EmpanelmentID," +
            " Name, Email, username, password, Status) VALUES (LAST_INSERT_ID(), 'Ravi', @u, @u, 'pw', 'Active'); SELECT LAST_INSERT_ID()");

        /// <summary>
        /// Each RERA string splits into a one-letter state, its first character, and a number, the
        /// rest. For example, "G1" gives state "G" and rerano "1". The certificate names match the
        /// files that RegisterAndMail writes.
        /// </summary>
        mEmpanelment Partner(params string[] reras) => new mEmpanelment { EmplID = "0", Pan_No = u, Email = u + "@example.com", FirstName = "Asha",
            LastName = "Rao", pancerti = u + "p", ReraDoc = reras.Select(r => new mReraDocs { state = r[0] + "", rerano = r.Substring(1), reracerti = u + "r" }).ToList() };

        [Fact]
        public void RegisterAndMail()
        {
            // The folder must exist before the three certificate files are written.
            Directory.CreateDirectory(Path.GetDirectoryName(Dir("")));
            // The files u+"r", u+"p" and u+"g" match the reracerti, pancerti and gstcerti values
            // set below.
            foreach (string f in new[] { "r", "p", "g" }) File.WriteAllText(Dir(f), f);
            var e = Partner("G" + u);
            e.GstDoc.Add(new mGstDocs { state = "Goa", gstno = u, gstcerti = u + "g" });
            var r = c.InsertEmpanelment(e);
            // Joins RERA and GST rows on EmplID, so the count is 1 only while both documents exist
            // for this partner.
            string docs = "SELECT COUNT(*) FROM EmplReraDocs JOIN EmplGstDocs USING (EmplID) WHERE ReraNo = @u";
            Equal("1", Sql(docs));
            // The partner's mail must greet them by first and last name.
            Contains(TestHost.MailsTo(e.Email), m => m.Contains("Dear Asha Rao"));
            // The admin mail is found by this partner's PAN and must reference all three uploaded
            // files by name.
            string admin = TestHost.MailsTo("admin@example.com").First(m => m.Contains("PAN: " + u));
            True(new[] { "r", "p", "g" }.All(f => admin.Contains("filename=" + u + f)));

            // Reusing the returned id makes the next call update the same registration; the call
            // must return that same id.
            e.EmplID = r.id;
            e.Billing_City = "Pune";
            // Status "D" on both documents is expected to remove them, which drops the join count
            // to 0.
            e.ReraDoc[0].status = e.GstDoc[0].status = "D";
            e.CompDocs.Add(new mCompetencyDocs { state = "Maharashtra", enrollmentNo = u, issueDate = "2024-01-01", expiryDate = "2026-01-01" });
            Equal(r.id, c.InsertEmpanelment(e).id);
            Equal("0", Sql(docs));
            string comps = "SELECT COUNT(*) FROM EmplCompDocs WHERE EnrollmentNo = @u";
            Equal("1", Sql(comps));
            // The update must save the billing city, and a new registration starts with status
            // "P".
            Equal("Pune", c.GetCPProperties(r.id).Billing_City);
            Equal("P", c.GetEmpanelmentByPanNo(u).Tables[0].Rows[0]["status"]);
            // Approving directly in SQL lets GetAllApproved include this partner.
            TestHost.Sql("UPDATE Empanelment SET status = 'A' WHERE Pan_No = @u", "@u", u);
            // Multiplying the two counts asserts that both are exactly 1 in one check, since only
            // 1 times 1 gives 1.
            Equal(1, Rows(c.GetAllApproved(), "Pan_No") * Rows(c.GetEmpanelmentByEmail(e.Email, "0"), "Pan_No"));
            (e.ReraDoc[0].status, e.CompDocs[0].status) = ("E", "D");
            // With the RERA entry at "E" and the competency entry at "D", the competency row is
            // expected to be gone.
            c.InsertEmpanelment(e);
            Equal("0", Sql(comps));
        }

        [Fact]
        public void Documents()
        {
            // A bare empanelment whose id owns both documents.
            string id = Sql("INSERT INTO Empanelment (Pan_No) VALUES (@u); SELECT LAST_INSERT_ID()");
            var rera = new mReraDocs { emplid = id, state = "Goa", rerano = "R1" };
            var comp = new mCompetencyDocs { emplId = id, state = "Goa", enrollmentNo = "C1", issueDate = "2024-01-01", expiryDate = "2026-01-01" };
            c.InsertRera(rera);
            c.InsertComp(comp);
            (rera.rerano, rera.reracerti, rera.fileName, comp.enrollmentNo, comp.compCerti, comp.fileName) = ("R2", "AQID", u + "r", "C2", "AQID", u + "c");
            // The tuple before this line changes both numbers and sets a short encoded certificate
            // and a file name for each document. Both updates must report success.
            Equal("success success", c.UpdateRERA(new mReraDocs { ReraDocs = { rera } }).status + " " + c.UpdateComp(new mCompetencyDocs { CompDocs = { comp } }).status);
            // The updates must write the certificates to the attachment folder under the given
            // file names.
            True(File.Exists(Dir("r")) && File.Exists(Dir("c")));
            // The RERA row, found by its new file name, must carry the new number.
            Equal("R2", Sql("SELECT ReraNo FROM EmplReraDocs WHERE ReraCerti = @u", u + "r"));
            var got = new mCompetencyDocs { emplId = id };
            // GetCompetency fills the CompDocs of the object passed in; exactly one entry is
            // expected.
            c.GetCompetency(got);
            Equal("C2 " + u + "c 2026-01-01", string.Join(";", got.CompDocs.Select(d => $"{d.enrollmentNo} {d.compCerti} {d.expiryDate}")));
            c.DeleteRera(rera);
            c.DeleteComp(comp);
            // The same object is queried again, and the count of 0 below shows GetCompetency
            // replaces CompDocs rather than appending to it.
            c.GetCompetency(got);
            Equal("0 0", got.CompDocs.Count + " " + Sql("SELECT COUNT(*) FROM EmplReraDocs WHERE EmplID = @u", id));
            // Entries that carry only an owner id must still report success.
            Equal("success success", c.UpdateRERA(new mReraDocs { ReraDocs = { new mReraDocs { emplid = id } } }).status + " " +
                c.UpdateComp(new mCompetencyDocs { CompDocs = { new mCompetencyDocs { emplId = id } } }).status);
        }

        [Fact]
        public void ContactsAndLogin()
        {
            string id = NewContact();
            // Logging in with the new password must work.
            c.UpdatePassword(id, "pw2");
            var l = c.GetEmplLoginDetails(new mEmplLogin { username = u, password = "pw2" });
            Equal($"{id} Ravi {u} Active", $"{l.EmplContID} {l.Name} {l.PanNo} {l.Status}");
            // Chains two logins with ??, so the check passes only if both the wrong-case password
            // and the password with a trailing space return null.
            Null(c.GetEmplLoginDetails(new mEmplLogin { username = u, password = "PW2" }) ?? c.GetEmplLoginDetails(new mEmplLogin { username = u, password = "pw2 " }));
            Equal(1, Rows(c.GetEmpanelmentContactDetailsByEmail(u), "Email"));
            // Passes the id through the DataSet lookup, then loads the typed contact with the id
            // read back.
            var d = c.GetEmpanelmentContactDetails(c.GetEmpanelmentContactDetailsByID(id).Tables[0].Rows[0]["EmplContID"].ToString());
            // One concatenation checks both Pan_No (u) and PanCerti ("p") as NewContact set them.
            Equal(u + "p", d.Pan_No + d.PanCerti);
            c.EmplLogout(new mEmplLogout { EmplContID = id, DeviceToken = u });
            Equal(id, Sql("SELECT EmplContID FROM EmplLogoutLog WHERE DeviceToken = @u"));
            // A 12-character result with 12 distinct characters means no character may repeat.
            Equal(12, c.GenerateRandomString(12).Distinct().Count());
        }

        [Fact]
        public void LoginPin()
        {
            string id = NewContact();
            // A pin for the unknown id "-1" must fail.
            Equal("Success Fail", c.InsertLoginPin(id, 4321).status + " " + c.InsertLoginPin("-1", 1).status);
            True(c.GetUserPin(id).isUserActive && c.GetUserPin(id).userPin == "4321");
            // isUserActive must follow the contact's Status.
            TestHost.Sql("UPDATE EmpanelmentContact SET Status = 'Inactive' WHERE username = @u", "@u", u);
            False(c.GetUserPin(id).isUserActive);
        }

        [Fact]
        public void GuestAndCPEOI()
        {
            c.SetGuestEmpanelment("Y", u);
            c.SetCPEOI("Y", u);
            c.DisableEOI();
            // Both switches were set to "Y", yet CP EOI reads "N" after DisableEOI, so that call
            // must leave the guest switch alone.
            Equal("YN", c.GetGuestEmpanelmentState().Tables[0].Rows[0][0] + "" + c.GetCPEOIState().Tables[0].Rows[0][0]);
            c.InsertEOIGuestProjects(new mEOIGuest { ProjectId = u }, u, "D");
            c.InsertCPEOIProjects(new mCPEOI { ProjectId = u }, u, "D");
            // Counts this test's project in both lists together.
            int both() => Rows(c.GetGuestEmpanelmentProjects(), "ProjectId") + Rows(c.GetCPEOIProjects(), "ProjectId");
            Equal(2, both());
            c.DeleteProjectGuestEmpl(u, u);
            c.DeleteProjectCPEOI(u, u);
            Equal(0, both());
            // A guest entry with only a name and state must be stored.
            c.AddGuestEmpanelment(new mGuestEmpanelment { Name = u, State = "Goa" });
            Equal("Goa", Sql("SELECT State FROM GuestEmpanelment WHERE Name = @u"));
        }

        [Fact]
        public void EoiProjectList()
        {
            // Expects exactly these two projects, both EOI-enabled, in this order. GetProjectList
            // is asynchronous, so .Result blocks until it finishes.
            Equal("101 Lakeview Towers True,103 Sunrise Heights True", string.Join(",", c.GetProjectList().Result.Select(p => $"{p.ProjectId} {p.ProjectName} {p.EoiEnabled}")));
        }

        [Fact]
        public void AppVersions()
        {
            // Builds an entry for this test's app with the given version, also used as its
            // message.
            mPostUpdate v(string n) => new mPostUpdate { AppName = u, BuildType = "R", DeviceType = "Android", AppVersion = n, Message = n };
            Equal("Data Added successfully", c.AddPostUpdate(v("1.9")).msg);
            c.AddPostUpdate(v("1.10"));
            // After 1.10 is stored, 1.10.0 is refused with this message.
            Equal("Version Is Older", c.AddPostUpdate(v("1.10.0")).msg);
            var mine = c.GetPostUpdates().Where(p => p.AppName == u).ToList();
            // mine[1] is the 1.10 entry. This relies on GetPostUpdates returning entries in
            // insertion order and on the refused 1.10.0 not being stored.
            Equal("1.10", c.EditPostUpdate(mine[1].Id).Message);
            c.UpdateIsForceCheck();
            var f = c.GetIsForce(v("1.9"));
            // After UpdateIsForceCheck, version 1.9 must be forced to 1.10 and given an Android
            // store link.
            True(f.IsForceUpdate && f.LatestVersion == "1.10" && f.storeUrl.Contains("play.google"));
            False(c.GetIsForce(v("1.10")).IsForceUpdate);
            True(c.GetIsForceUpdateStatus(u, "1.9", "Android", "R"));
            // Deactivating the 1.10 entry leaves 1.9 with no forced update.
            c.UpdateIsActiveFalse(mine[1]);
            False(c.GetIsForceUpdateStatus(u, "1.9", "Android", "R"));
        }

        [Fact]
        public void DocumentSizes()
        {
            foreach (var d in new EmpanelmentController.DocumentManager().GetDocuments())
            {
                long size = new FileInfo(Path.Combine(AspNetHost.Root, "../../../../stubs/documents", d.Name)).Length;
                // The size must be the file length in KB formatted with "N0" (5120 bytes shows as
                // 5), and the name must be Type.FileType.
                Equal($"{size / 1024.0:N0} {d.Type}.{d.FileType}", d.Size + " " + d.Name);
            }
        }

        [Fact]
        public void RepeatedOrMissingReraRefused()
        {
            // Two RERA numbers in state G are refused with a message naming that state.
            Equal("G state can only have one RERA", c.InsertEmpanelment(Partner("G1", "G2")).msg);
            // Number 1 under both G and K counts as a duplicate, even though the states differ.
            Equal("Duplicate RERA found", c.InsertEmpanelment(Partner("G1", "K1")).msg);
            Equal("RERA details missing", c.InsertEmpanelment(Partner()).msg);
            var p = Partner("G" + u);
            // GST and competency entries with only a number must not block an otherwise valid
            // registration.
            p.GstDoc.Add(new mGstDocs { gstno = u });
            p.CompDocs.Add(new mCompetencyDocs { enrollmentNo = u });
            Equal("success", c.InsertEmpanelment(p).status);
        }
    }
}
