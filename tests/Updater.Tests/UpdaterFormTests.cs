/*
 * Runs UpdaterForm end to end, as Program does, against a loopback ConfigServer, with real
 * registry keys and a compiled client that logs its arguments. Each test picks versions that send
 * the form down one branch: launch, install, failed install or self-update. Tests run one at a
 * time because they share directories and static state.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.CSharp;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace obdeTor.Tests
{
    // Each job runs the form as Program does, against a config server on 127.0.0.1, from / as the updater's working directory.
    public class UpdaterFormTests : IDisposable
    {
        /// <summary>
        /// The config names the client TestClient with brokerid=21 and no broker, which RuleTests
        /// shows resolves to this key.
        /// </summary>
        private const string Key = @"Software\Classes\TestClientKSS";
        private static readonly string Base = AppDomain.CurrentDomain.BaseDirectory;
        private readonly ConfigServer server = new ConfigServer();

        public UpdaterFormTests()
        {
            foreach (string dir in new[] { "application", "Installer" })
                if (Directory.Exists(Path.Combine(Base, dir))) Directory.Delete(Path.Combine(Base, dir), true);
            // Both server entries point at the same address and i2info=P picks production;
            // clearing AppProperties drops entries left by other tests.
            File.WriteAllText(Path.Combine(Base, "app.properties"), string.Format("i2info.production={0}i2info.ashx\ni2info.test={0}i2info.ashx\ni2info=P\n", server.Url));
            Utils.AppProperties.Clear();
            UpdaterForm.Arguments = "hello world";
            // With the root as the working directory, a path resolved against it misses the base
            // directory, so the form must build its paths from the base directory.
            Directory.SetCurrentDirectory("/");
        }

        public void Dispose()
        {
            server.Dispose();
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
        }

        private static void WriteClient(string exe)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(exe));
            // Compiles the Client.cs in the base directory into an exe that appends its arguments
            // to started.log in its own folder.
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe }, Path.Combine(Base, "Client.cs"));
            Assert.Empty(results.Errors);
        }

        private void Run(string version, string updaterversion, string currentVersion)
        {
            server.Config("/i2info.ashx", version, updaterversion);
            RegistryKey key = Registry.CurrentUser.CreateSubKey(Key);
            if (currentVersion != null) key.SetValue("CurrentVersion", currentVersion);
            Application.Run(new UpdaterForm());
        }

        private static string StartedWith(string dir)
        {
            string log = Path.Combine(Base, dir, "started.log");
            // Polls up to 100 times at 100 ms, about ten seconds; if the log never appears,
            // ReadAllText throws and the test fails.
            for (int i = 0; i < 100 && !File.Exists(log); i++) Thread.Sleep(100);
            return File.ReadAllText(log).Trim();
        }

        [Fact]
        public void Launch_StartsTheInstalledClientWithTheArguments()
        {
            WriteClient(Path.Combine(Base, "application", "TestClient.exe"));
            // Updater 1.0.0 and recorded 1.0.1 both match the server, so neither update runs and
            // the form launches application/TestClient.exe.
            Run("1.0.1", "1.0.0", "1.0.1");
            Assert.Equal("hello world", StartedWith("application"));
        }

        [Theory]
        [InlineData("1.0.0")]
        [InlineData(null)]
        public void Install_UnzipsAndStartsTheClientAndRecordsTheServersVersion(string currentVersion)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            WriteClient(Path.Combine(dir, "TestClient.exe"));
            new FastZip().CreateZip(dir + ".zip", dir, false, null);
            server.Files["/Client.zip"] = File.ReadAllBytes(dir + ".zip");

            Run("1.0.1", "1.0.0", currentVersion);

            Assert.Equal("hello world", StartedWith("application"));
            Assert.False(File.Exists(Path.Combine(Base, "Client.zip")));
            Assert.Equal("1.0.1", Registry.CurrentUser.OpenSubKey(Key).GetValue("CurrentVersion"));
            foreach (Delegate check in ServicePointManager.ServerCertificateValidationCallback.GetInvocationList())
                Assert.False((bool)check.DynamicInvoke(null, null, null, SslPolicyErrors.RemoteCertificateChainErrors));
        }

        [Fact]
        public void Install_WhenTheZipCannotBeDownloaded_SaysSoAndKeepsTheRecordedVersion()
        {
            Exception error = null;
            // Records any unhandled UI-thread exception and ends the message loop, so Run returns
            // instead of hanging.
            ThreadExceptionEventHandler record = (x, y) => { error = y.Exception; Application.ExitThread(); };
            Application.ThreadException += record;
            System.Windows.Forms.Timer dismiss = new System.Windows.Forms.Timer { Interval = 200 };
            // Closes any other open form every 200 ms, so one left open cannot keep Run waiting.
            dismiss.Tick += (x, y) => { foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => !(f is UpdaterForm)).ToList()) box.Close(); };
            dismiss.Start();
            try { Run("1.0.1", "1.0.0", "1.0.0"); }
            finally { dismiss.Dispose(); Application.ThreadException -= record; }

            Assert.Null(error);
            // No Client.zip is served, so the request gets a 404; nothing may be unpacked and the
            // recorded version must stay.
            Assert.False(Directory.Exists(Path.Combine(Base, "application")));
            Assert.Equal("1.0.0", Registry.CurrentUser.OpenSubKey(Key).GetValue("CurrentVersion"));
        }

        [Fact]
        public void SelfUpdate_SavesAndStartsTheInstaller()
        {
            string exe = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exe");
            WriteClient(exe);
            server.Files["/UpdaterSetup.exe"] = File.ReadAllBytes(exe);

            // The server's updater version 1.0.1 differs from the 1.0.0 the other tests treat as
            // current, so the form takes the self-update branch.
            Run("1.0.1", "1.0.1", "1.0.1");

            Assert.True(File.Exists(Path.Combine(Base, "Installer", "UpdaterSetup.exe")));
            Assert.Equal("", StartedWith("Installer"));
        }
    }
}
