using IxneNia.Example;
using MySqlConnector;
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;

namespace IxneNia.Tests
{
    /// <summary>
    /// What the tests share: the config and request set up as the portal's host does, SQL of their own
    /// for rows that have no add call, and read-back from the stand-ins.
    /// </summary>
    public static class TestHost
    {
        public static void Begin()
        {
            AspNetHost.BeginRequest();
        }

        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        public static DataTable Sql(string sql, params object[] nameValues)
        {
            DataTable dt = new DataTable();
            using (MySqlConnection con = new MySqlConnection(ConfigurationManager.ConnectionStrings["IxneNia"].ConnectionString))
            using (MySqlCommand cmd = new MySqlCommand(sql, con))
            {
                for (int i = 0; i < nameValues.Length; i += 2)
                {
                    cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
                }
                new MySqlDataAdapter(cmd).Fill(dt);
            }
            return dt;
        }

        /// <summary>The values of one column, as text.</summary>
        public static string[] Col(DataTable t, string col)
        {
            return t.Rows.Cast<DataRow>().Select(r => r[col].ToString()).ToArray();
        }

        /// <summary>The raw text of every mail the SMTP stand-in holds that was sent to the address.</summary>
        public static string[] MailsTo(string address)
        {
            string dir = Environment.GetEnvironmentVariable("IXNENIA_MAILDIR") ?? "/tmp/ixnenia-run/maildir";
            return Directory.GetFiles(Path.Combine(dir, "new")).Select(File.ReadAllText)
                .Where(m => m.IndexOf(address, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
        }

        /// <summary>What the HTTP stand-in received: "sms" or "fcm".</summary>
        public static JArray StubMessages(string kind)
        {
            using (WebClient client = new WebClient())
            {
                return JArray.Parse(client.DownloadString("http://127.0.0.1:8089/" + kind + "/messages"));
            }
        }
    }
}
