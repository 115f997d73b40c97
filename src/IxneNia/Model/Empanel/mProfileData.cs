/*
 * Wraps a single EmplId string.
 */
namespace IxneNia.Model.Empanel
{
    public class mProfileData
    {
        public string EmplId { get; set; }
    }
}
