using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace IxneNia.Example
{
    /// <summary>
    /// Plays the ASP.NET host's part outside IIS: the program's folder is the app root and each
    /// thread that calls the library gets a request for http://127.0.0.1/default.aspx. Marked as hosted,
    /// Mono's ASP.NET reads the settings from Web.config in the app root.
    /// </summary>
    public static class AspNetHost
    {
        public static string Root { get; } = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');

        static AspNetHost()
        {
            AppDomain.CurrentDomain.SetData(".appPath", Root + "/");
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            // ASP.NET raises the outgoing connection limit per host (processModel autoConfig); under Mono a response
            // that is never closed keeps its connection busy, so the default of 2 would stall the third call.
            ServicePointManager.DefaultConnectionLimit = 1000;
        }

        public static void BeginRequest()
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("default.aspx", "", new StringWriter()));
        }
    }
}
