/*
 * Tests the query and ticket workflow of QueryController. A tree of queries is built with
 * AddMainQuery and walked level by level. Booking rows are seeded in BrokerBooking for the
 * look-ups that filter by partner, zone, project and quarter. Tickets are raised, commented on,
 * escalated and closed. Each ticket gets a chat file under data/query in the app root, written by
 * SaveFile and linked with SaveChatFilename, and the tests read those files back to check the
 * conversation.
 */
using IxneNia.Controller.Empanel;
using IxneNia.Example;
using IxneNia.Model.Empanel;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;
using static IxneNia.Tests.TestHost;

namespace IxneNia.Tests
{
    public class QueryTests
    {
        readonly QueryController c = new QueryController();

        public QueryTests()
        {
            Begin();
        }

        /// <summary>
        /// Joins the first column of every row with commas, so rows 3 and 7 give "3,7"; no rows
        /// give an empty string.
        /// </summary>
        static string S(DataSet ds) => string.Join(",", ds.Tables[0].Rows.Cast<DataRow>().Select(r => r[0]));

        /// <summary>
        /// Reads a saved file straight from the folder SaveFile writes to.
        /// </summary>
        static string InChats(string file) => File.ReadAllText(Path.Combine(AspNetHost.Root, "data/query", file));

        /// <summary>
        /// AddMainQuery returns the new QueryID as a single cell; parent 0 makes a top-level query.
        /// </summary>
        int Add(string name, int type, int parent) => int.Parse(S(c.AddMainQuery(name, type, parent, "admin")));

        /// <summary>
        /// The same date value fills both SFDC_Name and the booking date; cancelled defaults to
        /// "N".
        /// </summary>
        static void Booking(string cp, string zone, string project, string date, string cancelled = "N") =>
            Sql("INSERT INTO BrokerBooking (EmplID, SFDC_Name, SFDC_Region, SFDC_PropStrengthProjectC, SFDC_PropStrengthBookingDateC, IsCancelled)"
                + " VALUES (@e, @d, @z, @p, @d, @c)", "@e", cp, "@z", zone, "@p", project, "@d", date, "@c", cancelled);

        string NewTicket(string cp, int queryID, string file = null)
        {
            // The new ticket ID comes back as a single cell.
            string tid = S(c.GenerateTicket(new Ticket { queryID = queryID.ToString(), subject = "Refund", filename = file }, cp));
            // Each ticket gets its own uniquely named chat file, saved before it is linked to the
            // ticket.
            string chat = Unique("chat") + ".json";
            c.SaveFile(new Ticket { filename = chat, file = "W10=" /* [] */ });
            c.SaveChatFilename(tid, cp, chat);
            return tid;
        }

        static Ticket T(string id) => new Ticket { ticketID = id };

        /// <summary>
        /// Single fails unless the partner's ticket list holds tid exactly once.
        /// </summary>
        Ticket Get(string cp, string tid) => c.GetTicketData(cp).Single(t => t.ticketID == tid);

        [Fact]
        public void TheQueryTreeIsBuiltAndWalked()
        {
            string cp = Unique("E"), top = Unique("Top"), gen = Unique("Gen");
            // Five levels: t is a type 1 top query, and each later one hangs under the one before
            // with type 0.
            int t = Add(top, 1, 0), l2 = Add("L2", 0, t), l3 = Add("L3", 0, l2), l4 = Add("L4", 0, l3), l5 = Add("L5", 0, l4);
            // gen is a second top-level query with type 0, and L2b is a type 1 child of t.
            Add(gen, 0, 0); Add("L2b", 1, t);
            // Each depth has its own lookup: the sub level lists both children of t, and the
            // deeper ones list the single child.
            Assert.Equal("L2,L2b L3 L4 L5", S(c.GetSubQuery(t)) + " " + S(c.GetInnerQuery(l2)) + " " + S(c.GetNestedInnerQuery(l3)) + " " + S(c.GetInnerNestedInnerQuery(l4)));
            Assert.True(S(c.GetMasterQuery()).Contains(top) && S(c.GetAllQuery()).Contains(top));
            // GetQueryID on l4 yields its child l5; GetProjectCheck gives 1 for t and 0 for l2,
            // matching the types they were added with.
            Assert.Equal(l5 + " 1 0", S(c.GetQueryID(l4.ToString())) + " " + S(c.GetProjectCheck(t)) + " " + S(c.GetProjectCheck(l2)));
            // GetMainQuery climbs from the bottom query to the top query's name.
            Assert.Equal(top, c.GetMainQuery(new Query { queryID = l5 }));
            // GetQuery: C a partner's first list, L a chosen query's own
            string first = S(c.GetQuery(new Query { emplID = cp }));
            // Before any booking the partner's first list shows gen but not top; top appears once
            // a booking exists.
            Assert.True(first.Contains(gen) && !first.Contains(top));
            Booking(cp, "Z", "P1", "2024-05-10");
            Assert.Contains(top, S(c.GetQuery(new Query { emplID = cp })));
            // With a query ID and type 1 the list holds that query's type 1 children, so L2 is
            // left out.
            Assert.Equal("L2b", S(c.GetQuery(new Query { emplID = cp, queryID = t, queryTypeID = 1 })));
        }

        [Fact]
        public void BookingLookUpsReadLiveBookings()
        {
            string cp = Unique("E"), north = Unique("N");
            Booking(cp, north, "P1", "2024-05-10");
            Booking(cp, north, "P2", "2025-05-01");
            // The cancelled P3 booking stays out of the partner look-ups, although GetProjects by
            // zone still lists it.
            Booking(cp, north, "P3", "2024-05-11", "Y");
            Assert.Equal(north, S(c.GetZoneForEmpl(cp, "Q1-2024")));
            Assert.Equal("P1", S(c.GetCPProjects(cp, north, "Q1-2024")));
            Assert.Equal("P1,P2", S(c.GetCPProjectswithoutQuarter(cp, north)));
            // Years come newest first, and quarters oldest first.
            Assert.Equal("2025,2024", S(c.GetCPYear(cp)));
            Assert.Equal("Q1-2024,Q1-2025", S(c.GetCPQuarter(cp, north)));
            Assert.Equal("2025-05-01", S(c.GetCPBooking(cp, north, "P2")));
            Assert.Equal("P1,P2,P3", S(c.GetProjects(north)));
        }

        [Fact]
        public void ATicketIsRaisedWithItsFileAndChat()
        {
            // url is the prefix that GetTicketData puts before the stored file names.
            string email = Unique("cp") + "@example.com", file = Unique("doc") + ".pdf", url = "http://127.0.0.1/data/query/";
            string cp = Sql("INSERT INTO Empanelment (Email, FirstName, LastName) VALUES (@e, 'Asha', 'Rao'); SELECT LAST_INSERT_ID()", "@e", email).Rows[0][0].ToString();
            int q = Add(Unique("Refund"), 1, 0);
            // The attachment is saved under file first, and the ticket raised next names it.
            c.SaveFile(new Ticket { filename = file, file = "JVBERg==" /* %PDF */ });
            string tid = NewTicket(cp, q, file);
            c.SaveQuery(new QueryLog { emplID = cp, queryID = q.ToString() });
            c.SaveTicket(new QueryLog { emplID = cp, ticketID = tid, booking = "B1" });
            // Two rows come back, one starting with the ticket ID and one with an empty first
            // value.
            Assert.Equal(tid + ",", S(c.GetQueries(cp)));
            Ticket t = Get(cp, tid);
            // Both the attachment and the chat name come back as URLs under data/query.
            Assert.Equal(url + file + " " + url + c.GetChat(T(tid)), t.filename + " " + t.chatFilename);
            // A new ticket is Open and flagged escalated, and the name from GetFile reads back the
            // saved attachment content.
            Assert.Equal("Refund Open True %PDF", t.subject + " " + t.status + " " + t.IsEscalated + " " + InChats(c.GetFile(T(tid))));
            Assert.Equal(email + ",Asha Rao,Refund", string.Join(",", c.GetCPEmailAndName(cp, tid).Tables[0].Rows[0].ItemArray));
            Assert.Equal(cp, c.GetEmplID(tid));
        }

        [Fact]
        public void TheConversationGrowsAndTicketsClose()
        {
            string cp = Unique("E");
            int top = Add(Unique("Refund"), 1, 0), sub = Add("Delay", 1, top);
            // Gives both queries a SPOC built from their IDs, such as "spoc12", which
            // EscalateQuery returns later.
            Sql("UPDATE QueryMaster SET SPOC = CONCAT('spoc', QueryID) WHERE QueryID IN (@a, @b)", "@a", top, "@b", sub);
            string a = NewTicket(cp, sub), b = NewTicket(cp, sub);
            // A partner comment and then a staff comment each become the ticket's lastComment.
            c.SaveCPComment(new Ticket { ticketID = a, lastComment = "Thanks" }, cp);
            Assert.Equal("Thanks", Get(cp, a).lastComment);
            c.SaveComment(int.Parse(a), "On it", "staff1");
            Assert.Equal("On it", Get(cp, a).lastComment);
            // After escalation from the partner side, IsEscalated reads false.
            c.EscalateQueryFromCP(int.Parse(a));
            Assert.False(Get(cp, a).IsEscalated);
            c.CloseQuery(int.Parse(a), "Resolved", "staff1", null);
            JArray chat = JArray.Parse(InChats(c.GetChat(T(a))));
            // Entry 0 is the staff comment, entry 1 is not a close notification and entry 2, from
            // CloseQuery, is one.
            Assert.Equal("On it False True", chat[0]["body"] + " " + chat[1]["isCloseNotification"] + " " + chat[2]["isCloseNotification"]);
            c.CloseQuery(int.Parse(b), "Resolved?", "staff1", null);
            c.SaveCPComment(new Ticket { ticketID = b, lastComment = "No, still not resolved" }, cp);
            // Moves both close requests eight days back so CloseLateTickets treats them as
            // overdue.
            Sql("UPDATE Ticket SET CloseRequestDate = NOW() - INTERVAL 8 DAY WHERE TicketID IN (@t, @b)", "@t", a, "@b", b);
            c.CloseLateTickets();
            // a closes, but b stays Close Requested because the partner answered after the close
            // request.
            Assert.Equal("Closed Close Requested", Get(cp, a).status + " " + Get(cp, b).status);
            // EscalateQuery returns the sub query's SPOC and sets the status to Escalated.
            Assert.Equal("spoc" + sub + " Escalated", c.EscalateQuery(int.Parse(b), "Urgent", "staff1") + " " + Get(cp, b).status);
            c.CloseTicket(b);
            Assert.Equal("Closed", Get(cp, b).status);
        }

        [Fact]
        public void ChatFilesStayInTheChatFolder()
        {
            // This ticket is created without any chat file being saved for it.
            string tid = S(c.GenerateTicket(new Ticket(), Unique("E")));
            // SaveComment reads the chat file and throws FileNotFoundException when there is none.
            Assert.Throws<FileNotFoundException>(() => c.SaveComment(int.Parse(tid), "Hello", "staff1"));
            // A file name that points outside the folder is refused with
            // UnauthorizedAccessException.
            Assert.Throws<UnauthorizedAccessException>(() => c.SaveFile(new Ticket { filename = "../x", file = "eA==" }));
        }
    }
}
