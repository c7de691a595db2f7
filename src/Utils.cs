/*
 * Holds the shared configuration and the steps that obtain it. The i2info endpoints go into
 * AppProperties, either the two built-in ones or entries parsed from app.properties. SetConfig
 * then picks the test or production endpoint, fetches its XML and maps it onto the static Config,
 * which other code reads for download URLs, file names and registry names. Both filling methods
 * use Dictionary.Add, so loading the same key twice throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace obdeTor
{
    public static class Utils
    {
        private static readonly string production = @"https://203.0.113.76/i2infoapi/i2info.ashx";

        private static readonly string test = @"https://203.0.113.75/i2infoapi/i2info.ashx";

        public static Dictionary<string, string> AppProperties { get; set; } = new Dictionary<string, string>();

        public static AppConfig Config;

        public static void GetAppConfig()
        {
            AppProperties.Add("i2info.production", production);
            AppProperties.Add("i2info.test", test);
        }

        public static void GetAppConfigFile()
        {
            try
            {
                using (StreamReader reader = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + @"/app.properties"))
                {
                    string content = reader.ReadToEnd();
                    string[] lines = content.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var item in lines)
                    {
                        string[] prop = item.Split(new string[] { "=" }, StringSplitOptions.None);
                        if (prop.Length > 2)
                        {
                            List<string> otherValue = new List<string>();
                            for (int i = 0; i < prop.Length; i++)
                            {
                                if (i > 0) otherValue.Add(prop[i]);
                            }
                            AppProperties.Add(prop[0], string.Join("=", otherValue));
                        }
                        else AppProperties.Add(prop[0], prop.Length == 2 ? prop[1] : null);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public static void OpenApp(string[] path, string args, Form form)
        {
            string convPath = Path.Combine(path);
            if (File.Exists(convPath))
            {
                System.Diagnostics.Process.Start(convPath, args);
                form.Close();
            }
            else
            {
                // The form stays open here so the download's progress bar and completion handler
                // can still use it.
                DownloadFile.StartDownloadClient(form, Config);
            }
        }

        public static void SetConfig(string i2info)
        {
            // Any flag other than "T" selects production. The call blocks on .Result, and a null
            // Config from a failed fetch ends the process with exit code 1.
            Config = i2InfoApplicationConfig(AppProperties[i2info == "T" ? "i2info.test" : "i2info.production"]).Result;
            if (Config == null) Environment.Exit(1);
        }

        public static async Task<AppConfig> i2InfoApplicationConfig(string i2infoPath)
        {
            using (HttpClient client = new HttpClient())
            {
                try
                {
                    ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    HttpResponseMessage response = await client.GetAsync(i2infoPath + "?device=S").ConfigureAwait(false);
                    // Any non-200 status, and any exception raised inside this try, including XML
                    // mapping errors, shows the same message and yields null.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        string xml = await response.Content.ReadAsStringAsync();
                        return i2InfoConvertXmlToObject(xml);
                    }
                    MessageBox.Show("Cannot Connect to Config Server.");
                    return null;
                }
                catch
                {
                    MessageBox.Show("Cannot Connect to Config Server.");
                    return null;
                }
            }
        }

        /// <summary>
        /// Expects a "result" root element. For each public settable property of AppConfig it reads
        /// the "value" attribute of the child element with the same case-sensitive name, so
        /// &lt;version value="2.1.0"/&gt; sets version to "2.1.0". Computed properties have no
        /// setter and are skipped, and missing elements keep their defaults, such as updaterversion
        /// "1.0.0".
        /// </summary>
        private static AppConfig i2InfoConvertXmlToObject(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities in the response are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlNode xmlNode = doc.SelectSingleNode("result");

            AppConfig appConfig = new AppConfig();
            foreach (var property in appConfig.GetType().GetProperties())
            {
                XmlNode node = xmlNode.SelectSingleNode(property.Name);
                if (node != null)
                    if (property.SetMethod != null) property.SetValue(appConfig, node.Attributes["value"].Value);
            }

            return appConfig;
        }

        public class AppConfig
        {
            public string version { get; set; }
            public string updaterurl { get; set; }
            public string updatername { get; set; }
            public string clienturl { get; set; }
            public string clientzipname { get { return clienturl.Split('/').ToList().LastOrDefault(); } }
            public string clientname { get; set; }
            public string clientexename { get { return clientname + ".exe"; } }
            public string clientargs { get; set; }
            public string registryname
            {
                get
                {
                    // Uses the first ';'-separated argument that contains "brokerid", so
                    // clientargs "mode=1;brokerid=7" with clientname "Trade" gives
                    // "TradeVALBENIX". A null clientargs throws here.
                    string[] args = clientargs.Split(';');
                    string match = args.ToList().Find(x => x.Contains("brokerid"));
                    if (!string.IsNullOrEmpty(match))
                    {
                        string[] pair = match.Split('=');
                        if (pair.Length == 2)
                        {
                            EnumBroker brk = (EnumBroker)Enum.Parse(typeof(EnumBroker), pair[1]);
                            return clientname + brk.ToString();
                        }
                    }
                    return clientname;
                }
            }

            public string broker { get; set; }

            public string updaterversion { get; set; } = "1.0.0";
        }
    }
}
