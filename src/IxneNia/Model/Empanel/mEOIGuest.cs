/*
 * Pairs ProjectId and ProjectName strings, in the same shape as mCPEOI.
 */
namespace IxneNia.Model.Empanel
{
    public class mEOIGuest
    {
        public string ProjectId { get; set; }
        public string ProjectName { get; set; }
    }
}
