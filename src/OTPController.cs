/*
 * Creates six-digit verification codes, sends them by SMS or email, records them through OTPDAL
 * and checks the codes that users enter. SendOTP and SendLoginPinOTP each draw a code from
 * GenerateOtp, try to send it with SendSMS and then store it. The code is saved even when sending
 * fails. The two flows use different DAL calls: Call_SP_OTP with action codes "A" to "C", and
 * OTP_Details with "A" and "B". Both checks succeed only when the first returned row has Msg equal
 * to "Y".
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using IxneNia.CommonUtility;
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using System.Configuration;
using System.Data;
using IxneNia.Model.Master;
using IxneNia.Controller.Master;

namespace IxneNia.Controller.Empanel
{
    public class OTPController
    {
        OTPDAL objDAL = new OTPDAL();
        /// <summary>
        /// SendOTP puts the code between these two fixed parts to form the SMS text.
        /// </summary>
        string MessageText1 = "Your verification code is ";
        string MessageText2 = " to access the EOI, Walk-in and Show booking detail section.";
        public int SendOTP(mEmpanelmentContact emp,string OTPAction)
        {
            // The dialled and stored number is the contact's mobile with "91" put in front.
            string receiptMobNo = "91"+ emp.Mobile;
            int Otp = GenerateOtp();
            string Msg = this.MessageText1 + Otp.ToString() + this.MessageText2;
            string response = SendSMS(Otp, receiptMobNo, Msg);
            
            mOTP model = new mOTP();
            model.SMSmessage = Msg;
            model.mobileNumber = receiptMobNo;
            model.actionCode = OTPAction;
            model.response = response;
            model.EmplContID = emp.EmplContID;
            model.EmpanelmentID = emp.EmpanelmentID;
            model.pin = Otp.ToString();

            // The record is written after the SMS attempt, so model.response holds either the
            // gateway reply or an exception message. The code is also returned to the caller as an
            // int.
            objDAL.Call_SP_OTP(model, "A");
            return Otp;
        }

        /// <summary>
        /// Builds a GET URL from two app settings plus the number and the message, then returns the
        /// response body. Any exception, including a missing setting or a network failure, is
        /// caught and its message is returned instead, so success and failure both come back as
        /// plain strings.
        /// </summary>
        public string SendSMS(int OTP, string receiptMobNo, string Msg)
        {
            try
            {
                string url = "";
                string msg_key = ConfigurationManager.AppSettings["BUZZIFY_KEY"].ToString();
                url = ConfigurationManager.AppSettings["BUZZIFY_URL"] + "/V2/http-api.php?apikey="+ msg_key + "&senderid=northwind&number=" + receiptMobNo + "&message=" + Msg + "&format=json";
                var request = WebRequest.Create(url);
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    var responseData = reader.ReadToEnd();
                    return responseData;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public void SendEmail(string OTP, mEmpanelmentContact emp)
        {
            MailTemplateController objMailCtrl = new MailTemplateController();
            mMailTemplate objmail = new mMailTemplate();

            // When no template has the code "OTP", the method returns without sending anything and
            // without raising an error.
            objmail=objMailCtrl.GetMailTempleteByCode("OTP");

            if (objmail != null)
            {
                EmailService objEmailService = new EmailService();
                objEmailService.properties.AddToEmail(emp.Email, emp.Name);

                string body = objmail.Body;
                // The template's #EmpanelmentName# and #VERCODE# placeholders are replaced with
                // the contact's name and the code. The subject is used exactly as stored.
                body = body.Replace("#EmpanelmentName#", emp.Name);
                body = body.Replace("#VERCODE#", OTP);
                objEmailService.properties.MailBody = body;
                objEmailService.properties.MailSubject = objmail.Subject;
                objEmailService.SendMail();
            }
        }

        public mOTP ExistingOtp(string EmplContID)
        {
            mOTP model = new mOTP();
            model.EmplContID = EmplContID;
            DataSet ds = objDAL.Call_SP_OTP(model,"B");
            // Only the first row is read. With no rows the method returns null, so callers must
            // check for null before using the result.
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                model.pin = dr["pin"].ToString();
                model.mobileNumber = dr["mobileNumber"].ToString();
                model.SMSmessage = dr["SMSmessage"].ToString();
                
                return model;
            }
            return null;
        }


        public bool verifyOTP(string EmplContID, string pin)
        {
            mOTP model = new mOTP();
            model.EmplContID = EmplContID;
            model.pin = pin;
            DataSet ds = objDAL.Call_SP_OTP(model, "C");
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
               
                if( dr["Msg"].ToString()=="Y")
                {                   
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }


        /// <summary>
        /// The result lies in 111111..999999.
        /// </summary>
        public int GenerateOtp()
        {
            int min = 111111;
            int max = 999999;
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                rng.GetBytes(bytes);
                uint value = BitConverter.ToUInt32(bytes, 0);
                // value % 888889 lies in 0..888888, and adding 111111 shifts it into range. For
                // example, value 1000000 gives 1000000 % 888889 = 111111, so the code is 222222.
                return (int)(min + value % (uint)(max - min + 1));
            }
        }


        public string SendLoginPinOTP(string EmplId, string EmplContId, string MobileNo)
        {
            int Otp = GenerateOtp();
            string receiptMobNo = "91" + MobileNo;

            string Msg = Otp.ToString() + " is your OTP for verification. OTP is confidential. For security reasons, DO NOT SHARE THIS OTP WITH ANYONE. Regards, Northwind Homes";

            string response = SendSMS(Otp, MobileNo, Msg);
            mLPinOTP model = new mLPinOTP();
            model.EmplId = EmplId;
            model.EmplContId = EmplContId;
            model.MobileNo = receiptMobNo;
            model.Otp = Otp.ToString();
            // The login code is stored as valid for two minutes from the local time at which it
            // was sent.
            model.ExpiresAt = DateTime.Now.AddMinutes(2);
            model.CreateDate = DateTime.Now;
            model.UpdatedAt = DateTime.Now;
            objDAL.OTP_Details(model, "A");
            return response;
        }

        public bool VerifyLoginPinOTP(string EmplContId, string Otp)
        {
            mLPinOTP model = new mLPinOTP();
            model.EmplContId = EmplContId;
            model.Otp = Otp;

            // The current local time travels in ExpiresAt for the "B" check. The method returns
            // true only when the first row's Msg reads "Y"; an empty table gives false.
            model.ExpiresAt = DateTime.Now;

            DataSet ds = objDAL.OTP_Details(model, "B");
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];

                if (dr["Msg"].ToString() == "Y")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

    }
}
