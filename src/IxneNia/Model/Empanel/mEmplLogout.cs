/*
 * Names the EmplContID and device token that a logout applies to.
 */
namespace IxneNia.Model.Empanel
{
    public class mEmplLogout
    {
        public string EmplContID { get; set; }
        public string DeviceToken { get; set; }
    }
}
