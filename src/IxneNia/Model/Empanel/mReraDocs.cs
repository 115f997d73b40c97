/*
 * One RERA entry for an emplid in a state, with its number, certificate, file name, status,
 * insertflag and expiry date. The ReraDocs list lets the same type carry a batch, and it starts
 * empty.
 */
using System.Collections.Generic;

namespace IxneNia.Model.Empanel
{
    public class mReraDocs
    {
        public List<mReraDocs> ReraDocs { get; set; } = new List<mReraDocs>();
        public string state { get; set; }
        public string rerano { get; set; }
        public string reracerti { get; set; }
        public string fileName { get; set; }
        public string status { get; set; }
        public string emplid { get; set; }
        public bool insertflag { get; set; }
        public string reraExpiryDate { get; set; }
    }
}
