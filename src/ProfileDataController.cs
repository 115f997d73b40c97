/*
 * Handles a user's profile: it reads profile data, sends a one-time code for a new contact number,
 * and updates the contact, email, addresses, RERA and GST records through ProfileDataDAL. SendOTP
 * stores the code before sending it by SMS. UpdateContact later sends the code the user entered,
 * together with the old and new numbers and the credentials, under the action "CNFRM_OTP". The
 * update and login methods return the first cell of the first row the DAL gives back, as a string.
 * The class also has its own SMS and SMTP mail helpers.
 */
using IxneNia.CommonUtility;
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using System;
using System.Configuration;
using System.Data;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;

namespace IxneNia.Controller.Empanel
{
    public class ProfileDataController
    {
        /// <summary>
        /// One DAL instance is created with each controller and shared by all of its methods.
        /// </summary>
        ProfileDataDAL objDAL = new ProfileDataDAL();

        /// <summary>
        /// Uses the action "GET_DETAILS"; GetUserProfileDetails differs only by sending
        /// "GET_ALL_DETAILS".
        /// </summary>
        public DataSet GetProfileData(string EmplId)
        {
            mProfileData model = new mProfileData();
            model.EmplId = EmplId;
            return objDAL.GetProfileData(model,"GET_DETAILS");
        }
        public DataSet GetUserProfileDetails(string EmplId)
        {
            mProfileData model = new mProfileData();
            model.EmplId = EmplId;
            return objDAL.GetProfileData(model, "GET_ALL_DETAILS");
        }
        public string SendOTP(string emplContID, string newContact)
        {
            mContactOTP OTP = new mContactOTP();
            // The contact ID is stored in the EmplId field of the code record.
            OTP.EmplId = emplContID;
            // GenerateRandomNo gives 100000..999999, a different range from the one used for login
            // and verification codes.
            OTP.OTPNo = this.GenerateRandomNo().ToString();

            // The code is saved before the SMS is sent, so it is stored even if sending fails. The
            // SMS goes to the new number, and the method returns the gateway reply or an exception
            // message.
            objDAL.InsertOTP(OTP, "OTP");

            mProfileData model = new mProfileData();
            model.EmplId = emplContID;

            string Msg = OTP.OTPNo + " is your OTP for verification. OTP is confidential. For security reasons, DO NOT SHARE THIS OTP WITH ANYONE. Regards, Northwind Homes";
            return this.SendSms(newContact, Msg);
        }

        public string UpdateContact(string emplContID, string vertifyOtp, string newContact, string oldContact, string input_user, string input_pass)
        {
            DataSet ds = objDAL.UpdateContact(emplContID, vertifyOtp, newContact, oldContact, input_user, input_pass, "CNFRM_OTP");
            // The first table must hold at least one row; its first cell, converted to a string,
            // is the result. An empty result throws.
            return ds.Tables[0].Rows[0][0].ToString();
        }
        public DataSet GetUserDetailsForAlert(string emplContID)
        {            
            return objDAL.GetUserDetailsForAlert(emplContID,"ALERT");
        }
        public string UpdateEmail(string emplContID,string newEmail, string input_user, string input_pass)
        {
            DataSet ds = objDAL.UpdateEmail(emplContID, newEmail, input_user, input_pass, "EMAIL");
            return ds.Tables[0].Rows[0][0].ToString();
        }
        /// <summary>
        /// Adds only the entries whose insertflag is set, with one DAL call each under the same
        /// UserId. An empty list does nothing.
        /// </summary>
        public void AddRera(mReraUpdate reraData)
        {
            string UserId = reraData.UserId;
            foreach (mReraDocs row in reraData.list)
            {
                if (row.insertflag)
                {
                    objDAL.AddRera(UserId, row.rerano, row.state, row.reracerti,row.reraExpiryDate);
                }
            }
        }
        public DataSet GetEmplReraGst(string emplContID,string docType)
        {
            DataSet ds = objDAL.GetEmplReraGst(emplContID, docType);
            return ds;
        }
        /// <summary>
        /// Works the same way as AddRera, but for GST entries and without an expiry date.
        /// </summary>
        public void AddGst(mGstUpdate gstData)
        {
            string UserId = gstData.UserId;
            foreach (mGstDocs row in gstData.list)
            {
                if (row.insertflag)
                {
                    objDAL.AddGst(UserId, row.gstno, row.state, row.gstcerti);
                }
            }
        }
        public string ValidateLogin(string emplContID, string input_user, string input_pass)
        {
            DataSet ds = objDAL.ValidateLogin(emplContID, input_user, input_pass, "LOGIN");
            return ds.Tables[0].Rows[0][0].ToString();
        }
       /// <summary>
       /// The country comes last in the parameter list, after the credentials, and is also passed
       /// last to the DAL, after the "COMM_ADDR" code.
       /// </summary>
       public string UpdateCommAddress(string emplContID, string newCommAddress, string newCommCity, string newCommState, string newCommZipPostal, string input_user, string input_pass, string newCommCountry)
        {
            DataSet ds = objDAL.UpdateCommAddress(emplContID, newCommAddress, newCommCity, newCommState, newCommZipPostal, input_user, input_pass, "COMM_ADDR", newCommCountry);
            return ds.Tables[0].Rows[0][0].ToString();
        }
        /// <summary>
        /// Unlike the other updates, this method takes no user name or password; it sends an
        /// address proof value with the action "REG_ADDR".
        /// </summary>
        public string UpdateRegAddress(string emplContID, string newRegAddress, string newRegCountry, string newRegState, string newRegCity, string newRegZipCode, string addrProof)
        {
            DataSet ds = objDAL.UpdateRegAddress(emplContID, newRegAddress, newRegCountry, newRegState, newRegCity, newRegZipCode, addrProof, "REG_ADDR");
            return ds.Tables[0].Rows[0][0].ToString();
        }
        public int GenerateRandomNo()
        {
            int _min = 100000;
            int _max = 999999;
            using (RandomNumberGenerator _rng = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                _rng.GetBytes(bytes);
                uint value = BitConverter.ToUInt32(bytes, 0);
                // The span is 900000, so value % 900000 plus 100000 stays in range. For example,
                // value 1000000 gives 100000 + 100000 = 200000.
                return (int)(_min + value % (uint)(_max - _min + 1));
            }
        }
        /// <summary>
        /// Works like OTPController.SendSMS: it builds a GET URL from the same two app settings and
        /// returns the response body, or the exception message if anything throws.
        /// </summary>
        public string SendSms(string number, string message)
        {
            try
            {
                string msg_key = ConfigurationManager.AppSettings["BUZZIFY_KEY"].ToString();

                string url = ConfigurationManager.AppSettings["BUZZIFY_URL"] + "/V2/http-api.php?apikey=" + msg_key+ "&senderid=northwind&number= " + number + " &message="+ message + "&format=json";

                var request = System.Net.WebRequest.Create(url);
                using (var response = (System.Net.HttpWebResponse)request.GetResponse())
                using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                {
                    var responseData = reader.ReadToEnd();

                    return responseData;
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        /// <summary>
        /// Sends a plain message from FromMail to one recipient through a fixed SMTP host on port
        /// 587, using SSL and the given credentials. Send failures are not caught and reach the
        /// caller. The client is disposed after sending.
        /// </summary>
        public void SendMail(string FromMail, string ToMail, string user, string pass, string subject, string body)
        {
            MailMessage mailMessage = new MailMessage();
            mailMessage.From = new MailAddress(FromMail);
            mailMessage.To.Add(ToMail);
            mailMessage.Subject = subject;
            mailMessage.Body = body;
            using (SmtpClient objSMTPClient = new SmtpClient())
            {
                objSMTPClient.EnableSsl = true;
                objSMTPClient.UseDefaultCredentials = false;
                objSMTPClient.Credentials = new System.Net.NetworkCredential(user, pass);
                objSMTPClient.Host = "smtp.gmail.com";
                objSMTPClient.Port = 587;
                objSMTPClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                objSMTPClient.Send(mailMessage);
            }
        }
    }
}
