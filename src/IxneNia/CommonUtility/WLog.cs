using System;
using System.Configuration;
using System.IO;

namespace IxneNia.CommonUtility
{
    /// <summary>
    /// Appends a line to logName.log in the folder the LogPath setting names (relative to the
    /// application's base folder unless rooted).
    /// </summary>
    public static class WLog
    {
        private static readonly object sync = new object();

        public static void WriteLog(string message, string logName)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["LogPath"]);
            Directory.CreateDirectory(folder);
            lock (sync)
            {
                File.AppendAllText(Path.Combine(folder, logName + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
        }
    }
}
