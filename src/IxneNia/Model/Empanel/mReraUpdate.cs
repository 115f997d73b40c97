/*
 * Batches RERA document entries under one UserId. The list starts empty.
 */
using System.Collections.Generic;

namespace IxneNia.Model.Empanel
{
    public class mReraUpdate
    {
        public string UserId { get; set; }
        public List<mReraDocs> list { get; set; } = new List<mReraDocs>();
    }
}
