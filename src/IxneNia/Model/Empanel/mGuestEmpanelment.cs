/*
 * Guest sign-up details: name, mobile, email, state and a ProjectId, all as strings.
 */
namespace IxneNia.Model.Empanel
{
    public class mGuestEmpanelment
    {
        public string Name { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string State { get; set; }
        public string ProjectId { get; set; }
    }
}
