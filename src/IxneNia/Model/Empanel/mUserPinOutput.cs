/*
 * Returns a contact's pin as text, together with whether the contact is active.
 */
namespace IxneNia.Model.Empanel
{
    public class mUserPinOutput
    {
        public string userPin { get; set; }
        public bool isUserActive { get; set; }
    }
}
