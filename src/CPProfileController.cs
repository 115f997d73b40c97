using IxneNia.DAL.Empanel;
using IxneNia.Model.Empanel;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Collections.Generic;
using System.Configuration;

namespace IxneNia.Controller.Empanel
{
    /// <summary>
    /// Partner profile operations. Most calls forward a fixed flag to the data layer, but the
    /// profiling report takes the caller's flag.
    /// </summary>
    public class CPProfileController
    {
        private CPProfileDAL objDal = new CPProfileDAL();

        public DataSet SaveCPProfile(mCPProfile mCPProfile)
        {
            DataSet result = objDal.SaveCPProfile(mCPProfile, "A");
            return result;
        }

        public DataSet GetCPProfile(string emplID)
        {
            DataSet result = objDal.GetCPProfile(emplID, "B");
            return result;
        }

        public DataSet GetCities()
        {
            DataSet result = objDal.GetCities("C");
            return result;
        }

        public DataSet GetData(string selectedCities, string teamSize, string avgTicketSize)
        {
            DataSet result = objDal.GetData(selectedCities, teamSize, avgTicketSize, "D");
            return result;
        }

        /// <summary>
        /// The flag passes straight through, so its meaning is set by the data layer.
        /// </summary>
        public DataSet GetCPProfilingReport(string flag)
        {
            DataSet result = objDal.GetCPProfilingReport(flag);
            return result;
        }

        /// <summary>
        /// Reads the questionnaire file on every call and returns all of it or a short version. The
        /// method needs a live HTTP request, because HttpContext.Current is null outside one.
        /// </summary>
        public List<object> GetQuestions(string version)
        {
            // Construct the full path to the JSON file
            string HttpRootPath = HttpContext.Current.Server.MapPath("~").ToString() + "/";
            // The folder comes from the CPProfilePhysicalPath app setting and the file name is
            // fixed. If the setting is missing, Path.Combine throws.
            string strRootPath = Path.Combine(HttpRootPath, ConfigurationManager.AppSettings["CPProfilePhysicalPath"], "CPProfiling.json");

            // Check if the file exists
            if (File.Exists(strRootPath))
            {
                // Read the JSON file content
                string jsonContent = File.ReadAllText(strRootPath);

                // Deserialize the JSON content into a List<object>
                List<object> allQuestions = JsonConvert.DeserializeObject<List<object>>(jsonContent);

                // Check the value of the version parameter
                if (version == "New")
                {
                    // If version is "New", return the full list of questions
                    return allQuestions;
                }
                else if (version == "Old")
                {
                    // If version is "Old", filter the list based on the 'inputId' property
                    List<object> filteredQuestions = allQuestions
                        .Where(q => (bool)(((dynamic)q).inputId == 4 || ((dynamic)q).inputId == 5))
                        .ToList();

                    // The short version keeps only the entries whose inputId is 4 or 5. Comparing
                    // through dynamic fails on an entry that has no inputId property.
                    return filteredQuestions;
                }
                else
                {
                    // Handle unsupported version values
                    throw new Exception("Invalid version specified.");
                }
            }
            else
            {
                // Handle the case when the file is not found
                throw new Exception("File not found.");
            }
        }

    }


}
