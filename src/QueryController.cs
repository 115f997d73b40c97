/*
 * Runs the query-ticket workflow: lookups in the query-type tree, ticket creation and listing, and
 * a chat file per ticket stored on disk as a JSON array. Chat writers find the file name through
 * GetChat, read the whole array, append one message object and rewrite the file. Database changes
 * go through QueryDAL with one-letter or short flags. Paths and URLs come from
 * HttpContext.Current, so these methods must run inside a web request.
 */
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;

namespace IxneNia.Controller.Empanel
{
    public class QueryController
    {
        private readonly QueryDAL queryDAL = new QueryDAL();

        public DataSet GetMasterQuery()
        {
            return queryDAL.GetMasterQuery("C");
        }

        public DataSet GetProjectCheck(int parentID)
        {
            return queryDAL.GetProjectCheck(parentID, "H");
        }

        public DataSet AddMainQuery(string mainQuery, int queryTypeID, int parentID, string insertedBy)
        {
            return queryDAL.AddMainQuery(mainQuery, queryTypeID, parentID, insertedBy, "B");
        }

        /// <summary>
        /// Each level of the query tree has its own flag (D, E, J, K) for its child list, and every
        /// level is keyed by the parent's ID.
        /// </summary>
        public DataSet GetSubQuery(int parentID)
        {
            return queryDAL.GetSubQuery(parentID, "D");
        }

        public DataSet GetInnerQuery(int parentID)
        {
            return queryDAL.GetInnerQuery(parentID, "E");
        }
        public DataSet GetNestedInnerQuery(int parentID)
        {
            return queryDAL.GetNestedInnerQuery(parentID, "J");
        }
        public DataSet GetInnerNestedInnerQuery(int parentID)
        {
            return queryDAL.GetInnerNestedInnerQuery(parentID, "K");
        }

        public DataSet GetAllQuery()
        {
            return queryDAL.GetAllQuery("F");
        }

        /// <summary>
        /// Flag C is used only when emplID is set and both queryID and queryTypeID are zero; for
        /// example, emplID set with queryTypeID 2 goes to flag L instead.
        /// </summary>
        public DataSet GetQuery(Query query)
        {
            if (!string.IsNullOrEmpty(query.emplID)
                && (query.queryID == 0 && query.queryTypeID == 0))
            {
                query.queryID = 0;
                return queryDAL.GetQuery(query, "C");
            }
            else
            {
                return queryDAL.GetQuery(query, "L");
            }

        }

        public DataSet SaveQuery(QueryLog queryData)
        {
            return queryDAL.SaveQuery(queryData, "M");
        }

        public DataSet GetZoneForEmpl(string emplID, string quarter)
        {
            return queryDAL.GetZoneForEmpl(emplID, quarter, "R1");
        }

        public DataSet GetCPProjects(string emplID, string zone, string quarter)
        {
            return queryDAL.GetCPProjects(emplID, zone, quarter, "S1");
        }

        /// <summary>
        /// This shares flag S1 with GetCPProjects; only the DAL method differs, by leaving out the
        /// quarter.
        /// </summary>
        public DataSet GetCPProjectswithoutQuarter(string emplID, string zone)
        {
            return queryDAL.GetCPProjectswithoutQuarter(emplID, zone, "S1");
        }

        public DataSet GetCPYear(string emplID)
        {
            return queryDAL.GetCPYear(emplID, "AB");
        }

        public DataSet GetCPQuarter(string emplID, string zone)
        {
            return queryDAL.GetCPQuarter(emplID, zone, "AC");
        }

        public DataSet GetCPBooking(string emplID, string zone, string project)
        {
            return queryDAL.GetCPBooking(emplID, zone, project, "AD");
        }


        public DataSet GetQueryID(string parentID)
        {
            return queryDAL.GetQueryID(parentID, "AE");
        }
        public DataSet GetProjects(string zone)
        {
            return queryDAL.GetProjects(zone, "S2");
        }

        /// <summary>
        /// This shares flag M with SaveQuery and GenerateTicket, and each goes through its own DAL
        /// method.
        /// </summary>
        public DataSet SaveTicket(QueryLog queryData)
        {
            return queryDAL.SaveTicket(queryData, "M");
        }

        public DataSet GetQueries(string userID)
        {
            return queryDAL.GetQueries(userID, "N");
        }

        /// <summary>
        /// The chat file is appended before the database call, so if SaveComment then fails, the
        /// comment is already in the chat. A ticket with no chat file name throws before anything
        /// is written.
        /// </summary>
        public DataSet SaveComment(int ticketID, string comment, string userID)
        {
            string filename = GetChat(new Ticket() { ticketID = Convert.ToString(ticketID) });

            if (string.IsNullOrEmpty(filename))
            {
                throw new FileNotFoundException("Chat file not found for the given ticket ID.");
            }

            // The filename is appended directly after the ChatPhysicalPath setting, so that
            // setting must end with a separator.
            string ChatPath = HttpContext.Current.Server.MapPath("~") + "/" + ConfigurationManager.AppSettings["ChatPhysicalPath"] + filename;
            string fileContents = File.ReadAllText(ChatPath);
            // The file must hold a JSON array; an empty file or a JSON object throws here and
            // nothing is written.
            JArray jsonArray = JArray.Parse(fileContents);
            // The timestamp uses the server's local time in 12-hour form with AM/PM, the same
            // format used for ticket listings and other chat entries.
            var newComment = new { name = "Caldebex Properties", body = comment, timestamp = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt") };

            jsonArray.Add(JObject.FromObject(newComment));
            // The whole array is rewritten each time, not appended as a single line.
            File.WriteAllText(ChatPath, jsonArray.ToString());

            return queryDAL.SaveComment(ticketID, comment, userID, "O");
        }
        public void SendCloseRequest(int ticketID, string comment, string userID)
        {
            string filename = GetChat(new Ticket() { ticketID = Convert.ToString(ticketID) });
            if (string.IsNullOrEmpty(filename))
            {
                throw new FileNotFoundException("Chat file not found for the given ticket ID.");
            }
            string ChatPath = HttpContext.Current.Server.MapPath("~") + "/" + ConfigurationManager.AppSettings["ChatPhysicalPath"] + filename;
            string fileContents = File.ReadAllText(ChatPath);
            JArray jsonArray = JArray.Parse(fileContents);
            // Both options carry the same value and differ only by action; isCloseNotification
            // true and isMsg mark this entry as the resolution prompt for ticketID.
            var newComment = new { name = "Caldebex Properties", body = "Is your Query Resolved?", options = new List<object>() { new { value = "99", action = "Yes" }, new { value = "99", action = "No" } }, timestamp = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt"), isCloseNotification = true, ticketID = ticketID, isMsg = true };

            jsonArray.Add(JObject.FromObject(newComment));

            File.WriteAllText(ChatPath, jsonArray.ToString());
        }

        public DataSet CloseQuery(int ticketID, string comment, string userID, string filename)
        {
            // The prompt is written first, so a ticket with no chat file throws and the close
            // query never runs.
            SendCloseRequest(ticketID, comment, userID);
            return queryDAL.CloseQuery(ticketID, comment, userID, "P");

        }

        public void SaveCommentToFile(string filename)
        {
            string ChatPath = HttpContext.Current.Server.MapPath("~") + "/" + ConfigurationManager.AppSettings["ChatPhysicalPath"] + filename;
            string fileContents = File.ReadAllText(ChatPath);
        }

        public string EscalateQuery(int ticketID, string comment, string userID)
        {
            string spoc = string.Empty;
            DataSet dsEsc = queryDAL.EscalateQuery(ticketID, comment, userID, "U");
            // When several rows come back, the last row's SPOC is the one kept; no table or no
            // rows returns an empty string.
            if (dsEsc != null && dsEsc.Tables.Count > 0)
            {
                foreach (DataRow dr in dsEsc.Tables[0].Rows)
                {
                    spoc = dr["SPOC"].ToString();
                }
            }

            return spoc;
        }

        /// <summary>
        /// Each ticket costs one extra CheckEscalation call, and that call must return at least one
        /// row or Rows[0] throws and the whole listing fails.
        /// </summary>
        public List<Ticket> GetTicketData(string emplID)
        {
            DataSet dsTicket = queryDAL.GetTicketData(emplID, "Q");
            List<Ticket> tickets = new List<Ticket>();
            if (dsTicket != null && dsTicket.Tables.Count > 0)
            {
                foreach (DataRow dr in dsTicket.Tables[0].Rows)
                {
                    string ticketID = dr["TicketID"].ToString();
                    string filename = dr["Filename"].ToString();
                    string chatFilename = dr["ChatFilename"].ToString();
                    string fileUrl = GetFileUrl(filename);
                    string chatUrl = GetFileUrl(chatFilename);
                    DataSet dse = queryDAL.CheckEscalation(ticketID, "AI");
                    DataRow drs = dse.Tables[0].Rows[0];
                    // A DBNull value is read as false, so only an explicit true makes the ticket
                    // escalatable.
                    bool IsEscalatable = drs["IsEscalatable"] != DBNull.Value && Convert.ToBoolean(drs["IsEscalatable"]);
                    Ticket ticket = new Ticket
                    {
                        ticketID = dr["TicketID"].ToString(),
                        subject = dr["Subject"].ToString(),
                        description = dr["Description"].ToString(),
                        timestamp = Convert.ToDateTime(dr["CreatedDate"]).ToString("dd/MM/yyyy hh:mm:ss tt"),
                        status = dr["Status"].ToString(),
                        lastComment = dr["Comment"].ToString(),
                        filename = fileUrl,
                        chatFilename = chatUrl,
                        IsEscalated = IsEscalatable
                    };
                    tickets.Add(ticket);
                }
            }
            return tickets;
        }
        private string GetFileUrl(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                string baseUrl = HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority);
                string relativePath = Path.Combine("data", "query", fileName);
                string fullUrl = new Uri(new Uri(baseUrl), relativePath).ToString();
                return fullUrl;
            }
            return "";
        }


        /// <summary>
        /// query.file must be Base64, or a FormatException is thrown before anything is written.
        /// The folder is created when missing, and an existing file with the same name is
        /// overwritten.
        /// </summary>
        public void SaveFile(Ticket query)
        {
            string basePath = HttpContext.Current.Server.MapPath("~") + "/";
            string directoryPath = Path.Combine(basePath, ConfigurationManager.AppSettings["ChatPhysicalPath"]);
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            string filePath = GetPathInFolder(directoryPath, query.filename);
            byte[] fileContent = Convert.FromBase64String(query.file);
            File.WriteAllBytes(filePath, fileContent);
        }

        public DataSet GenerateTicket(Ticket queryJson, string emplID)
        {
            DataSet dsSaveTicket = queryDAL.GenerateTicket(queryJson, emplID, "M");

            return dsSaveTicket;
        }
        public DataSet SaveCPComment(Ticket queryJson, string emplID)
        {
            DataSet dsSaveComment = queryDAL.SaveCPComment(queryJson, emplID, "T");
            return dsSaveComment;
        }
        public DataSet SaveChatFilename(string ticketID, string emplID, string chatFilename)
        {
            DataSet dssaveChatFileName = queryDAL.SaveChatFilename(ticketID, emplID, chatFilename, "S");
            return dssaveChatFileName;
        }

        /// <summary>
        /// Flag R with the "chat" kind returns the first row's ChatFilename, or "" when there is no
        /// row; the chat writers treat "" as a missing file and throw.
        /// </summary>
        public string GetChat(Ticket queryData)
        {
            DataSet dsChat = queryDAL.GetChatData(queryData, "chat", "R");
            if (dsChat.Tables[0].Rows.Count > 0)
            {
                DataRow dr = dsChat.Tables[0].Rows[0];
                string fileContent = dr["ChatFilename"].ToString();
                return fileContent;
            }
            return string.Empty;

        }
        /// <summary>
        /// This uses the same flag R as GetChat with the "file" kind and reads FileName instead.
        /// </summary>
        public string GetFile(Ticket queryData)
        {
            DataSet dsChat = queryDAL.GetFileData(queryData, "file", "R");
            if (dsChat.Tables[0].Rows.Count > 0)
            {
                DataRow dr = dsChat.Tables[0].Rows[0];
                string fileContent = dr["FileName"].ToString();
                return fileContent;
            }
            return string.Empty;
        }
        /// <summary>
        /// A missing file returns a small JSON error string instead of throwing, so callers always
        /// get text.
        /// </summary>
        private string ReadFile(string filename)
        {
            string basePath = HttpContext.Current.Server.MapPath("~") + "/";
            string directoryPath = Path.Combine(basePath, ConfigurationManager.AppSettings["ChatPhysicalPath"]);
            string filePath = GetPathInFolder(directoryPath, filename);

            if (File.Exists(filePath))
            {
                return File.ReadAllText(filePath);
            }
            return "{\"error\":\"File not found.\"}";
        }

        /// <summary>
        /// Both paths are fully resolved and the result must start with the folder path plus a
        /// trailing separator. For example, root C:\site\chat\ with "..\web.config" resolves to
        /// C:\site\web.config and throws. The trailing separator also stops a sibling folder such
        /// as chat2 from passing the check. The comparison ignores case.
        /// </summary>
        private static string GetPathInFolder(string directoryPath, string fileName)
        {
            string root = Path.GetFullPath(directoryPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(root, fileName));
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("The file name must refer to a file inside the chat folder.");
            }
            return fullPath;
        }

        public DataSet CloseTicket(string ticketID)
        {
            // This uses flag Q, the same flag as GetTicketData, but through the CloseTicket DAL
            // method.
            DataSet dsCloseTicket = queryDAL.CloseTicket(ticketID, "Q");

            return dsCloseTicket;

        }

        public DataSet CloseLateTickets()
        {
            // Flag Y takes no arguments, so which tickets count as late is decided below this
            // layer.
            DataSet dsCloseLateTicket = queryDAL.CloseLateTickets("Y");

            return dsCloseLateTicket;

        }

        public DataSet GetCPEmailAndName(string emplID, string ticketID)
        {
            DataSet dsEmpl = queryDAL.GetCPEmailAndName(emplID, ticketID, "Z");
            return dsEmpl;
        }
        /// <summary>
        /// The DAL escalation runs before the chat message, so a missing chat file throws only
        /// after that call has already run.
        /// </summary>
        public void EscalateQueryFromCP(int ticketID)
        {
            DataSet dsEsc = queryDAL.EscalateQueryFromCP(Convert.ToString(ticketID), "AF");
            SendEscalateRequest(ticketID);
        }
        public void SendEscalateRequest(int ticketID)
        {
            string filename = GetChat(new Ticket() { ticketID = Convert.ToString(ticketID) });

            if (string.IsNullOrEmpty(filename))
            {
                throw new FileNotFoundException("Chat file not found for the given ticket ID.");
            }


            string ChatPath = HttpContext.Current.Server.MapPath("~") + "/" + ConfigurationManager.AppSettings["ChatPhysicalPath"] + filename;
            string fileContents = File.ReadAllText(ChatPath);
            JArray jsonArray = JArray.Parse(fileContents);
            // The empty options list and isCloseNotification false set this entry apart from the
            // close prompt, which offers answer options.
            var newComment = new { name = "Caldebex Properties", body = "An escalation for this Ticket has been raised to the admin. Sorry for the inconvenience.", options = new List<object>() { }, timestamp = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt"), isCloseNotification = false, ticketID = ticketID, isMsg = true };

            jsonArray.Add(JObject.FromObject(newComment));

            File.WriteAllText(ChatPath, jsonArray.ToString());
        }

        /// <summary>
        /// Returns the first row's QueryName, or "" when there are no rows; a result with no table
        /// throws at Tables[0].
        /// </summary>
        public string GetMainQuery(Query query)
        {
            DataSet ds = queryDAL.GetMainQuery(Convert.ToString(query.queryID), "AH");
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                string queryName = dr["QueryName"].ToString();
                return queryName;
            }
            return string.Empty;
        }
        /// <summary>
        /// Unlike GetMainQuery and GetChat, this returns null rather than "" when nothing is found,
        /// so callers must check for null.
        /// </summary>
        public string GetEmplID(string ticketID)
        {
            DataSet ds = queryDAL.GetEmplID(ticketID, "AJ");
            if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                string emplID = dr["EmplID"].ToString();
                return emplID;
            }
            return null;
        }
    }
}
