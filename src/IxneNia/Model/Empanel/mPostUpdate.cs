/*
 * One app version entry per app, build type and device type. The tests expect 1.10 to rank above
 * 1.9, so AppVersion is not compared as plain text.
 */
namespace IxneNia.Model.Empanel
{
    public class mPostUpdate
    {
        public string Id { get; set; }
        public string AppName { get; set; }
        public string BuildType { get; set; }
        public string DeviceType { get; set; }
        public string AppVersion { get; set; }
        public string Message { get; set; }
    }
}
