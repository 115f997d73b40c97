/*
 * Drives the push notification stack through its controllers against the database. Devices are
 * registered per token with a state and a city, notifications target that state and city, and
 * SendNotification delivers ready ones to matching devices while logging each attempt. Every test
 * builds its region from the fresh st and city values, so exact-list assertions see only its own
 * devices and notifications. Outgoing pushes are read back from TestHost.StubMessages("fcm"), and
 * the small helpers reduce DataSets to a first cell, a first column or space-joined rows.
 */
using IxneNia.Controller.Empanel;
using IxneNia.Model.Empanel;
using System.Data;
using System.Linq;
using Xunit;

namespace IxneNia.Tests
{
    public class NotificationTests
    {
        readonly NotificationController ctrl = new NotificationController();
        readonly EmpanelmentController empl = new EmpanelmentController();
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own st and city. st doubles
        /// as the state name and the notification title, so region checks and title checks share
        /// one marker.
        /// </summary>
        readonly string st = TestHost.Unique("S"), city = TestHost.Unique("C");

        public NotificationTests()
        {
            TestHost.Begin();
        }

        /// <summary>
        /// Returns the first table's column as strings; it defaults to the device log ID column
        /// that device lookups return.
        /// </summary>
        static string[] Col(DataSet ds, string col = "EmplContDeviceLogID") => TestHost.Col(ds.Tables[0], col);
        /// <summary>
        /// Joins each row's values with single spaces, so a row of 5, "Y" and an empty error
        /// becomes "5 Y ", the form the report and tracker asserts compare against.
        /// </summary>
        static string[] Rows(DataTable t) => t.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)).ToArray();
        /// <summary>
        /// Appending "" turns the first cell of the first row into a string, which here is the ID
        /// returned by the insert-or-update calls.
        /// </summary>
        static string Id(DataSet ds) => ds.Tables[0].Rows[0][0] + "";
        /// <summary>
        /// Returns the first value of a column; the default SendStatus holds "Y" once something is
        /// marked sent.
        /// </summary>
        static string Val(DataSet ds, string col = "SendStatus") => Col(ds, col)[0];

        /// <summary>
        /// Registers or refreshes the device for a token in state st and the given city, and
        /// returns its log ID.
        /// </summary>
        string Device(string token, string c) => Id(empl.InsertUpdateEmplContDeviceLog(new mEmplContDeviceLog { DeviceToken = token, State = st, City = c }));

        /// <summary>
        /// Creates a notification titled and targeted with st and city; channel and source tie it
        /// to an event or offer notification when set.
        /// </summary>
        string Notify(string channel = "", string source = "") => Id(ctrl.InsertUpdateNotification(new mNotification
            { NotificationTitle = st, State = st, City = city, ChannelType = channel, NotificationSourceID = source }));

        // Only this test's rows.
        string Send(params string[] ids) => ctrl.SendNotification(new DataView(ctrl.GetNotificationReady().Tables[0],
            "NotificationID IN (" + string.Join(",", ids) + ")", "", DataViewRowState.CurrentRows).ToTable(), "admin");

        [Fact]
        public void DevicesAreSavedTouchedDeactivatedAndFound()
        {
            // Saving the same token again with a different city returns the same ID, so a token
            // maps to one device row that moves to the new city.
            string tok = TestHost.Unique("t"), id = Device(tok, "X");
            Assert.Equal(id, Device(tok, city));
            // Backdates LastAccessed so that the refresh done by UpdateLastAccessed shows in the
            // check below.
            TestHost.Sql("UPDATE EmplContDeviceLog SET LastAccessed = '2000-01-01' WHERE DeviceToken = @t", "@t", tok);
            var m = new mEmplContDeviceLog { DeviceToken = tok };
            empl.UpdateLastAccessed(m);
            DataSet d = new EmplContDeviceController().GetEmplContDeviceId(tok);
            Assert.Equal(id, Id(d));
            Assert.DoesNotContain("2000", Val(d, "LastAccessed"));
            // GetActiveDevice lists every active device, while GetActiveDevice2 narrows to one
            // state and city; that list is exactly this device because it moved to city above.
            Assert.Contains(id, Col(empl.GetActiveDevice()));
            Assert.Equal(new[] { id }, Col(empl.GetActiveDevice2(st, city)));
            // SetActiveNo is keyed by token alone; afterwards the device drops out of the regional
            // list.
            empl.SetActiveNo(m);
            Assert.Empty(Col(empl.GetActiveDevice2(st, city)));
        }

        [Fact]
        public void NotificationsAreSavedListedReadyAndMarkedSent()
        {
            Device(TestHost.Unique("t"), city);
            string id = Notify();
            // The edit is the same insert-or-update call, told apart from an insert by carrying
            // the existing NotificationID.
            ctrl.InsertUpdateNotification(new mNotification { NotificationID = id, NotificationTitle = "New" });
            Assert.Equal("New", Val(ctrl.GetNotificationByID(id), "NotificationTitle"));
            Assert.Contains(id, Col(ctrl.GetNotificationAll(), "NotificationID"));
            Assert.Contains(id, Col(ctrl.GetNotificationReady(), "NotificationID"));
            // Marking the notification sent removes it from the ready list.
            ctrl.UpdateNotificationSendStatus(id);
            Assert.DoesNotContain(id, Col(ctrl.GetNotificationReady(), "NotificationID"));
            // STATE mode lists states with no filter, and CITY mode lists the cities of one state,
            // which here is city alone.
            Assert.Contains(st, Col(ctrl.GetRegionsPushNotifications("STATE", null, null), "State"));
            Assert.Equal(new[] { city }, Col(ctrl.GetRegionsPushNotifications("CITY", st, null), "City"));
        }

        [Fact]
        public void SendReachesTheRegionOnlyAndCountsRefusedOut()
        {
            // There are three devices: good is in the target city, de has an empty token in that
            // city, and other is outside it.
            string good = TestHost.Unique("t"), other = TestHost.Unique("t"), id = Notify();
            string dg = Device(good, city), de = Device("", city);
            Device(other, "X");
            // Only the two devices in the city are tried and only good succeeds, so the result
            // reads one of two.
            Assert.Equal("1 of 2", Send(id));
            var fcm = TestHost.StubMessages("fcm");
            // Exactly one push reached the good token, and it carries the notification title.
            Assert.Single(fcm, m => (string)m["token"] == good && (string)m["title"] == st);
            Assert.DoesNotContain(fcm, m => (string)m["token"] == other);
            var log = Rows(ctrl.GetNotificationReport(id, "RPT").Tables[0]);
            // There is one log row per device tried: a "Y" row with an empty error for dg and an
            // "N" row with InvalidRegistration for the empty token. Sorting both sides makes the
            // row order irrelevant.
            Assert.Equal(new[] { dg + " Y ", de + " N InvalidRegistration" }.OrderBy(x => x), log.OrderBy(x => x));
            // Sending also marks the notification itself as sent.
            Assert.Equal("Y", Val(ctrl.GetNotificationByID(id)));
        }

        [Fact]
        public void LogRowsAreAddedUpdatedAndReadByWindowNewestFirst()
        {
            string dev = Device(TestHost.Unique("t"), city), nid = Notify();
            // Three log rows are written for the same device and notification;
            // InsertNotificationLog returns each new ID as an int.
            int[] ids = new int[3].Select(i => ctrl.InsertNotificationLog(new mNotificationLog { EmplContDeviceLogID = dev, NotificationID = nid })).ToArray();
            ctrl.UpdateNotificationLog(new mNotificationLog { NotificationLogID = ids[1] + "", ErrorMsg = "x" });
            // With the log read newest first, the window 2 to 3 holds the second and third newest
            // rows, ids[1] then ids[0].
            DataSet w = ctrl.GetNotificationLog(dev, 2, 3);
            Assert.Equal(new[] { ids[1] + "", ids[0] + "" }, Col(w, "NotificationLogID"));
            // Window rows carry the log's ErrorMsg next to the title of the notification it
            // belongs to.
            Assert.Equal("x" + st, Val(w, "ErrorMsg") + Val(w, "NotificationTitle"));
        }

        [Fact]
        public void TrackersInterestAndReportsCount()
        {
            // The two bounds form a window wide enough for every tracker row written now.
            string n = Notify(), p = TestHost.Unique("P"), a = "2000-01-01", b = "2100-01-01";
            // The values are positional: project ID, then name, then city.
            TestHost.Sql("INSERT INTO NotificationProject VALUES (@p, 'Tower', @c)", "@p", p, "@c", city);
            Assert.Equal(new[] { p + " Tower" }, Rows(ctrl.GetProjectsForCity(city)));
            // Each tracker call records one hit, and SaveCPProjectInterest records one "Y" for the
            // notification; the three reports below count these.
            new TrackerController().ProjectTracker(new mTracker { ProjectID = p });
            new TrackerController().NotificationTracker(new mTracker { NotificationID = n });
            ctrl.SaveCPProjectInterest(n, "Y");
            Assert.Contains(n + " 1", Rows(ctrl.GetNotificationTrackerReport(a, b, "NOTIF").Tables[0]));
            Assert.Contains(p + " 1", Rows(ctrl.GetNotificationTrackerReport(a, b, "PROJ").Tables[0]));
            Assert.Contains(n + " 1 0", Rows(ctrl.GetProjectInterestReport(a, b, "SUM").Tables[0]));
        }

        // Offer, event and project notifications (one shared procedure); Send marks a source sent by its channel.
        [Fact]
        public void SourceNotificationsAreSavedListedAndMarkedSent()
        {
            var ev = new EventNotificationController();
            var of = new OfferNotificationController();
            var pr = new ProjectNotificationController();
            string e = Id(ev.InsertUpdateNotification(new mEventNotification { EventID = st }));
            string o = Id(of.InsertUpdateNotification(new mOfferNotification { OfferID = st }));
            string p = Id(pr.InsertUpdateNotification(new mProjectNotification { ProjectID = st, NotificationTitle = "P" }));
            of.InsertUpdateNotification(new mOfferNotification { OfferNotificationID = o, OfferID = st, NotificationTitle = "O" });
            // Updating the event's ID through the offer controller matches no row and returns an
            // empty table, so an ID is only updated by the controller of its own kind.
            Assert.Empty(of.InsertUpdateNotification(new mOfferNotification { OfferNotificationID = e, OfferID = "x", NotificationTitle = "X" }).Tables[0].Rows);
            // The source key passed to GetNotificationAll filters the list; all three sources use
            // st.
            Assert.Equal(e, Val(ev.GetNotificationAll(st), "ID"));
            Assert.Equal("OP", Val(of.GetNotificationAll(st), "NotificationTitle") + Val(pr.GetNotificationAll(st), "NotificationTitle"));
            // Sending notifications whose channel and source point at e and o marks those two
            // sources sent, while the project one is marked directly.
            Send(Notify("event", e), Notify("offer", o));
            pr.UpdateNotificationSendStatus(p);
            Assert.Equal("YYY", Val(ev.GetNotificationByID(e)) + Val(of.GetNotificationByID(o)) + Val(pr.GetNotificationByID(p)));
        }

        [Fact]
        public void ScheduledNotificationsAreAddedReadAndDeleted()
        {
            var c = new ScheduleNotificationController();
            Device(TestHost.Unique("t"), city);
            // Templates are inserted with SQL, and LAST_INSERT_ID comes back as the single cell
            // holding the new template ID.
            string t = TestHost.Sql("INSERT INTO NotificationTemplate (NotificationTitle) VALUES (@s); SELECT LAST_INSERT_ID()", "@s", st).Rows[0][0] + "";
            Assert.Equal(st, Val(c.GetTemplateById(int.Parse(t)), "NotificationTitle"));
            string id = Id(c.InsertUpdateScheduleNotification(new mScheduleNotification { TemplateID = t, State = st }));
            Assert.Equal(st, Val(c.GetScheduleNotificationByID(id), "State"));
            Assert.Contains(id, Col(c.GetScheduleNotificationAll(), "NotificationID"));
            // After deletion the ID lookup returns an empty table rather than throwing.
            c.DeleteNotificationByID(id);
            Assert.Empty(c.GetScheduleNotificationByID(id).Tables[0].Rows);
            // This controller's region lookup takes only a mode and a state, and still returns the
            // device's city registered above.
            Assert.Equal(new[] { city }, Col(c.GetRegionsPushNotifications("CITY", st), "City"));
        }
    }
}
