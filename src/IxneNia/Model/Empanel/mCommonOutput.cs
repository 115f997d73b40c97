/*
 * A general result holding a text status and message, an id and a numeric status code.
 */
namespace IxneNia.Model.Empanel
{
    public class mCommonOutput
    {
        public string status { get; set; }
        public string msg { get; set; }
        public string id { get; set; }
        public int statusCode { get; set; }
    }
}
