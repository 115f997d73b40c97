/*
 * Creates a four-digit one-time code for an EOI request, stores it through EOIDAL, and sends it by
 * SMS. Numbers with country code "+91" go through one gateway and all others through another, and
 * both use a plain HTTP GET. Each send returns the response body as a string, or the exception
 * message if the call failed. ValidateOTP later checks a submitted code against what was stored.
 */
using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security.Cryptography;

namespace IxneNia.Controller.Empanel
{
    public class EOIController
    {
        private readonly EOIDAL objDAL = new EOIDAL();

        public string SendOTP(mEOI obj)
        {
            // InsertOTP runs before either send, so the code is saved even when the SMS fails
            // afterwards; the string always has four digits because the generator's range starts
            // at 1000.
            obj.OTPNo = GenerateRandomNo().ToString();
            objDAL.InsertOTP(obj, "OTP");
            string message = "Dear Customer, Your OTP to access EOI application is " + obj.OTPNo + ". Kindly share this code with our authorized channel partner " + obj.CpName + " to confirm your interest in Caldebex " + obj.ProjectName + ". Regards, Caldebex properties limited";
            // This is an exact string match, so any other value, including null or "91" without
            // the plus, takes the international path.
            if(obj.CountryCode=="+91") 
            return SendSms(obj.Mobile, message);
            else return SendSmsInternational(obj);
        }

        /// <summary>
        /// The built text message is not used on this path: the URL carries the country code joined
        /// to the number, the OTP, and CpName as a query variable.
        /// </summary>
        private string SendSmsInternational(mEOI obj)
        {
            try
            {
                string url = ConfigurationManager.AppSettings["TWOFACTOR_URL"] + "/API/V1/YOUR_2FACTOR_API_KEY/SMS/" + obj.CountryCode + obj.Mobile + "/" + obj.OTPNo + "/CP App otp v2?var1="+ obj.CpName;
                WebRequest request = WebRequest.Create(url);

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                // Failures come back as text rather than exceptions, so callers get a string
                // either way and cannot tell a gateway reply from an error by its type.
                return e.Message;
            }
        }

        public int GenerateRandomNo()
        {
            int _min = 1000;
            int _max = 9999;
            using (RandomNumberGenerator _rdm = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                _rdm.GetBytes(bytes);
                // The modulo by 9000 maps any 32-bit value into 0..8999, so the result spans
                // 1000..9999; for example 12345 % 9000 = 3345, which gives 4345.
                return _min + (int)(BitConverter.ToUInt32(bytes, 0) % (uint)(_max - _min + 1));
            }
        }

        public string SendSms(string number, string message)
        {
            try
            {
                // A missing BUZZIFY_KEY setting makes ToString throw here, inside the try, so the
                // caller receives the exception message instead of a gateway reply.
                string apiKey = ConfigurationManager.AppSettings["BUZZIFY_KEY"].ToString();
                string url = ConfigurationManager.AppSettings["BUZZIFY_URL"] + "/V2/http-api.php?apikey=" + apiKey + "&senderid=caldebex&number= " + number + " &message=" + message + "&format=json";
                WebRequest request = WebRequest.Create(url);

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public string ValidateOTP(mEOI  obj)
        {
            // The "VERIFY_OTP" flag selects the check in the DAL, and its string result is passed
            // back unchanged.
            return objDAL.ValidateOTP(obj, "VERIFY_OTP");
        }
    }
}
