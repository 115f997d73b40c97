/*
 * Links an EmplContID to a device token and mobile platform, with a state and city, under its own
 * log id. All fields are strings.
 */
namespace IxneNia.Model.Empanel
{
    public class mEmplContDeviceLog
    {
        public string EmplContDeviceLogID { get; set; }
        public string EmplContID { get; set; }
        public string DeviceToken { get; set; }
        public string MobilePlatform { get; set; }
        public string State { get; set; }
        public string City { get; set; }
    }
}
