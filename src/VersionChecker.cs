/*
 * Compares version strings, and reads or writes per-application values under
 * HKEY_CURRENT_USER\Software\Classes. The key is named by Config.broker, or by Config.registryname
 * when broker is blank.
 */
using Microsoft.Win32;
using System;

namespace obdeTor
{
    public static class VersionChecker
    {
        /// <summary>
        /// Any difference counts, so an older latest version also returns true, and message is
        /// changed only in that case. Both strings must parse as System.Version, or the constructor
        /// throws.
        /// </summary>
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

        public static string GetAppVersion(string valueName)
        {
            string registryName = string.IsNullOrWhiteSpace(Utils.Config.broker) ? Utils.Config.registryname : Utils.Config.broker;
            using (RegistryKey softwareKey = Registry.CurrentUser.OpenSubKey("Software", true))
            using (RegistryKey classesKey = softwareKey.OpenSubKey("Classes", true))
            using (RegistryKey appKey = classesKey.OpenSubKey(registryName, true))
            {
                if (appKey != null)
                {
                    // Returns null both when the key is absent and when the value is missing.
                    return appKey.GetValue(valueName)?.ToString();
                }
                else
                {
                    return null;
                }
            }
        }

        public static void SetSetting(string version, string valueName)
        {
            string registryName = string.IsNullOrWhiteSpace(Utils.Config.broker) ? Utils.Config.registryname : Utils.Config.broker;
            using (RegistryKey softwareKey = Registry.CurrentUser.OpenSubKey("Software", true))
            using (RegistryKey classesKey = softwareKey.OpenSubKey("Classes", true))
            using (RegistryKey appKey = classesKey.OpenSubKey(registryName, true))
            {
                // An absent key is not created, so nothing is stored until that key exists.
                if (appKey != null)
                {
                    appKey.SetValue(valueName, version);
                }
            }
        }
    }
}
