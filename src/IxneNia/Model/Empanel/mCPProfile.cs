/*
 * Holds an EmplID's selected cities, team size, average ticket size and answers, all as strings.
 */
namespace IxneNia.Model.Empanel
{
    public class mCPProfile
    {
        public string EmplID { get; set; }
        public string SelectedCities { get; set; }
        public string TeamSize { get; set; }
        public string AvgTicketSize { get; set; }
        public string Answers { get; set; }
    }
}
