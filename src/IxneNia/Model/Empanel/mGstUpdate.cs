/*
 * Batches GST document entries under one UserId. The list starts empty.
 */
using System.Collections.Generic;

namespace IxneNia.Model.Empanel
{
    public class mGstUpdate
    {
        public string UserId { get; set; }
        public List<mGstDocs> list { get; set; } = new List<mGstDocs>();
    }
}
