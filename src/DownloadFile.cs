/*
 * Downloads either the client archive or the updater executable into the application's base
 * directory, then launches what it fetched and closes the given form. On the client path,
 * StartDownloadClient's progress handler drives the form's "pgb" bar. Its completion handler
 * extracts the zip into "application", starts the client through Utils.OpenApp, deletes the
 * archive and records the new version in the registry. Both paths read their URLs and file names
 * from Utils.Config, so Utils.SetConfig must have filled it first.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace obdeTor
{
    public static class DownloadFile
    {
        public static void StartDownloadClient(Form form, Utils.AppConfig config)
        {
            ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            WebClient client = new WebClient();
            // Only the form's direct children are searched, and First throws if no control named
            // "pgb" exists there.
            ProgressBar pgb = (ProgressBar)form.Controls.Find("pgb", false).First();
            client.DownloadFileCompleted += (x, y) => DownloadComplete(x, y, form, Utils.Config.clientzipname, config);
            client.DownloadProgressChanged += (x, y) => DownloadProgress(x, y, pgb);
            // The archive is saved under the last path segment of clienturl, which is the same
            // name DownloadComplete later extracts and deletes.
            client.DownloadFileAsync(new Uri(Utils.Config.clienturl), AppDomain.CurrentDomain.BaseDirectory + @"/" + Utils.Config.clientzipname);
        }

        private static void DownloadComplete(object obj, AsyncCompletedEventArgs args, Form form, string fileName, Utils.AppConfig config)
        {
            if (args.Cancelled || args.Error != null)
            {
                MessageBox.Show("Cannot Download Client.");
                form.Close();
                return;
            }

            FastZip unzipFile = new FastZip();
            unzipFile.ExtractZip(AppDomain.CurrentDomain.BaseDirectory + @"/" + fileName, AppDomain.CurrentDomain.BaseDirectory + @"/application", null);

            // Splitting on '/' and recombining with Path.Combine merges the mixed separators, so a
            // base directory of "C:\app\" gives "C:\app\application\Client.exe". If that file is
            // missing, OpenApp starts another client download instead of launching.
            Utils.OpenApp((AppDomain.CurrentDomain.BaseDirectory + @"/application/" + Utils.Config.clientexename).Split('/'), UpdaterForm.Arguments, form);

            var file = new System.IO.FileInfo(AppDomain.CurrentDomain.BaseDirectory + @"/" + fileName);
            if (file.Exists && file.Length > 0) file.Delete();

            // The version is written only after the launch attempt, and the registry key must
            // already exist or nothing is stored.
            VersionChecker.SetSetting(config.version, "CurrentVersion");
            form.Close();
        }

        private static void DownloadProgress(object obj, DownloadProgressChangedEventArgs args, ProgressBar pgb)
        {
            pgb.Value = args.ProgressPercentage;
        }

        public static void StartDownloadUpdater(Form form)
        {
            if (!System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + @"/Installer")) System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + @"/Installer");

            WebClient client = new WebClient();
            client.DownloadFileCompleted += (x, y) => DownloadUpdaterComplete(x, y, form);
            client.DownloadFileAsync(new Uri(Utils.Config.updaterurl), AppDomain.CurrentDomain.BaseDirectory + @"/Installer/" + Utils.Config.updatername);
        }

        private static void DownloadUpdaterComplete(object obj, AsyncCompletedEventArgs args, Form form)
        {
            if (args.Cancelled || args.Error != null)
            {
                MessageBox.Show("Cannot Download Updater.");
                form.Close();
                return;
            }

            Utils.OpenApp((AppDomain.CurrentDomain.BaseDirectory + @"/Installer/" + Utils.Config.updatername).Split('/'), null, form);
            form.Close();
        }
    }
}
