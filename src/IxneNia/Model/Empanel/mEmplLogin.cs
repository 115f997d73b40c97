/*
 * The username and password pair submitted for a contact login.
 */
namespace IxneNia.Model.Empanel
{
    public class mEmplLogin
    {
        public string username { get; set; }
        public string password { get; set; }
    }
}
