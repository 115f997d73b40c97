/*
 * Tests the SMS and mail one-time code flows of the OTP, EOI and profile controllers. Each test
 * makes a random ten-digit mobile and, where a contact is needed, inserts an EmpanelmentContact
 * row directly. Sent texts are read from TestHost.StubMessages("sms") by number. The code is then
 * parsed from the message or compared with what the controller stored or returned. Verification is
 * checked for the right code and for a wrong one made by changing its digits.
 */
using IxneNia.Controller.Empanel;
using IxneNia.Model.Empanel;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xunit;

namespace IxneNia.Tests
{
    public class OTPTests
    {
        public OTPTests()
        {
            TestHost.Begin();
        }

        static string Mobile()
        {
            // The seed comes from a fresh GUID, so calls in quick succession get different seeds.
            // Next yields 100000000 to 999999998, giving ten digits such as 9123456789.
            return "9" + new Random(Guid.NewGuid().GetHashCode()).Next(100000000, 999999999);
        }

        static JObject Sms(string number)
        {
            // Single throws unless exactly one stub SMS went to the number, so a resend or a
            // repeated number fails the test.
            return (JObject)TestHost.StubMessages("sms").Single(m => (string)m["number"] == number);
        }

        static string Code(string number)
        {
            // Takes the first space-separated word, relying on these messages starting with the
            // code.
            return ((string)Sms(number)["message"]).Split(' ')[0];
        }

        static string Contact(string mobile, string user, string pass)
        {
            // Inserts a contact with the given mobile and login and returns its new ID.
            return TestHost.Sql("INSERT INTO EmpanelmentContact (Name, Mobile, username, password) VALUES ('T', @m, @u, @p); SELECT LAST_INSERT_ID()",
                "@m", mobile, "@u", user, "@p", pass).Rows[0][0].ToString();
        }

        static string Stored(string sql, string id)
        {
            // The SQL must end in the WHERE column name; the ID condition is appended and the
            // first cell is returned.
            return TestHost.Sql(sql + " = @id", "@id", id).Rows[0][0].ToString();
        }

        static mEOI Eoi(string country)
        {
            return new mEOI { CountryCode = country, Mobile = Mobile(), CpName = "Acme Realty", ProjectName = "Lakeview" };
        }

        [Fact]
        public void ContactOtpIsSentBySmsStoredAndVerified()
        {
            OTPController ctrl = new OTPController();
            string mobile = Mobile(), id = Contact(mobile, "u", "p");
            // SendOTP returns the code it generated as an int, and the SMS goes to the mobile
            // prefixed with 91.
            int otp = ctrl.SendOTP(new mEmpanelmentContact { EmplContID = id, EmpanelmentID = "1", Mobile = mobile }, "LOGIN");

            JObject sms = Sms("91" + mobile);
            Assert.Equal("stub-sms-key", (string)sms["apikey"]);
            Assert.Equal("Your verification code is " + otp + " to access the EOI, Walk-in and Show booking detail section.", (string)sms["message"]);
            // The stub message ID must appear in the stored gateway response, tying the log row to
            // the sent SMS.
            Assert.Contains((string)sms["id"], Stored("SELECT response FROM ContactOTPLog WHERE EmplContID", id));
            mOTP existing = ctrl.ExistingOtp(id);
            Assert.Equal(otp.ToString(), existing.pin);
            Assert.Equal("91" + mobile, existing.mobileNumber);
            Assert.True(ctrl.verifyOTP(id, otp.ToString()));
            // otp + 1 is a different code, so verification must fail.
            Assert.False(ctrl.verifyOTP(id, (otp + 1).ToString()));
        }

        [Fact]
        public void OtpMailReachesTheMailbox()
        {
            string address = TestHost.Unique("otp") + "@example.com";
            // SendEmail takes the code as text and mails it to the contact's address, which
            // MailsTo reads back.
            new OTPController().SendEmail("424242", new mEmpanelmentContact { Email = address, Name = "Asha Rao" });

            string mail = TestHost.MailsTo(address).Single();
            Assert.Contains("Dear Asha Rao", mail);
            Assert.Contains("code is 424242", mail);
        }

        [Fact]
        public void LoginPinOtpIsSentAndVerified()
        {
            OTPController ctrl = new OTPController();
            string mobile = Mobile(), id = Contact(mobile, "u", "p");
            // Unlike SendOTP, this sends to the bare mobile without 91 and returns the gateway
            // reply containing the message ID.
            string reply = ctrl.SendLoginPinOTP("1", id, mobile);

            JObject sms = Sms(mobile);
            Assert.Contains((string)sms["id"], reply);
            string otp = Code(mobile);
            Assert.Equal(otp, Stored("SELECT Otp FROM LoginPinOTP WHERE EmplContId", id));
            Assert.True(ctrl.VerifyLoginPinOTP(id, otp));
            // Prefixing a digit makes a wrong code of a different length.
            Assert.False(ctrl.VerifyLoginPinOTP(id, "1" + otp));
        }

        [Fact]
        public void LoginPinOtpPastItsTwoMinutesFails()
        {
            OTPController ctrl = new OTPController();
            string mobile = Mobile(), id = Contact(mobile, "u", "p");
            ctrl.SendLoginPinOTP("1", id, mobile);
            // Moving ExpiresAt one second into the past makes the otherwise correct code fail.
            TestHost.Sql("UPDATE LoginPinOTP SET ExpiresAt = @t WHERE EmplContId = @id", "@t", DateTime.Now.AddSeconds(-1), "@id", id);

            Assert.False(ctrl.VerifyLoginPinOTP(id, Code(mobile)));
        }

        [Fact]
        public void EoiOtpGoesThroughTheDomesticGatewayAndValidates()
        {
            EOIController ctrl = new EOIController();
            mEOI eoi = Eoi("+91");
            // SendOTP writes the code it sent into eoi.OTPNo, which the asserts and ValidateOTP
            // below reuse.
            string reply = ctrl.SendOTP(eoi);

            JObject sms = Sms(eoi.Mobile);
            // A +91 number goes to the domestic gateway under the bare mobile.
            Assert.Equal("domestic", (string)sms["gateway"]);
            Assert.Contains((string)sms["id"], reply);
            Assert.Contains("application is " + eoi.OTPNo + ". Kindly share this code with our authorized channel partner Acme Realty", (string)sms["message"]);
            Assert.Equal("VERIFIED", ctrl.ValidateOTP(eoi));
            // ValidateOTP answers with the words VERIFIED or INVALID rather than a bool.
            Assert.Equal("INVALID", ctrl.ValidateOTP(new mEOI { CountryCode = "+91", Mobile = eoi.Mobile, OTPNo = "1" + eoi.OTPNo }));
        }

        [Fact]
        public void NonIndianEoiNumberGoesToTheInternationalGateway()
        {
            EOIController ctrl = new EOIController();
            mEOI eoi = Eoi("+44");
            string reply = ctrl.SendOTP(eoi);

            // Other country codes keep the prefix before the number and pass the code and partner
            // name as separate otp and var1 fields.
            JObject sms = Sms("+44" + eoi.Mobile);
            Assert.Equal("international", (string)sms["gateway"]);
            Assert.Contains((string)sms["id"], reply);
            Assert.Equal(eoi.OTPNo, (string)sms["otp"]);
            Assert.Equal("Acme Realty", (string)sms["var1"]);
            Assert.Equal("VERIFIED", ctrl.ValidateOTP(eoi));
        }

        [Fact]
        public void ContactNumberChangesOnlyWithTheSmsCode()
        {
            ProfileDataController ctrl = new ProfileDataController();
            string oldMobile = Mobile(), newMobile = Mobile(), user = TestHost.Unique("u"), id = Contact(oldMobile, user, "pw");
            // Without any code the update is refused before an SMS is even sent.
            Assert.Equal("INVALID_OTP", ctrl.UpdateContact(id, null, newMobile, oldMobile, user, "pw"));
            string reply = ctrl.SendOTP(id, newMobile);

            Assert.Contains((string)Sms(newMobile)["id"], reply);
            // A wrong code is refused and leaves the stored number unchanged.
            Assert.Equal("INVALID_OTP", ctrl.UpdateContact(id, "1" + Code(newMobile), newMobile, oldMobile, user, "pw"));
            Assert.Equal(oldMobile, Stored("SELECT Mobile FROM EmpanelmentContact WHERE EmplContID", id));
            Assert.Equal("UPDATED", ctrl.UpdateContact(id, Code(newMobile), newMobile, oldMobile, user, "pw"));
            Assert.Equal(newMobile, Stored("SELECT Mobile FROM EmpanelmentContact WHERE EmplContID", id));
        }
    }
}
