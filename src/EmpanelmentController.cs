/*
 * Handles partner empanelment: profile lookups, registration with RERA, GST and competency
 * documents, login and contact data, device logs, login PINs, app version checks and a list of
 * downloadable forms. Nearly every public method builds a model, calls one shared data-access
 * object with a short operation code, and either returns the DataSet or copies the first row into
 * a model. Registration and document updates first check the submitted lists for repeated states
 * and numbers, and write nothing if a check fails. After that come the database writes, the
 * per-document insert or delete calls and the notification emails. Uploaded certificates arrive as
 * base64, are written under the configured attachment folder, and are then stored by file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using System.Data;
using IxneNia.Model;
using IxneNia.CommonUtility;
using IxneNia.Model.Master;
using System.Configuration;
using System.IO;
using System.Web;
using Newtonsoft.Json.Linq;
using System.Net;
using IxneNia.Controller.Master;
using IxneNia.DAL.Master;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading.Tasks;
using static IxneNia.Controller.Empanel.EmpanelmentController;

namespace IxneNia.Controller.Empanel
{
    /// <summary>
    /// Holds no state except the data-access instance, so each controller instance sends all of its
    /// calls through that one object.
    /// </summary>
    public class EmpanelmentController
    {
        /// <summary>
        /// Shared by every method below; each call passes its own operation code, so the same DAL
        /// method serves reads, inserts, updates and deletes.
        /// </summary>
        EmpanelmentDAL obj = new EmpanelmentDAL();
        /// <summary>
        /// Returns the communication, registered and billing addresses for one empanelment ID, read
        /// from the first row of the code "C" query.
        /// </summary>
        public mEmpanelment GetCPProperties(string emplId)
        {
            mEmpanelment model = new mEmpanelment();
            model.EmplID = emplId;
            DataSet ds = obj.EmpanelmentData(model, "C");
            // With no matching row the model comes back with only EmplID set and every address
            // field left empty, so callers cannot tell "not found" apart from "no address".
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                model.Communication_Street = dr["Communication_Street"].ToString();
                model.Communication_City = dr["Communication_City"].ToString();
                model.Communication_State = dr["Communication_State"].ToString();
                model.Communication_Zip = dr["Communication_Zip"].ToString();
                model.Communication_Country = dr["Communication_Country"].ToString();
                model.Registered_City = dr["Registered_City"].ToString();
                model.Registered_Country = dr["Registered_Country"].ToString();
                model.Registered_State = dr["Registered_State"].ToString();
                model.Registered_Street = dr["Registered_Street"].ToString();
                model.Registered_Zip = dr["Registered_Zip"].ToString();
                model.Billing_City = dr["Billing_City"].ToString();
                model.Billing_Country = dr["Billing_Country"].ToString();
                model.Billing_State = dr["Billing_State"].ToString();
                model.Billing_Street = dr["Billing_Street"].ToString();
                model.Billing_Zip = dr["Billing_Zip"].ToString();
            }
            return model;
        }
        /// <summary>
        /// Looks up empanelments by PAN through operation "D"; only Pan_No is set on the model, so
        /// every other filter field stays at its default.
        /// </summary>
        public DataSet GetEmpanelmentByPanNo(string panno)
        {
            mEmpanelment model = new mEmpanelment();
            model.Pan_No = panno;
            DataSet ds = obj.EmpanelmentData(model, "D");
            return ds;
        }
        /// <summary>
        /// Passes both the email and the empanelment ID to operation "D"'s sibling "E"; the DataSet
        /// is returned as-is for the caller to inspect.
        /// </summary>
        public DataSet GetEmpanelmentByEmail(string Email, string EmplID)
        {
            mEmpanelment model = new mEmpanelment();
            model.Email = Email;
            model.EmplID = EmplID;
            DataSet ds = obj.EmpanelmentData(model, "E");
            return ds;
        }
        /// <summary>
        /// Sends an empty model with operation "F", so the query gets no filter values from this
        /// side.
        /// </summary>
        public DataSet GetAllApproved()
        {
            mEmpanelment model = new mEmpanelment();
            DataSet ds = obj.EmpanelmentData(model, "F");
            return ds;
        }
        /// <summary>
        /// Checks the whole RERA list before touching disk or database, so one bad entry rejects
        /// the batch and nothing is saved or updated.
        /// </summary>
        public mCommonOutput UpdateRERA(mReraDocs reraDocs)
        {
            mCommonOutput output = new mCommonOutput();

            var rapath = HttpContext.Current.Server.MapPath("~") + "/";
            var raPhysicalPath = rapath + System.Configuration.ConfigurationManager.AppSettings["AttachmentPhysicalPath"];

            // An empty list skips validation and the save loop runs zero times, so the method
            // still reports success.
            if (reraDocs.ReraDocs.Count > 0)
            {
                // Arrays to hold state and RERA numbers to check for duplicates
                string[] tempState = new string[reraDocs.ReraDocs.Count];
                // The arrays are sized to the list, and n counts the filled slots, so Take(n)
                // compares each entry only with the entries before it.
                string[] tempReraNo = new string[reraDocs.ReraDocs.Count];
                int n = 0;

                foreach (var rera in reraDocs.ReraDocs)
                {
                    // Check if multiple RERA entries exist for the same state
                    if (tempState.Take(n).Contains(rera.state))
                    {
                        output.status = "fail";
                        output.msg = rera.state + " state can only have one RERA";
                        return output;
                    }

                    // Check for duplicate RERA numbers
                    if (tempReraNo.Take(n).Contains(rera.rerano))
                    {
                        output.status = "fail";
                        output.msg = "Duplicate RERA found";
                        return output;
                    }
                    tempState[n] = rera.state;
                    // The post-increment stores the number in slot n and then advances n, keeping
                    // both arrays filled in step.
                    tempReraNo[n++] = rera.rerano;
                }
            }
            // Saving the file first matters: SaveReraFile swaps reracerti from base64 content to
            // the file name, and that name is what UpdateRera then persists.
            foreach (var rera in reraDocs.ReraDocs)
            {
                SaveReraFile(rera);
                UpdateRera(rera);
            }

            output.status = "success";
            output.msg = "RERA documents updated successfully";
            return output;
        }

        /// <summary>
        /// Operation "D" on the RERA document table is the update path used by UpdateRERA; the same
        /// method with "A" and "B" is used for insert and delete.
        /// </summary>
        public void UpdateRera(mReraDocs rera)
        {
            obj.EmplReraDocsData(rera, "D");
        }

        /// <summary>
        /// Entries with no certificate content are skipped, so reracerti keeps whatever value it
        /// had and is passed on to the update unchanged.
        /// </summary>
        private void SaveReraFile(mReraDocs rera)
        {
            if (!string.IsNullOrEmpty(rera.reracerti))
            {
                // Convert.FromBase64String throws FormatException on invalid input; that happens
                // before any directory or file is touched.
                byte[] byteData = Convert.FromBase64String(rera.reracerti);
                var rapath = HttpContext.Current.Server.MapPath("~") + "/";
                var raPhysicalPath = rapath + ConfigurationManager.AppSettings["AttachmentPhysicalPath"];

                // Check if directory exists, if not create it
                if (!Directory.Exists(raPhysicalPath))
                {
                    // Creates the attachment folder on first use, so a new deployment needs no
                    // manual setup for it.
                    Directory.CreateDirectory(raPhysicalPath);
                }

                // The file name comes from the request, so it goes through ResolveAttachmentPath,
                // which throws if the result would fall outside the attachment folder.
                string filePath = ResolveAttachmentPath(raPhysicalPath, rera.fileName);
                // WriteAllBytes overwrites any existing file of the same name without warning.
                File.WriteAllBytes(filePath, byteData);
                rera.reracerti = rera.fileName;
            }
        }
        /// <summary>
        /// Same two-stage flow as UpdateRERA, applied to competency certificates: the state and
        /// enrollment-number checks must pass for the whole list before any file or row is written.
        /// </summary>
        public mCommonOutput UpdateComp(mCompetencyDocs comp)
        {
            mCommonOutput output = new mCommonOutput();

            var rapath = HttpContext.Current.Server.MapPath("~") + "/";
            var raPhysicalPath = rapath + System.Configuration.ConfigurationManager.AppSettings["AttachmentPhysicalPath"];

            if (comp.CompDocs.Count > 0)
            {
                string[] tempState = new string[comp.CompDocs.Count];
                string[] tempCompNo = new string[comp.CompDocs.Count];
                int n = 0;

                foreach (var com in comp.CompDocs)
                {
                    // Only entries already seen are compared (Take(n)), so the first entry always
                    // passes and a later one with a repeated state stops the batch.
                    if (tempState.Take(n).Contains(com.state))
                    {
                        output.status = "fail";
                        output.msg = com.state + " can only have one Competency Certificate";
                        return output;
                    }
                    if (tempCompNo.Take(n).Contains(com.enrollmentNo))
                    {
                        output.status = "fail";
                        output.msg = "Duplicate Competency found";
                        return output;
                    }
                    tempState[n] = com.state;
                    tempCompNo[n++] = com.enrollmentNo;
                }
            }
            // SaveFile runs before UpdateCompetency because it replaces compCerti with the stored
            // file name, and the update with operation "D" saves that value.
            foreach (var com in comp.CompDocs)
            {
                SaveFile(com);
                UpdateCompetency(com);
            }
            output.status = "success";
            output.msg = "Competency documents updated successfully";
            return output;
        }

        /// <summary>
        /// Writes a competency certificate the same way SaveReraFile does: decode the base64,
        /// ensure the folder exists, resolve the path inside it, write the bytes, then keep only
        /// the file name in compCerti.
        /// </summary>
        private void SaveFile(mCompetencyDocs comp)
        {
            if (!string.IsNullOrEmpty(comp.compCerti))
            {
                byte[] byteData = Convert.FromBase64String(comp.compCerti);
                var rapath = HttpContext.Current.Server.MapPath("~") + "/";
                var raPhysicalPath = rapath + ConfigurationManager.AppSettings["AttachmentPhysicalPath"];

                // Check if directory exists, if not create it
                if (!Directory.Exists(raPhysicalPath))
                {
                    Directory.CreateDirectory(raPhysicalPath);
                }

                string filePath = ResolveAttachmentPath(raPhysicalPath, comp.fileName);
                File.WriteAllBytes(filePath, byteData);
                comp.compCerti = comp.fileName;
            }
        }

        /// <summary>
        /// Both paths are made absolute, and the combined one must begin with the base folder plus
        /// a separator, compared without regard to case. Example: base C:\att and name "a.pdf" give
        /// C:\att\a.pdf, which passes; "..\x.pdf" resolves to C:\x.pdf and throws.
        /// </summary>
        private static string ResolveAttachmentPath(string baseFolder, string fileName)
        {
            string basePath = Path.GetFullPath(baseFolder);
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // The trailing separator is added so that a sibling folder such as C:\attic does not
            // count as being inside C:\att.
            string prefix = basePath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid file name.", nameof(fileName));
            }
            return fullPath;
        }

        /// <summary>
        /// Registers a new partner or updates an existing one. It validates RERA, GST and
        /// competency lists, saves the main record, applies per-document inserts and deletes, and
        /// then sends a thank-you mail and an admin mail.
        /// </summary>
        public mCommonOutput InsertEmpanelment(mEmpanelment empl)
        {

            mCommonOutput output = new mCommonOutput();
            // All validation and saving sits inside this check, so a request with no RERA entries
            // never reaches the database and gets "RERA details missing".
            if (empl.ReraDoc.Count > 0)
            {
                // Arrays to hold state and RERA numbers to check for duplicates
                string[] tempState = new string[empl.ReraDoc.Count];
                string[] tempReraNo = new string[empl.ReraDoc.Count];
                int n = 0;

                foreach (var rera in empl.ReraDoc)
                {
                    // Check if multiple RERA entries exist for the same state
                    if (tempState.Take(n).Contains(rera.state))
                    {
                        output.status = "fail";
                        output.msg = rera.state + " state can only have one RERA";
                        return output;
                    }

                    // Check for duplicate RERA numbers
                    if (tempReraNo.Take(n).Contains(rera.rerano))
                    {
                        output.status = "fail";
                        output.msg = "Duplicate RERA found";
                        return output;
                    }
                    tempState[n] = rera.state;
                    tempReraNo[n++] = rera.rerano;
                }

                // GST lists are checked the same way as RERA: one entry per state and no repeated
                // GST number, judged only against earlier entries.
                string[] tempGSTState = new string[empl.GstDoc.Count];
                string[] tempGSTNo = new string[empl.GstDoc.Count];
                n = 0;

                foreach (var gst in empl.GstDoc)
                {
                    // Check if multiple GST entries exist for the same state
                    if (tempGSTState.Take(n).Contains(gst.state))
                    {
                        output.status = "fail";
                        output.msg = gst.state + " state can only have one GST";
                        return output;
                    }

                    // Check for duplicate GST numbers
                    if (tempGSTNo.Take(n).Contains(gst.gstno))
                    {
                        output.status = "fail";
                        output.msg = "Duplicate GST found";
                        return output;
                    }
                    tempGSTState[n] = gst.state;
                    tempGSTNo[n++] = gst.gstno;
                }

                string[] tempCompState = new string[empl.CompDocs.Count];
                string[] tempCompNo = new string[empl.CompDocs.Count];
                n = 0;

                foreach (var com in empl.CompDocs)
                {

                    // Check if multiple Comp entries exist for the same state
                    if (tempCompState.Take(n).Contains(com.state))
                    {
                        output.status = "fail";
                        output.msg = com.state + "  can only have one Competency Certificate";
                        return output;
                    }

                    // Check for duplicate Competency numbers
                    if (tempCompNo.Contains(com.enrollmentNo) && com.enrollmentNo != null && com.status != "D")
                    {
                        output.status = "fail";
                        output.msg = "Duplicate Competency found";
                        return output;
                    }
                    tempCompState[n] = com.state;
                    tempCompNo[n++] = com.enrollmentNo;
                }

                DataSet ds = new DataSet();
                // An ID of "0", empty or null means a new record, saved with operation "A"; any
                // other ID updates that record with operation "B". Both paths set status "P"
                // first.
                if (empl.EmplID == "0" || empl.EmplID == "" || empl.EmplID == null)
                {
                    empl.status = "P";
                    ds = obj.EmpanelmentData(empl, "A");
                }
                else
                {
                    empl.status = "P";
                    ds = obj.EmpanelmentData(empl, "B");
                }
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    // The stored procedure reports through the Status column: "success" comes with
                    // the EmplID to use; any other text is returned to the caller as the failure
                    // message.
                    if (dr["Status"].ToString() == "success")
                    {
                        // The returned ID is used for the child documents below, so a new
                        // registration links them to the newly created record.
                        var id = ds.Tables[0].Rows[0]["EmplID"].ToString();
                        output.id = id;
                        output.status = "success";
                        foreach (var rera in empl.ReraDoc)
                        {
                            rera.emplid = id;
                            // A null status marks a new document to insert and "D" marks one to
                            // delete. Any other status leaves that document's row untouched.
                            if (rera.status == null)
                            {
                                InsertRera(rera);
                            }
                            else if (rera.status == "D")
                            {
                                DeleteRera(rera);
                            }
                        }


                        foreach (var gst in empl.GstDoc)
                        {
                            gst.emplid = id;
                            if (gst.status == null)
                            {
                                InsertGst(gst);
                            }
                            else if (gst.status == "D")
                            {
                                DeleteGst(gst);
                            }
                        }


                        foreach (var comp in empl.CompDocs)
                        {
                            comp.emplId = id;
                            // New competency rows are inserted only when the state is
                            // "Maharashtra"; entries for other states are dropped, while deletions
                            // apply to any state.
                            if (comp.status == null && comp.state == "Maharashtra")
                            {
                                InsertComp(comp);
                            }
                            else if (comp.status == "D")
                            {
                                DeleteComp(comp);
                            }
                        }


                        // Mail failures are caught and logged only, so the method still returns
                        // success once the database work is done.
                        try
                        {
                            EmailService objMail = new EmailService();
                            MailTemplateController objMS = new MailTemplateController();
                            // The thank-you mail uses template "THANK", and its one placeholder
                            // #EmpanelmentName# is filled with first and last name joined by a
                            // space.
                            IxneNia.Model.Master.mMailTemplate mailTemplate = objMS.GetMailTempleteByCode("THANK");
                            string toEmailApp = empl.Email;
                            string userNameApp = empl.FirstName + " " + empl.LastName;
                            objMail.properties.AddToEmail(toEmailApp, userNameApp);
                            objMail.properties.MailSubject = mailTemplate.Subject;
                            string builtMessageApp = mailTemplate.Body;
                            builtMessageApp = builtMessageApp.Replace("#EmpanelmentName#", userNameApp);
                            objMail.properties.MailBody = builtMessageApp;
                            objMail.SendMail();

                            // A fresh EmailService is created so the admin mail starts with no
                            // recipient or attachment from the first mail.
                            objMail = new EmailService();
                            mailTemplate = objMS.GetMailTempleteByCode("ADMIN");
                            objMail.properties.MailSubject = mailTemplate.Subject;
                            builtMessageApp = mailTemplate.Body;
                            toEmailApp = System.Configuration.ConfigurationManager.AppSettings["AdminEmail"];
                            objMail.properties.AddToEmail(toEmailApp);

                            // State and number values are appended with no separator, so two RERA
                            // entries for states A and B appear as "AB" in the mail.
                            var tempReraState = "";
                            var mailReraNo = "";
                            var mailGSTState = "";
                            var mailGSTNo = "";

                            var mailCompState = "";
                            var mailCompNo = "";
                            var rapath = HttpContext.Current.Server.MapPath("~") + "/";
                            // Attachment paths below are formed by plain string joining, so the
                            // configured folder value must end with a separator for the paths to
                            // point inside it.
                            var raPhysicalPath = rapath + ConfigurationManager.AppSettings["AttachmentPhysicalPath"];

                            foreach (var rera in empl.ReraDoc)
                            {
                                tempReraState += rera.state;
                                mailReraNo += rera.rerano;
                                // Adds a path for every RERA entry, deleted ones included, and
                                // treats reracerti as a file name relative to the attachment
                                // folder.
                                objMail.properties.MailAttachPath.Add(raPhysicalPath + rera.reracerti);
                            }


                            foreach (var gst in empl.GstDoc)
                            {
                                mailGSTState += gst.state;
                                mailGSTNo += gst.gstno;
                                objMail.properties.MailAttachPath.Add(raPhysicalPath + gst.gstcerti);
                            }

                            foreach (var com in empl.CompDocs)
                            {
                                // The same Maharashtra-only rule used for inserts decides which
                                // competency certificates are attached and listed.
                                if (com.state == "Maharashtra")
                                {
                                    mailCompState += com.state;
                                    mailCompNo += com.enrollmentNo;
                                    objMail.properties.MailAttachPath.Add(raPhysicalPath + com.compCerti);
                                }
                            }


                            objMail.properties.MailAttachPath.Add(raPhysicalPath + empl.pancerti);

                            var tempCommAdd = empl.Communication_Street + " " + empl.Communication_City + " " + empl.Communication_Zip + " " + empl.Communication_State + " " + empl.Communication_Country;
                            var tempRegisAdd = empl.Registered_Street + " " + empl.Registered_City + " " + empl.Registered_Zip + " " + empl.Registered_State + " " + empl.Registered_Country;

                            // Each #placeholder# in the "ADMIN" template body is replaced with the
                            // matching partner value; any placeholder left out of this chain stays
                            // in the mail as literal text.
                            builtMessageApp = builtMessageApp.Replace("#user_name#", empl.FirstName + " " + empl.LastName).Replace("#user_mobile#", empl.Mobile).Replace("#user_email#", empl.Email)
                                .Replace("#user_company#", empl.Company_Name).Replace("#user_entitytype#", empl.entity_type).Replace("#user_commaddress#", tempCommAdd)
                                .Replace("#user_regaddress#", tempRegisAdd).Replace("#user_pan#", empl.Pan_No).Replace("#user_rera_state#", tempReraState)
                                .Replace("#user_rera_no#", mailReraNo).Replace("#user_gst_state#", mailGSTState).Replace("#user_gst_no#", mailGSTNo);


                            objMail.properties.MailBody = builtMessageApp;
                            objMail.SendMail();

                        }
                        catch (Exception ex)
                        {
                            WLog.WriteLog(ex.ToString(), "InsertEmpanelmentMailError");
                        }

                    }
                    else
                    {
                        output.status = "fail";
                        output.msg = dr["Status"].ToString();
                    }
                }
                else
                {
                    // No result row means the save gave no status, and the failure is returned
                    // with an empty message.
                    output.status = "fail";
                    output.msg = "";
                }
            }
            else
            {
                output.status = "fail";
                output.msg = "RERA details missing";
            }
            return output;
        }

        /// <summary>
        /// Operation "A" on the RERA table adds one row; the emplid must already be set, as
        /// InsertEmpanelment does before calling.
        /// </summary>
        public void InsertRera(mReraDocs rera)
        {
            obj.EmplReraDocsData(rera, "A");
        }
        public void InsertGst(mGstDocs gst)
        {
            obj.EmplGstDocsData(gst, "A");
        }
        public void InsertComp(mCompetencyDocs comp)
        {
            obj.EmplCompDocsData(comp, "A");
        }

        /// <summary>
        /// Used by UpdateComp after SaveFile, so compCerti holds the stored file name by the time
        /// it is written.
        /// </summary>
        public void UpdateCompetency(mCompetencyDocs comp)
        {
            obj.EmplCompDocsData(comp, "D");
        }
        /// <summary>
        /// Forwards the set value and user ID with operation "B"; nothing is returned, so the
        /// caller gets no result from the write.
        /// </summary>
        public void SetGuestEmpanelment(string set, string userId)
        {
            obj.SetGuestEmpanelment(set, userId, "B");
        }
        public void SetCPEOI(string set, string userId)
        {
            obj.SetCPEOI(set, userId, "B");
        }

        /// <summary>
        /// Removes a project link for a guest empanelment with operation "F"; the CP EOI version
        /// below mirrors it against its own table.
        /// </summary>
        public void DeleteProjectGuestEmpl(string projectId, string userId)
        {
            obj.DeleteProjectGuestEmpl(projectId, userId, "F");
        }

        public void DeleteProjectCPEOI(string projectId, string userId)
        {
            obj.DeleteProjectCPEOI(projectId, userId, "F");
        }

        /// <summary>
        /// State lists for guest empanelment and CP EOI both use operation "C" on their own DAL
        /// methods.
        /// </summary>
        public DataSet GetGuestEmpanelmentState()
        {
            DataSet ds = obj.GetGuestEmpanelmentState("C");
            return ds;
        }
        public DataSet GetCPEOIState()
        {
            DataSet ds = obj.GetCPEOIState("C");
            return ds;
        }

        public DataSet GetGuestEmpanelmentProjects()
        {
            DataSet ds = obj.GetGuestEmpanelmentProjects("G");
            return ds;
        }
        public DataSet GetCPEOIProjects()
        {
            DataSet ds = obj.GetCPEOIProjects("G");
            return ds;
        }
        /// <summary>
        /// Fills comp.CompDocs in place instead of returning a list; the list is reset first, so an
        /// earlier result never mixes with this one.
        /// </summary>
        public void GetCompetency(mCompetencyDocs comp)
        {
            comp.CompDocs = new List<mCompetencyDocs>();
            var dsCertificate = obj.EmplCompDocsData(comp, "C");
            if (dsCertificate != null)
            {
                if (dsCertificate.Tables.Count > 0)
                {
                    if (dsCertificate.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow item in dsCertificate.Tables[0].Rows)
                        {
                            // Issue and expiry dates are reformatted as yyyy-MM-dd;
                            // Convert.ToDateTime cannot convert DBNull, so these columns must be
                            // present in every row.
                            var newItem = new mCompetencyDocs
                            {
                                Id = Convert.ToString(item["Id"]),
                                state = Convert.ToString(item["State"]),
                                enrollmentNo = Convert.ToString(item["EnrollmentNo"]),
                                compCerti = Convert.ToString(item["CompetencyCertificate"]),
                                issueDate = Convert.ToDateTime(item["CompetencyIssueDate"]).ToString("yyyy-MM-dd"),
                                expiryDate = Convert.ToDateTime(item["CompetencyExpiryDate"]).ToString("yyyy-MM-dd"),
                                status = Convert.ToString(item["Status"]),
                                comment = Convert.ToString(item["Comment"]),
                                sfdcRegisted = Convert.ToString(item["SFDCRegistered"]),
                            };
                            comp.CompDocs.Add(newItem);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The delete helpers all use operation "B" on their own document tables and are called by
        /// InsertEmpanelment for entries marked "D".
        /// </summary>
        public void DeleteRera(mReraDocs rera)
        {
            obj.EmplReraDocsData(rera, "B");
        }
        public void DeleteGst(mGstDocs gst)
        {
            obj.EmplGstDocsData(gst, "B");
        }
        public void DeleteComp(mCompetencyDocs comp)
        {
            obj.EmplCompDocsData(comp, "B");
        }
        public void EmplLogout(mEmplLogout logout)
        {
            obj.EmplLogout(logout, "A");
        }
        /// <summary>
        /// Returns the first matching login row as a model, or null when the login query finds
        /// nothing; callers must check for null.
        /// </summary>
        public mEmplLoginDetails GetEmplLoginDetails(mEmplLogin login)
        {
            DataSet ds = obj.GetEmplLoginDetails(login);
            if (ds.Tables[0].Rows.Count > 0)
            {
                mEmplLoginDetails mobj = new mEmplLoginDetails();
                DataRow dr = ds.Tables[0].Rows[0];
                mobj.EmplContID = dr["EmplContID"].ToString();
                mobj.EmpanelmentID = dr["EmpanelmentID"].ToString();
                mobj.BrokerID = dr["BrokerID"].ToString();
                mobj.Name = dr["Name"].ToString();
                mobj.BrokerAccountID = dr["BrokerAccountID"].ToString();
                // Column names differ in case from the model properties (email, pan_no), and
                // DataRow lookup by name ignores case, so both spellings reach the same column.
                mobj.Email = dr["email"].ToString();
                mobj.PanNo = dr["pan_no"].ToString();
                mobj.Mobile = dr["Mobile"].ToString();
                mobj.BrokerContactID = dr["BrokerContactID"].ToString();
                mobj.Status = dr["Status"].ToString();
                mobj.CompanyName = dr["Company_Name"].ToString();
                mobj.isSentOTP = dr["isSentOTP"].ToString();
                mobj.region = dr["region"].ToString();
                return mobj;
            }
            return null;
        }

        /// <summary>
        /// Contact lookups by email use operation "C" and lookups by ID use operation "A"; both
        /// return the raw DataSet.
        /// </summary>
        public DataSet GetEmpanelmentContactDetailsByEmail(string email)
        {
            mEmpanelmentContact mobj = new mEmpanelmentContact();
            mobj.Email = email;
            DataSet ds = obj.EmpanelmentContactData(mobj, "C");
            return ds;
        }
        public DataSet GetEmpanelmentContactDetailsByID(string EmplContID)
        {
            mEmpanelmentContact mobj = new mEmpanelmentContact();
            mobj.EmplContID = EmplContID;
            DataSet ds = obj.EmpanelmentContactData(mobj, "A");
            return ds;
        }
        /// <summary>
        /// Operation "B" writes the password value exactly as passed in; this method does not
        /// transform it.
        /// </summary>
        public void UpdatePassword(string EmplContID, string password)
        {
            mEmpanelmentContact mobj = new mEmpanelmentContact();
            mobj.EmplContID = EmplContID;
            mobj.password = password;
            obj.EmpanelmentContactData(mobj, "B");
        }
        /// <summary>
        /// Reuses the request model for the result, so every field is overwritten from the first
        /// row; null is returned when there is no row.
        /// </summary>
        public mEmpanelmentContact GetEmpanelmentContactDetails(string EmplContID)
        {
            mEmpanelmentContact mobj = new mEmpanelmentContact();
            mobj.EmplContID = EmplContID;
            DataSet ds = obj.EmpanelmentContactData(mobj, "A");
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                mobj.EmplContID = dr["EmplContID"].ToString();
                mobj.Name = dr["Name"].ToString();
                mobj.Mobile = dr["Mobile"].ToString();
                mobj.Email = dr["Email"].ToString();
                mobj.Pan_No = dr["Pan_No"].ToString();
                mobj.Service_Tax_No = dr["Service_Tax_No"].ToString();
                mobj.TIN_No = dr["TIN_No"].ToString();
                mobj.Company_Name = dr["Company_Name"].ToString();
                mobj.Enterprise_Membership_ID = dr["Enterprise_Membership_ID"].ToString();
                mobj.Region = dr["Region"].ToString();
                mobj.BrokerID = dr["BrokerID"].ToString();
                mobj.SAP_Vendor_Code = dr["SAP_Vendor_Code"].ToString();
                mobj.username = dr["username"].ToString();
                mobj.password = dr["password"].ToString();
                mobj.createddate = dr["createddate"].ToString();
                mobj.Request_Pwd = dr["Request_Pwd"].ToString();
                mobj.Deviceid = dr["Deviceid"].ToString();
                mobj.platform = dr["platform"].ToString();
                mobj.mailsend = dr["mailsend"].ToString();
                mobj.pwdsend = dr["pwdsend"].ToString();
                mobj.ProfilePic = dr["ProfilePic"].ToString();
                mobj.BrokerAccountID = dr["BrokerAccountID"].ToString();
                mobj.BrokerContactID = dr["BrokerContactID"].ToString();
                mobj.Status = dr["Status"].ToString();
                mobj.PanCerti = dr["PanCerti"].ToString();
                mobj.EmpanelmentID = dr["EmpanelmentID"].ToString();
                mobj.Billing_City = dr["Billing_City"].ToString();
                mobj.Billing_Zip = dr["Billing_Zip"].ToString();
                mobj.Billing_Street = dr["Billing_Street"].ToString();
                mobj.Billing_State = dr["Billing_State"].ToString();
                mobj.Billing_Country = dr["Billing_Country"].ToString();
                mobj.Registered_City = dr["Registered_City"].ToString();
                mobj.Registered_Zip = dr["Registered_Zip"].ToString();
                mobj.Registered_Street = dr["Registered_Street"].ToString();
                mobj.Registered_State = dr["Registered_State"].ToString();
                mobj.Registered_Country = dr["Registered_Country"].ToString();
                mobj.Communication_City = dr["Communication_City"].ToString();
                mobj.Communication_Zip = dr["Communication_Zip"].ToString();
                mobj.Communication_Street = dr["Communication_Street"].ToString();
                mobj.Communication_State = dr["Communication_State"].ToString();
                mobj.Communication_Country = dr["Communication_Country"].ToString();
                return mobj;
            }
            return null;
        }
        /// <summary>
        /// Builds a string from digits and upper- and lower-case letters (62 characters) using a
        /// cryptographic random source, and never repeats a character within one result.
        /// </summary>
        public string GenerateRandomString(int length)
        {
            string allowedChars = "0123456789" +
                                  "ABCDEFGHIJKLMNOPQRSTUVWXYZ" +
                                 "abcdefghijklmnopqrstuvwxyz";
            char[] chars = allowedChars.ToCharArray();
            string randomString = string.Empty;
            byte[] buffer = new byte[4];

            using (RandomNumberGenerator rd = RandomNumberGenerator.Create())
            {
                for (int i = 0; i < length; i++)
                {
                    rd.GetBytes(buffer);
                    // Four random bytes become an unsigned integer reduced modulo 62. Example: 100
                    // % 62 = 38, which selects 'c' because indexes 0–9 are digits, 10–35 upper
                    // case and 36–61 lower case.
                    int rdm = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)chars.Length);
                    // A character already in the string is rejected and i is stepped back, so the
                    // loop runs until length distinct characters have been collected.
                    if (!randomString.Contains(chars.GetValue(rdm).ToString()))
                        randomString += chars.GetValue(rdm);
                    else
                        i--;
                }
            }
            return randomString;
        }
        /// <summary>
        /// The device-log methods differ only by operation code: "A" insert or update, "B"
        /// last-accessed time, "C" active flag, "D" all active devices, "PN" active devices
        /// filtered by state and city.
        /// </summary>
        public DataSet InsertUpdateEmplContDeviceLog(mEmplContDeviceLog mobj)
        {
            DataSet PR_ds = obj.EmplContDeviceLogData(mobj, "A");
            return PR_ds;
        }
        public DataSet UpdateLastAccessed(mEmplContDeviceLog mobj)
        {
            DataSet PR_ds = obj.EmplContDeviceLogData(mobj, "B");
            return PR_ds;
        }
        public DataSet SetActiveNo(mEmplContDeviceLog mobj)
        {
            DataSet PR_ds = obj.EmplContDeviceLogData(mobj, "C");
            return PR_ds;
        }
        public DataSet GetActiveDevice()
        {
            mEmplContDeviceLog mobj = new mEmplContDeviceLog();
            DataSet PR_ds = obj.EmplContDeviceLogData(mobj, "D");
            return PR_ds;
        }

        public DataSet GetActiveDevice2(string state, string city)
        {
            mEmplContDeviceLog mobj = new mEmplContDeviceLog();
            mobj.State = state;
            mobj.City = city;
            DataSet PR_ds = obj.EmplContDeviceLogData(mobj, "PN");
            return PR_ds;
        }

        /// <summary>
        /// Stores a login PIN for a contact with operation "PIN". Msg "Y" gives a Success result,
        /// anything else gives Fail, and no row at all gives null.
        /// </summary>
        public mCommonOutput InsertLoginPin(string EmplContId, int LoginPin)
        {
            mCommonOutput output = new mCommonOutput();
            mEmpanelmentContact mobj = new mEmpanelmentContact();
            mobj.EmplContID = EmplContId;
            mobj.LPIN = LoginPin;
            DataSet ds = obj.EmpanelmentContactData(mobj, "PIN");
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                if (dr["Msg"].ToString() == "Y")
                {
                    output.status = IxneNia.Model.Enums.Status.Success.ToString();
                    // statusCode carries the numeric value of the same enum member whose name is
                    // in status, so both fields always agree.
                    output.statusCode = Convert.ToInt32(IxneNia.Model.Enums.Status.Success);
                    output.msg = "Successful";
                    return output;
                }
                else
                {
                    output.status = IxneNia.Model.Enums.Status.Fail.ToString();
                    output.statusCode = Convert.ToInt32(IxneNia.Model.Enums.Status.Fail);
                    output.msg = "Unsuccessful";
                    return output;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the stored PIN whether or not the user is active; Msg "Y" only decides
        /// isUserActive, and null means no row was found.
        /// </summary>
        public mUserPinOutput GetUserPin(string EmplContId)
        {
            mUserPinOutput output = new mUserPinOutput();
            mEmpanelmentContact mobj = new mEmpanelmentContact();
            mobj.EmplContID = EmplContId;
            DataSet ds = obj.EmpanelmentContactData(mobj, "GUP");
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                if (dr["Msg"].ToString() == "Y")
                {
                    output.userPin = dr["userPin"].ToString();
                    output.isUserActive = true;
                    return output;
                }
                else
                {
                    output.userPin = dr["userPin"].ToString();
                    output.isUserActive = false;
                    return output;
                }
            }
            return null;
        }

        public void AddGuestEmpanelment(mGuestEmpanelment guest)
        {
            obj.AddGuestEmpanelment(guest, "A");
        }

        /// <summary>
        /// Calls the configured project-list URL and keeps only projects whose eoi_enabled value is
        /// 1. It returns null on a non-success HTTP status or when the JSON status field is not
        /// "200".
        /// </summary>
        public async Task<List<ProjectDetails>> GetProjectList()
        {
            string apiUrl = ConfigurationManager.AppSettings["PROJECT_LIST_URL"];
            using (HttpClient client = new HttpClient())
            {
                HttpResponseMessage response = await client.GetAsync(apiUrl);
                if (response.IsSuccessStatusCode)
                {
                    string jsonResponse = await response.Content.ReadAsStringAsync();
                    JObject data = JObject.Parse(jsonResponse);
                    // The JSON status is compared as a string, so a body status of 200 counts as
                    // success only when it converts to exactly "200".
                    if (data["status"].ToString() == "200")
                    {
                        List<ProjectDetails> projectList = new List<ProjectDetails>();
                        var projects = (JArray)data["data"];
                        foreach (JObject project in projects)
                        {
                            bool eoiEnabled = project["eoi_enabled"].ToObject<int>() == 1;
                            if (eoiEnabled) // Filter based on eoi_enabled flag
                            {
                                ProjectDetails proj = new ProjectDetails
                                {
                                    ProjectName = project["name"].ToString(),
                                    ProjectId = int.Parse(project["proj_id"].ToString()),
                                    ProjectSFID = project["project_sfid"].ToString(),
                                    EoiEnabled = eoiEnabled
                                };
                                projectList.Add(proj);
                            }
                        }
                        return projectList;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Operation "A" saves the app version record. A Message of "Y" in the reply means the
        /// submitted version is older and is reported as such; no row returns null.
        /// </summary>
        public mCommonOutput AddPostUpdate(mPostUpdate postUpdate)
        {
            mCommonOutput output = new mCommonOutput();
            DataSet ds = obj.AddPostUpdate(postUpdate, "A");
            if (ds.Tables != null && ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                if (dr["Message"].ToString() == "Y")
                {
                    output.msg = "Version Is Older";
                    return output;
                }
                else
                {
                    output.msg = "Data Added successfully";
                    return output;
                }
            }
            return null;
        }
        /// <summary>
        /// Maps every row of the force-update table. The result is an empty list when the table has
        /// no rows and null when the DataSet or its tables are missing.
        /// </summary>
        public List<mPostUpdate> GetPostUpdates()
        {
            DataSet ds = obj.GetForceUpdate("C");
            List<mPostUpdate> List = new List<mPostUpdate>();

            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow item in ds.Tables[0].Rows)
                        {
                            // This local named obj hides the DAL field inside the loop body, so
                            // the DAL cannot be called there under that name.
                            var obj = new mPostUpdate
                            {
                                Id = Convert.ToString(item["Id"]),
                                AppName = item["AppName"].ToString(),
                                BuildType = item["BuildType"].ToString(),
                                DeviceType = item["DeviceType"].ToString(),
                                AppVersion = item["AppVersion"].ToString(),
                                Message = item["Message"].ToString()
                            };
                            List.Add(obj);
                        }
                    }
                    return List;
                }
            }
            return null;
        }

        public DataSet GetForceUpdate()
        {
            DataSet ds = obj.GetForceUpdate("C");
            return ds;
        }

        /// <summary>
        /// Both project-insert methods pass operation "D" to the DAL regardless of the flag
        /// argument.
        /// </summary>
        public void InsertEOIGuestProjects(mEOIGuest guest, string userId, string flag)
        {
            obj.InsertEOIGuestProjects(guest, userId, "D");
        }

        public void InsertCPEOIProjects(mCPEOI cpeoi, string userId, string flag)
        {
            obj.InsertCPEOIProjects(cpeoi, userId, "D");
        }

        public void UpdateIsForceCheck()
        {
            obj.GetForceUpdate("B");
        }

        public void UpdateIsActiveFalse(mPostUpdate postUpdate)
        {
            obj.GetIsForceUpdate(postUpdate, "D");
        }

        /// <summary>
        /// A non-null result from IsVersionUpdated means an update is required. The store link
        /// depends on DeviceType being exactly "Android" or "IOS"; any other value leaves storeUrl
        /// null.
        /// </summary>
        public mForceResponse GetIsForce(mPostUpdate post)
        {
            string storeUrl = null;
            mPostUpdate versionPost = IsVersionUpdated(post);
            if (post.DeviceType == "Android")
            {
                storeUrl = "https://play.google.com/store/apps/details?id=com.example.partnerapp";
            }
            else if (post.DeviceType == "IOS")
            {
                storeUrl = "https://apps.apple.com/in/app/partner-app/idAPP_STORE_ID";
            }

            // The forced response carries the latest version and message from the database row;
            // the non-forced one sets only IsForceUpdate, so the other fields keep their defaults.
            if (versionPost != null)
            {
                return new mForceResponse
                {
                    IsForceUpdate = true,
                    LatestVersion = versionPost.AppVersion,
                    storeUrl = storeUrl,
                    Message = versionPost.Message,
                    EOIEnabled = false
                };
            }
            else
            {
                return new mForceResponse
                {
                    IsForceUpdate = false
                };
            }
        }

        /// <summary>
        /// The reply shape for the force-update check; EOIEnabled is set to false whenever an
        /// update is forced.
        /// </summary>
        public class mForceResponse
        {
            public bool IsForceUpdate { get; set; }
            public string LatestVersion { get; set; }
            public string storeUrl { get; set; }
            public string Message { get; set; }
            public bool EOIEnabled { get; set; }
        }
        public class DocumentOutputModel
        {
            public string name { get; set; }
            public string filePath { get; set; }
            public string size { get; set; }
            public string fileType { get; set; }
            public string type { get; set; }
        }
        public class Document
        {
            public string Name { get; set; }
            public string FilePath { get; set; }
            public string Size { get; set; }
            public string FileType { get; set; }
            public string Type { get; set; }
        }

        /// <summary>
        /// Queries with operation "E". When several rows come back, the loop overwrites item each
        /// time, so the last row's values are returned; with no rows the result is null.
        /// </summary>
        public mPostUpdate IsVersionUpdated(mPostUpdate postUpdate)
        {
            DataSet ds = obj.GetIsForceUpdate(postUpdate, "E");
            mPostUpdate item = new mPostUpdate();
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            item.DeviceType = dr["DeviceType"].ToString();
                            item.BuildType = dr["BuildType"].ToString();
                            item.AppName = dr["AppName"].ToString();
                            item.AppVersion = dr["AppVersion"].ToString();
                            item.Message = dr["Message"].ToString();
                        }
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Picks the first update whose Id matches exactly; returns null if none matches.
        /// </summary>
        public mPostUpdate EditPostUpdate(string id)
        {
            List<mPostUpdate> List = GetPostUpdates();
            mPostUpdate item = List.FirstOrDefault(c => c.Id == id);
            return item;
        }

        public void DisableEOI()
        {
            obj.DisabledCPEOI("I");
        }

        /// <summary>
        /// True when operation "J" returns at least one row for the given app, version, device and
        /// build type, and false when there are no tables or no rows.
        /// </summary>
        public bool GetIsForceUpdateStatus(string appname, string appversion, string devicetype, string buildtype)
        {
            DataSet ds = obj.GetIsForceUpdateStatus(appname, appversion, devicetype, buildtype, "J");
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the list of fixed partner forms hosted under the configured documents URL,
        /// requesting each file's size over the network.
        /// </summary>
        public class DocumentManager
        {
            public List<Document> GetDocuments()
            {
                List<Document> documents = new List<Document>();

                // List of file URLs
                string baseUrl = ConfigurationManager.AppSettings["DOCUMENTS_URL"];
                // The names are URL-encoded (%20 for spaces); GetFileNameFromUrl decodes them so
                // the switch in GetFileTypeFromUrl can match the readable names.
                string[] fileUrls = {
            baseUrl + "Declaration%20of%20MSME%20Non-Registration.doc",
            baseUrl + "Declaration%20of%20GST%20Non-enrollment.docx",
            baseUrl + "Channel%20Partner%20Agreement.docx",
            baseUrl + "Self-Declaration%20for%20Proprietorship.docx",
            baseUrl + "E-Invoicing%20Declaration.docx",
            baseUrl + "Bank%20Details%20Declaration.docx"
        };

                // Each document triggers a HEAD request through GetFileSize, so building the list
                // costs one network round trip per file.
                foreach (var url in fileUrls)
                {
                    Document doc = new Document
                    {
                        Name = GetFileNameFromUrl(url),
                        FilePath = url,
                        Size = GetFileSize(url),
                        FileType = GetFileType(url),
                        Type = GetFileTypeFromUrl(url)
                    };
                    documents.Add(doc);
                }

                return documents;
            }

            private string GetFileNameFromUrl(string url)
            {
                // Example: ".../Bank%20Details%20Declaration.docx" becomes "Bank Details
                // Declaration.docx", the text after the last slash.
                string decodedUrl = Uri.UnescapeDataString(url);
                return decodedUrl.Substring(decodedUrl.LastIndexOf('/') + 1);
            }

            private string GetFileTypeFromUrl(string url)
            {
                string fileName = GetFileNameFromUrl(url);

                // Map the file name to the specified descriptions
                switch (fileName)
                {
                    case "Declaration of MSME Non-Registration.doc":
                        return "Declaration of MSME Non-Registration";
                    case "Declaration of GST Non-enrollment.docx":
                        return "Declaration of GST Non-enrollment";
                    case "Channel Partner Agreement.docx":
                        return "Channel Partner Agreement";
                    case "Self-Declaration for Proprietorship.docx":
                        return "Self-Declaration for Proprietorship";
                    case "E-Invoicing Declaration.docx":
                        return "E-Invoicing Declaration";
                    case "Bank Details Declaration.docx":
                        return "Bank Details Declaration";
                    default:
                        return "Unknown";
                }
            }

            private string GetFileSize(string url)
            {
                try
                {
                    WebRequest request = WebRequest.Create(url);
                    // A HEAD request asks only for headers, so the size comes from Content-Length
                    // without downloading the file.
                    request.Method = "HEAD";

                    using (WebResponse response = request.GetResponse())
                    {
                        if (long.TryParse(response.Headers.Get("Content-Length"), out long contentLength))
                        {
                            // Bytes are turned into kilobytes and shown with no decimals. Example:
                            // 20480 bytes give 20.0 and "20"; 1300 bytes give about 1.27 and "1".
                            double sizeInKB = contentLength / 1024.0;
                            return string.Format("{0:N0}", sizeInKB);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error getting file size for {url}: {ex.Message}");
                }
                // Reached when the request fails or Content-Length is missing or not a number, so
                // "0" stands for both an unknown size and an empty file.
                return "0"; // Default value if size cannot be determined
            }

            private string GetFileType(string url)
            {
                string fileName = GetFileNameFromUrl(url);
                // Returns the text after the last dot, such as "docx". A name with no dot comes
                // back whole, because LastIndexOf returns -1 and the substring then starts at 0.
                return fileName.Substring(fileName.LastIndexOf('.') + 1);
            }
        }
    }

}
