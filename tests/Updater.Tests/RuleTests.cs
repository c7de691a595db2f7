/*
 * Checks the updater's rules one at a time: reading the properties file, choosing the config
 * server, finding the registry key that holds the installed version, comparing versions, and DES
 * decryption. The tests share static Utils state, so each one sets what it reads.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using Xunit;

namespace obdeTor.Tests
{
    public class RuleTests
    {
        [Fact]
        public void GetAppConfigFile_KeepsEqualsInValuesAndNullForAKeyWithoutOne()
        {
            // The file has a value containing '=', a bare key, a blank line and mixed CRLF and LF
            // endings; url keeps ?a=b, so only the first '=' splits, and the blank line adds no
            // entry, which leaves three.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "app.properties"), "url=http://h/x?a=b\r\nbare\n\ni2info=T\n");
            Utils.AppProperties.Clear();

            Utils.GetAppConfigFile();

            Assert.Equal("http://h/x?a=b", Utils.AppProperties["url"]);
            Assert.Null(Utils.AppProperties["bare"]);
            Assert.Equal("T", Utils.AppProperties["i2info"]);
            Assert.Equal(3, Utils.AppProperties.Count);
        }

        [Fact]
        public void SetConfig_AsksTheTestServerForTAndProductionOtherwise()
        {
            using (ConfigServer server = new ConfigServer())
            {
                server.Config("/test", "2.0.0", "1.0.0");
                server.Config("/production", "1.0.0", "1.0.0");
                Utils.AppProperties["i2info.test"] = server.Url + "test";
                Utils.AppProperties["i2info.production"] = server.Url + "production";

                Utils.SetConfig("T");
                Assert.Equal("2.0.0", Utils.Config.version);
                Utils.SetConfig("P");
                Assert.Equal("1.0.0", Utils.Config.version);
            }
        }

        [Theory]
        [InlineData(null, "user=a;brokerid=21", "TestClientKSS")]
        [InlineData(null, "user=a", "TestClient")]
        [InlineData("Broker", "brokerid=21", "Broker")]
        public void GetAppVersion_ReadsTheKeyNamedByBrokerElseByClientAndBrokerId(string broker, string clientargs, string key)
        {
            // Traced from the data: with no broker, TestClient becomes TestClientKSS when
            // clientargs include brokerid=21 and stays TestClient otherwise; a broker name is used
            // as the key as it stands.
            Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + key).SetValue("CurrentVersion", "9.9");
            try
            {
                Utils.Config = new Utils.AppConfig { clientname = "TestClient", clientargs = clientargs, broker = broker };
                Assert.Equal("9.9", VersionChecker.GetAppVersion("CurrentVersion"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\" + key);
            }
        }

        [Theory]
        [InlineData("1.0.0", "1.0.0", false)]
        [InlineData("1.0.1", "1.0.0", true)]
        [InlineData("1.0.0.0", "1.0.0", true)]
        public void CanUpdate_HoldsWhenTheVersionsDiffer(string clientVer, string latestVer, bool expected)
        {
            string message = null;
            Assert.Equal(expected, VersionChecker.CanUpdate(clientVer, latestVer, ref message));
            Assert.Equal(expected, message != null);
        }

        [Fact]
        public void DecryptDES_ReadsWhatDESWroteUnderTheSameKeyAndRefusesAnEmptyString()
        {
            // The eight-character key gives the eight bytes that DES needs, and it also serves as
            // the IV, so the test passes only if DecryptDES does the same.
            byte[] key = Encoding.Default.GetBytes("k3y-8chr");
            byte[] plain = Encoding.UTF8.GetBytes("secret=1");
            byte[] crypted = new DESCryptoServiceProvider().CreateEncryptor(key, key).TransformFinalBlock(plain, 0, plain.Length);

            Assert.Equal("secret=1", Encryption.DecryptDES(Convert.ToBase64String(crypted), "k3y-8chr"));
            Assert.Throws<ArgumentNullException>(() => Encryption.DecryptDES("", "k3y-8chr"));
        }
    }
}
