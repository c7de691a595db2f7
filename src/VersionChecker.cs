using Microsoft.Win32;
using System;

namespace obdeTor
{
    public static class VersionChecker
    {
        public static bool CanUpdate(string clientVer, string latestVer, ref string message)
        {
            Version clientVersion = new Version(clientVer);
            Version latestVersion = new Version(latestVer);

            if (clientVersion != latestVersion)
            {
                message = "New Version is Available Now. Please Update your Application.";
                return true;
            }
            else
            {
                return false;
            }
        }

        public static string GetAppVersion(string key)
        {
            string rName = string.IsNullOrWhiteSpace(Utils.Config.broker) ? Utils.Config.registryname : Utils.Config.broker;
            using (RegistryKey key1 = Registry.CurrentUser.OpenSubKey("Software", true))
            using (RegistryKey key2 = key1.OpenSubKey("Classes", true))
            using (RegistryKey key3 = key2.OpenSubKey(rName, true))
            {
                if (key3 != null)
                {
                    return key3.GetValue(key)?.ToString();
                }
                else
                {
                    return null;
                }
            }
        }

        public static void SetSetting(string version, string key)
        {
            string rName = string.IsNullOrWhiteSpace(Utils.Config.broker) ? Utils.Config.registryname : Utils.Config.broker;
            using (RegistryKey key1 = Registry.CurrentUser.OpenSubKey("Software", true))
            using (RegistryKey key2 = key1.OpenSubKey("Classes", true))
            using (RegistryKey key3 = key2.OpenSubKey(rName, true))
            {
                if (key3 != null)
                {
                    key3.SetValue(key, version);
                }
            }
        }
    }
}
