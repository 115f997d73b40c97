/*
 * Pairs a project id and a project name, both held as strings.
 */
namespace IxneNia.Model.Empanel
{
    public class mCPEOI
    {
        public string ProjectId { get; set; }
        public string ProjectName { get; set; }
    }
}
