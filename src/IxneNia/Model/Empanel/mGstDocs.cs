/*
 * One GST entry per state: the number, certificate, status, owning emplid and an insertflag bool.
 */
namespace IxneNia.Model.Empanel
{
    public class mGstDocs
    {
        public string state { get; set; }
        public string gstno { get; set; }
        public string gstcerti { get; set; }
        public string status { get; set; }
        public string emplid { get; set; }
        public bool insertflag { get; set; }
    }
}
