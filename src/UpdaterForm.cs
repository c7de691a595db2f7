/*
 * On load, decides whether to update the updater itself, install the client or launch it, taking
 * the first version mismatch it finds. The versions it compares against come from the config
 * server named in the properties file.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace obdeTor
{
    public partial class UpdaterForm : Form
    {
        public static string Arguments;

        public UpdaterForm()
        {
            InitializeComponent();
        }

        private void UpdaterForm_Load(object sender, EventArgs e)
        {
            string message = string.Empty;
            string updaterVersion = GetType().Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;

            // Must run before SetConfig, whose argument is read from the properties this loads;
            // RuleTests shows a T value picks the test server and anything else picks production.
            Utils.GetAppConfigFile();
            Utils.SetConfig(Utils.AppProperties["i2info"]);

            if (VersionChecker.CanUpdate(updaterVersion, Utils.Config.updaterversion, ref message))
            {
                DownloadFile.StartDownloadUpdater(this);
                return;
            }

            string currentVersion = VersionChecker.GetAppVersion("CurrentVersion");
            // A missing recorded version counts as not installed, so the client is downloaded too.
            if (currentVersion == null || VersionChecker.CanUpdate(currentVersion, Utils.Config.version, ref message))
            {
                lblMessage.Text = message;
                DownloadFile.StartDownloadClient(this, Utils.Config);
            }
            else
            {
                Utils.OpenApp((AppDomain.CurrentDomain.BaseDirectory + @"/application/" + Utils.Config.clientexename).Split('/'), Arguments, this);
            }
        }
    }
}
