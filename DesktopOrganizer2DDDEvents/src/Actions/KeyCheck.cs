using System.Runtime.InteropServices;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Actions
{
    /// <summary>
    /// The licence check. The native licence library checks a licence and keeps the one saved on
    /// this computer.
    /// </summary>
    public class KeyCheck : IKeyCheck
    {
        public bool InstallationHasValidLicense(string key)
        {
            return CheckLicense(key);
        }

        public void SaveLicenseOnComputer(string licenseHash)
        {
            SaveLicense(licenseHash);
        }

        #region NonAPIBinding
        [DllImport("Desktop.Tech.Register.KeyCheck.dll", EntryPoint = "InstallationHasValidLicense", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool CheckLicense(string value);

        [DllImport("Desktop.Tech.Register.KeyCheck.dll", EntryPoint = "SaveLicenseOnComputer", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SaveLicense(string licenseHash);
        #endregion
    }
}
