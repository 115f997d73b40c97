/*
 * OTP record for an EmplId and EmplContId's mobile number. Its expiry, creation and update times
 * are held as DateTime rather than text.
 */
using System;

namespace IxneNia.Model.Empanel
{
    public class mLPinOTP
    {
        public string EmplId { get; set; }
        public string EmplContId { get; set; }
        public string MobileNo { get; set; }
        public string Otp { get; set; }
        public DateTime ExpiresAt { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}
