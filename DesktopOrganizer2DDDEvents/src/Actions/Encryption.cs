/*
 * Exposes a native string transform through IEncryption. Encrypt and Decrypt both pass their input
 * to the same imported routine and return what it writes into the output buffer.
 */
using System.Runtime.InteropServices;
using System.Text;
using DesktopOrganizer2.DDD.Interfaces;
using DesktopOrganizer2.DataModels.Registry;
using System.Net.NetworkInformation;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Actions
{
    public class Encryption : IEncryption
    {
        public string Encrypt(string input)
        {
            // Null or empty input returns empty without calling the native routine.
            if (string.IsNullOrEmpty(input))
                return string.Empty;
            // The capacity is 1024 × 1024 = 1,048,576 characters, which is the buffer size handed
            // to the native routine.
            var output = new StringBuilder(1024 * 1024);
            WeakEncryption(input, output);

            return output.ToString();
        }

        public string Decrypt(string input)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            var output = new StringBuilder(1024 * 1024);
            WeakEncryption(input, output);

            return output.ToString();
        }

        #region NonAPIBinding
        [DllImport("BeltaRo.Register.KeyCheck.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void WeakEncryption(string input, StringBuilder output);
        #endregion
    }
}
