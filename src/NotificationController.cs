/*
 * Groups notification reads and writes behind NotificationDAL flags and runs the push loop.
 * SendNotification walks rows of notifications and finds the active devices for each row's State
 * and City. For each device it inserts a log row, sends title and body through TorriVia, then
 * updates that log row with the outcome. After each notification it marks the notification as
 * sent, both here and in the offer, event or project controller matching ChannelType. The
 * remaining methods are report and project-interest queries.
 */
using IxneNia.CommonUtility;
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using IxneNia.Model.FCM;
using System;
using System.Data;

namespace IxneNia.Controller.Empanel
{
    public class NotificationController
    {
        private readonly NotificationDAL objDAL = new NotificationDAL();

        /// <summary>
        /// The caller's flag goes straight to NotificationTracker, so it picks the report; the
        /// dates stay strings and any parsing happens below this layer.
        /// </summary>
        public DataSet GetNotificationTrackerReport(string start, string end, string flag)
        {
            mNotification obj = new mNotification();
            obj.StartDate = start;
            obj.EndDate = end;
            return objDAL.NotificationTracker(obj, flag);
        }
        public DataSet GetNotificationReport(string notificationId, string flag)
        {
            mNotification obj = new mNotification();
            obj.NotificationID = notificationId;
            return objDAL.NotificationData(obj, flag);
        }

        /// <summary>
        /// Only State and City are set on the model, and the caller's flag chooses which query uses
        /// them.
        /// </summary>
        public DataSet GetRegionsPushNotifications(string flag, string selected_state, string selected_City)
        {
            mNotification obj = new mNotification();
            obj.State = selected_state;
            obj.City = selected_City;
            return objDAL.NotificationData(obj, flag);
        }
        public DataSet InsertUpdateNotification(mNotification obj)
        {
            return objDAL.NotificationData(obj, "A");
        }
        public DataSet GetNotificationAll()
        {
            mNotification obj = new mNotification();
            return objDAL.NotificationData(obj, "B");
        }
        public DataSet GetNotificationByID(string NotificationID)
        {
            mNotification obj = new mNotification();
            obj.NotificationID = NotificationID;
            return objDAL.NotificationData(obj, "C");
        }
        public DataSet UpdateNotificationSendStatus(string NotificationID)
        {
            mNotification obj = new mNotification();
            obj.NotificationID = NotificationID;
            return objDAL.NotificationData(obj, "D");
        }
        public int InsertNotificationLog(mNotificationLog obj)
        {
            // Flag A must return the new log ID in the first row of the first table under
            // NotificationLogID; an empty result throws on Rows[0].
            return Convert.ToInt32(objDAL.NotificationLogData(obj, "A").Tables[0].Rows[0]["NotificationLogID"]);
        }
        public DataSet UpdateNotificationLog(mNotificationLog obj)
        {
            return objDAL.NotificationLogData(obj, "B");
        }
        /// <summary>
        /// From and To are passed through unchanged, together with the device log ID, to the flag C
        /// query.
        /// </summary>
        public DataSet GetNotificationLog(string EmplContDeviceLogID, int From, int To)
        {
            mNotificationLog obj = new mNotificationLog();
            obj.EmplContDeviceLogID = EmplContDeviceLogID;
            obj.From = From;
            obj.To = To;
            return objDAL.NotificationLogData(obj, "C");
        }
        /// <summary>
        /// Flag E runs with an empty model, so no filter fields are set from this side.
        /// </summary>
        public DataSet GetNotificationReady()
        {
            mNotification obj = new mNotification();
            return objDAL.NotificationData(obj, "E");
        }
        /// <summary>
        /// dt must contain every column read below; userid is stamped as InsertedBy on every log
        /// row written during the run.
        /// </summary>
        public string SendNotification(DataTable dt, string userid)
        {
            EmpanelmentController ctrl = new EmpanelmentController();

            int TotalSendSuccess = 0;
            int TotalCount = 0;
            // A single log object is reused for every notification and device. Notification fields
            // are overwritten at the top of each row and device fields in the inner loop.
            // SendStatus and ErrorMsg are cleared before each send, so an earlier outcome cannot
            // carry over.
            mNotificationLog logData = new mNotificationLog();
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // A missing column makes the indexer throw; the outer catch then logs and
                    // rethrows, so the remaining rows are not sent.
                    logData.NotificationID = dr["NotificationID"].ToString();
                    logData.NotificationTitle = dr["NotificationTitle"].ToString();
                    logData.NotificationBody = dr["NotificationBody"].ToString();
                    logData.NotificationSourceID = dr["NotificationSourceID"].ToString();
                    logData.NotificationType = dr["NotificationType"].ToString();
                    logData.NotificationSubTitle = dr["SubTitle"].ToString();
                    logData.ChannelType = dr["ChannelType"].ToString();
                    logData.MobileUrl = dr["MobileUrl"].ToString();
                    logData.ChannelID = dr["ChannelID"].ToString();
                    logData.IsRedirect = dr["IsRedirect"].ToString();
                    logData.InsertedBy = userid;
                    logData.Active = "Y";
                    logData.SubTitle = dr["SubTitle"].ToString();
                    logData.NotificationImage = dr["NotificationImage"].ToString();
                    logData.Link = dr["Link"].ToString();
                    logData.LinkText = dr["LinkText"].ToString();

                    string state = dr["State"].ToString();
                    string city = dr["City"].ToString();
                    // TotalCount grows by every device found for this State and City, whether or
                    // not the send later succeeds.
                    DataSet dsDevices = ctrl.GetActiveDevice2(state, city);
                    TotalCount += dsDevices.Tables[0].Rows.Count;
                    foreach (DataRow drd in dsDevices.Tables[0].Rows)
                    {
                        logData.SendStatus = "";
                        logData.ErrorMsg = "";
                        logData.EmplContDeviceLogID = drd["EmplContDeviceLogID"].ToString();
                        logData.EmplContID = drd["EmplContID"].ToString();
                        logData.DeviceToken = drd["DeviceToken"].ToString();
                        logData.MobilePlatform = drd["MobilePlatform"].ToString();
                        // The log row is inserted before sending so every attempt has an ID;
                        // keeping the returned ID lets UpdateNotificationLog change this same row
                        // afterwards.
                        logData.NotificationLogID = InsertNotificationLog(logData).ToString();

                        // Only title and body reach the device; subtitle, image, link and redirect
                        // values are written to the log only.
                        FcmMessage message = new FcmMessage
                        {
                            message = new FcmMessage.Message
                            {
                                token = logData.DeviceToken,
                                notification = new FcmMessage.Notification
                                {
                                    title = logData.NotificationTitle,
                                    body = logData.NotificationBody

                                }
                            }
                        };
                        mRespon response = null;
                        // A throw here is handled per device: it is logged, the row is marked "N"
                        // with the message, and the loop moves on, so one bad token does not stop
                        // the batch.
                        try
                        {
                            response = TorriVia.Instance.SendNotification(message, 3);
                        }
                        catch (Exception ex)
                        {

                            WLog.WriteLog("Error sending notification to DeviceToken = " + ex.Message, "NotificationError");
                            logData.SendStatus = "N";
                            logData.ErrorMsg = ex.Message;
                            UpdateNotificationLog(logData);
                            continue;
                        }

                        // success is parsed as a number and added, so a reply of "1" adds one and
                        // a null response adds nothing; a non-numeric value would throw into the
                        // outer catch.
                        TotalSendSuccess += response == null ? 0 : Convert.ToInt16(response.success);
                        if (response == null)
                        {
                            WLog.WriteLog("FCM response is null for NotificationLogID: " + logData.NotificationLogID, "NotificationError");
                            logData.SendStatus = "N"; // Mark as failed if response is null
                            logData.ErrorMsg = "FCM response was null";
                        }
                        else if (response.success == "0")
                        {
                            // Only the exact value "0" counts as a failure, and the first result's
                            // error is kept; any other value falls to the success branch.
                            logData.SendStatus = "N";
                            logData.ErrorMsg = response.results[0].error;
                        }
                        else
                        {
                            logData.SendStatus = "Y";
                        }
                        UpdateNotificationLog(logData);
                    }
                    // This runs once per notification after its device loop, even when no device
                    // matched or none succeeded, using the NotificationID set at the top of this
                    // row.
                    UpdateNotificationSendStatus(logData.NotificationID);
                    // ChannelType is compared case-sensitively; any other value updates only the
                    // general notification, and NotificationSourceID is the ID handed to the
                    // matching controller.
                    if (logData.ChannelType == "offer")
                    {
                        OfferNotificationController Offrctrl = new OfferNotificationController();
                        Offrctrl.UpdateNotificationSendStatus(logData.NotificationSourceID);
                    }
                    else if (logData.ChannelType == "event")
                    {
                        EventNotificationController evtCtrl = new EventNotificationController();
                        evtCtrl.UpdateNotificationSendStatus(logData.NotificationSourceID);
                    }
                    else if (logData.ChannelType == "project")
                    {
                        ProjectNotificationController prCtrl = new ProjectNotificationController();
                        prCtrl.UpdateNotificationSendStatus(logData.NotificationSourceID);
                    }
                }
            }
            catch (Exception ex)
            {
                WLog.WriteLog("Error in SendNotification: " + ex.Message, "NotificationError");
                // Logs and send statuses written before the failure stay in place, and the caller
                // receives the exception instead of a count.
                throw;
            }
            // For example, three notifications reaching 4, 0 and 6 devices with 8 successful sends
            // give "8 of 10".
            return TotalSendSuccess.ToString() + " of " + TotalCount.ToString();
        }

        /// <summary>
        /// A null table is reported on the console and still returned, so callers must handle null;
        /// exceptions are written to the console and then rethrown.
        /// </summary>
        public DataTable GetProjectsForCity(string city)
        {
            try
            {
                mNotification obj = new mNotification();
                obj.City = city;
                DataTable dt = objDAL.GetProjects(city);
                if (dt == null)
                {
                    // Log or handle the null DataTable dt
                    Console.WriteLine("DataTable dt is null in GetProjectsForCity method.");
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Log or handle the exception
                Console.WriteLine("Exception occurred in GetProjectsForCity method: " + ex.Message);
                throw;
            }
        }

        public void SaveCPProjectInterest(string notificationID, string isInterested)
        {
            // The flag is fixed at "F", and isInterested is passed through as given.
            objDAL.SaveCPProjectInterest(notificationID, isInterested, "F");
        }

        public DataSet GetProjectInterestReport(string start, string end, string flag)
        {
            mNotification obj = new mNotification();
            obj.StartDate = start;
            obj.EndDate = end;
            // The flag comes from the caller, so one method serves whichever interest report it
            // selects.
            return objDAL.GetProjectInterestReport(obj, flag);
        }
    }
}
