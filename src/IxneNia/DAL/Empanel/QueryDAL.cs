/*
 * Turns query and ticket operations into stored-procedure calls, each named after its method,
 * except GetProjects, which calls Query_GetProjects. Every public method goes through Run, which
 * puts the flag first as p_flag and appends the method's own name/value pairs. Log and Comment
 * supply shared parameter lists for the save and comment families. Each parameter is sent as an
 * int or a string, as its signature declares.
 */
using IxneNia.Model.Empanel;
using System.Data;

namespace IxneNia.DAL.Empanel
{
    /// <summary>
    /// One procedure per method, so a flag that two methods share keeps its meaning in each.
    /// </summary>
    public class QueryDAL
    {
        public DataSet GetMasterQuery(string flag) { return Run("GetMasterQuery", flag); }

        public DataSet GetAllQuery(string flag) { return Run("GetAllQuery", flag); }

        /// <summary>
        /// Sends only the flag, and the procedure alone determines which tickets are closed.
        /// </summary>
        public DataSet CloseLateTickets(string flag) { return Run("CloseLateTickets", flag); }

        /// <summary>
        /// The parentID lookups (sub, inner, nested, inner-nested) take int IDs, while GetQueryID
        /// takes its parentID as a string.
        /// </summary>
        public DataSet GetProjectCheck(int parentID, string flag) { return Run("GetProjectCheck", flag, "p_parentID", parentID); }

        public DataSet GetSubQuery(int parentID, string flag) { return Run("GetSubQuery", flag, "p_parentID", parentID); }

        public DataSet GetInnerQuery(int parentID, string flag) { return Run("GetInnerQuery", flag, "p_parentID", parentID); }

        public DataSet GetNestedInnerQuery(int parentID, string flag) { return Run("GetNestedInnerQuery", flag, "p_parentID", parentID); }

        public DataSet GetInnerNestedInnerQuery(int parentID, string flag) { return Run("GetInnerNestedInnerQuery", flag, "p_parentID", parentID); }

        /// <summary>
        /// Inserts a query with its type and parent ID, and sends the inserting user as insertedBy.
        /// </summary>
        public DataSet AddMainQuery(string mainQuery, int queryTypeID, int parentID, string insertedBy, string flag)
        {
            return Run("AddMainQuery", flag, "p_mainQuery", mainQuery, "p_queryTypeID", queryTypeID, "p_parentID", parentID, "p_insertedBy", insertedBy);
        }

        /// <summary>
        /// Only emplID, queryID and queryTypeID are read from the Query.
        /// </summary>
        public DataSet GetQuery(Query query, string flag)
        {
            return Run("GetQuery", flag, "p_emplID", query.emplID, "p_queryID", query.queryID, "p_queryTypeID", query.queryTypeID);
        }

        /// <summary>
        /// SaveQuery and SaveTicket send the same QueryLog fields through Log and differ only in
        /// the procedure they call.
        /// </summary>
        public DataSet SaveQuery(QueryLog log, string flag) { return Log("SaveQuery", log, flag); }

        public DataSet SaveTicket(QueryLog log, string flag) { return Log("SaveTicket", log, flag); }

        /// <summary>
        /// The employee ID comes as an argument, and the ticket supplies the query ID, subject,
        /// description and file name.
        /// </summary>
        public DataSet GenerateTicket(Ticket ticket, string emplID, string flag)
        {
            return Run("GenerateTicket", flag, "p_emplID", emplID, "p_queryID", ticket.queryID, "p_subject", ticket.subject,
                "p_description", ticket.description, "p_filename", ticket.filename);
        }

        public DataSet GetZoneForEmpl(string emplID, string quarter, string flag) { return Run("GetZoneForEmpl", flag, "p_emplID", emplID, "p_quarter", quarter); }

        public DataSet GetCPProjects(string emplID, string zone, string quarter, string flag)
        {
            return Run("GetCPProjects", flag, "p_emplID", emplID, "p_zone", zone, "p_quarter", quarter);
        }

        /// <summary>
        /// Same as GetCPProjects but without the quarter parameter.
        /// </summary>
        public DataSet GetCPProjectswithoutQuarter(string emplID, string zone, string flag)
        {
            return Run("GetCPProjectswithoutQuarter", flag, "p_emplID", emplID, "p_zone", zone);
        }

        public DataSet GetCPYear(string emplID, string flag) { return Run("GetCPYear", flag, "p_emplID", emplID); }

        public DataSet GetCPQuarter(string emplID, string zone, string flag) { return Run("GetCPQuarter", flag, "p_emplID", emplID, "p_zone", zone); }

        public DataSet GetCPBooking(string emplID, string zone, string project, string flag)
        {
            return Run("GetCPBooking", flag, "p_emplID", emplID, "p_zone", zone, "p_project", project);
        }

        public DataSet GetQueryID(string parentID, string flag) { return Run("GetQueryID", flag, "p_parentID", parentID); }

        /// <summary>
        /// The procedure name Query_GetProjects keeps this call apart from the
        /// Notification_GetProjects procedure that NotificationDAL calls.
        /// </summary>
        public DataSet GetProjects(string zone, string flag) { return Run("Query_GetProjects", flag, "p_zone", zone); }

        public DataSet GetQueries(string userID, string flag) { return Run("GetQueries", flag, "p_userID", userID); }

        /// <summary>
        /// Save, close and escalate all send the ticket ID, comment and user ID through Comment.
        /// </summary>
        public DataSet SaveComment(int ticketID, string comment, string userID, string flag) { return Comment("SaveComment", ticketID, comment, userID, flag); }

        public DataSet CloseQuery(int ticketID, string comment, string userID, string flag) { return Comment("CloseQuery", ticketID, comment, userID, flag); }

        public DataSet EscalateQuery(int ticketID, string comment, string userID, string flag) { return Comment("EscalateQuery", ticketID, comment, userID, flag); }

        public DataSet GetTicketData(string emplID, string flag) { return Run("GetTicketData", flag, "p_emplID", emplID); }

        public DataSet CheckEscalation(string ticketID, string flag) { return Run("CheckEscalation", flag, "p_ticketID", ticketID); }

        /// <summary>
        /// The comment sent is the ticket's lastComment.
        /// </summary>
        public DataSet SaveCPComment(Ticket ticket, string emplID, string flag)
        {
            return Run("SaveCPComment", flag, "p_ticketID", ticket.ticketID, "p_emplID", emplID, "p_comment", ticket.lastComment);
        }

        public DataSet SaveChatFilename(string ticketID, string emplID, string chatFilename, string flag)
        {
            return Run("SaveChatFilename", flag, "p_ticketID", ticketID, "p_emplID", emplID, "p_chatFilename", chatFilename);
        }

        /// <summary>
        /// Only ticketID is read from the ticket, and type is passed through as given.
        /// </summary>
        public DataSet GetChatData(Ticket ticket, string type, string flag) { return Run("GetChatData", flag, "p_ticketID", ticket.ticketID, "p_type", type); }

        public DataSet GetFileData(Ticket ticket, string type, string flag) { return Run("GetFileData", flag, "p_ticketID", ticket.ticketID, "p_type", type); }

        public DataSet CloseTicket(string ticketID, string flag) { return Run("CloseTicket", flag, "p_ticketID", ticketID); }

        public DataSet GetCPEmailAndName(string emplID, string ticketID, string flag)
        {
            return Run("GetCPEmailAndName", flag, "p_emplID", emplID, "p_ticketID", ticketID);
        }

        public DataSet EscalateQueryFromCP(string ticketID, string flag) { return Run("EscalateQueryFromCP", flag, "p_ticketID", ticketID); }

        public DataSet GetMainQuery(string queryID, string flag) { return Run("GetMainQuery", flag, "p_queryID", queryID); }

        public DataSet GetEmplID(string ticketID, string flag) { return Run("GetEmplID", flag, "p_ticketID", ticketID); }

        /// <summary>
        /// Shared by SaveQuery and SaveTicket, so a field added here reaches both.
        /// </summary>
        private DataSet Log(string procedure, QueryLog log, string flag)
        {
            return Run(procedure, flag, "p_emplID", log.emplID, "p_ticketID", log.ticketID, "p_queryID", log.queryID, "p_zone", log.zone,
                "p_project", log.project, "p_booking", log.booking, "p_description", log.description);
        }

        /// <summary>
        /// Shared by the three comment actions; the ticket ID stays an int when passed on.
        /// </summary>
        private DataSet Comment(string procedure, int ticketID, string comment, string userID, string flag)
        {
            return Run(procedure, flag, "p_ticketID", ticketID, "p_comment", comment, "p_userID", userID);
        }

        /// <summary>
        /// Puts the flag pair ahead of the caller's pairs. For example, Run("GetCPYear", "F",
        /// "p_emplID", "42") builds the four-item array ["p_flag", "F", "p_emplID", "42"]. With no
        /// pairs, as in GetMasterQuery, the array holds only the flag pair. Callers must pass names
        /// and values in alternating order, just as the flag pair is laid out.
        /// </summary>
        private DataSet Run(string procedure, string flag, params object[] nameValues)
        {
            object[] all = new object[nameValues.Length + 2];
            all[0] = "p_flag";
            all[1] = flag;
            nameValues.CopyTo(all, 2);
            return DBHelper.ExecuteProcedure(procedure, all);
        }
    }
}
