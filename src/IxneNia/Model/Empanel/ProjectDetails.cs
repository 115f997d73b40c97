/*
 * Holds one project's name, numeric ProjectId, ProjectSFID string and whether EOI is enabled.
 */
namespace IxneNia.Model.Empanel
{
    public class ProjectDetails
    {
        public string ProjectName { get; set; }
        public int ProjectId { get; set; }
        public string ProjectSFID { get; set; }
        public bool EoiEnabled { get; set; }
    }
}
