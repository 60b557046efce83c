/*
 * Shows the Windows credential prompt from credui.dll and turns what the user enters into a
 * System.Net.NetworkCredential. GetCredentials fills a CREDUI_INFO with the current language's
 * window title and the server text, then calls CredUIPromptForWindowsCredentials. On success it
 * unpacks the returned buffer into user name, domain and password builders. Callers receive an
 * empty credential whenever the prompt does not succeed or unpacking fails, and the returned
 * buffer is wiped and freed in every case.
 */
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DesktopOrganizer2.Controls.Credentials
{
    /// <summary>
    /// http://pinvoke.net/default.aspx/credui/CredUIPromptForCredentials.html
    /// https://stackoverflow.com/questions/55019079/allow-anonymous-read-before-login-in-windows-credential-dialogue
    /// </summary>
    public class CredentialsPrompt
    {
        /// <summary>
        /// This is captured once, when the type is first used, from
        /// LanguageProvider.CurrentLanguage; the prompt caption reads its WindowTitle.
        /// </summary>
        protected static readonly ILanguage TextProvider;

        static CredentialsPrompt()
        {
            TextProvider = LanguageProvider.CurrentLanguage;
        }

        /// <summary>
        /// Show the NETWORK credentials dialog.
        /// </summary>
        /// <param name="serverName">If the user has to select the server,use null</param>
        /// <param name="networkCredential"></param>
        public static void GetCredentials(
            string serverName,
            out System.Net.NetworkCredential networkCredential)
        {
            CREDUI_INFO credui = new CREDUI_INFO();
            // The native call reads cbSize to check the structure size, so it must be set to the
            // marshaled size before the call.
            credui.cbSize = Marshal.SizeOf(credui);
            credui.pszCaptionText = TextProvider.WindowTitle;
            // The server name becomes the prompt's message text.
            credui.pszMessageText = serverName;

            uint authPackage = 0;
            IntPtr outCredBuffer = new IntPtr();
            bool save = false;

            // Each builder holds 100 characters, and the matching max counts below tell the unpack
            // call that capacity; the counts are passed by ref and may be updated by it.
            StringBuilder username = new StringBuilder(100);
            StringBuilder password = new StringBuilder(100);
            StringBuilder domain = new StringBuilder(100);
            int maxUserName = 100;
            int maxDomain = 100;
            int maxPassword = 100;

            // No input buffer is passed, so the prompt opens blank. A zero result means the user
            // confirmed; any other code, such as cancel, skips unpacking.
            int result = CredUIPromptForWindowsCredentials(
                ref credui,
                0,
                ref authPackage, IntPtr.Zero, 0,
                out outCredBuffer, out uint outCredSize,
                ref save, GENERICPROMPT);

            // This is assigned before the try so the out parameter holds an empty credential on
            // every path that does not reach a successful unpack.
            networkCredential = new System.Net.NetworkCredential();

            try
            {
                if (result == 0)
                {
                    try
                    {
                        // Unpacks the opaque buffer with flags 0 into the three builders; if it
                        // returns false, the empty credential from above is kept.
                        if (CredUnPackAuthenticationBuffer(0, outCredBuffer, outCredSize, username,
                                ref maxUserName, domain, ref maxDomain, password, ref maxPassword))
                        {
                            networkCredential = new System.Net.NetworkCredential(username.ToString(), password.ToString(), domain.ToString());
                        }
                    }
                    finally
                    {
                        // Clears the password builder's characters once the credential has been
                        // built or unpacking has failed.
                        password.Clear();
                    }
                }
            }
            finally
            {
                // Zeroes all outCredSize bytes of the buffer the prompt returned and frees it to the
                // COM task allocator it came from, even when unpacking fails; a cancelled prompt
                // returns no buffer.
                if (outCredBuffer != IntPtr.Zero)
                {
                    Marshal.Copy(new byte[outCredSize], 0, outCredBuffer, (int)outCredSize);
                    Marshal.FreeCoTaskMem(outCredBuffer);
                }
            }
        }

        [DllImport("credui.dll", CharSet = CharSet.Auto)]
        private static extern bool CredUnPackAuthenticationBuffer(int dwFlags,
                                                                   IntPtr pAuthBuffer,
                                                                   uint cbAuthBuffer,
                                                                   StringBuilder pszUserName,
                                                                   ref int pcchMaxUserName,
                                                                   StringBuilder pszDomainName,
                                                                   ref int pcchMaxDomainName,
                                                                   StringBuilder pszPassword,
                                                                   ref int pcchMaxPassword);

        [DllImport("credui.dll", CharSet = CharSet.Auto)]
        private static extern int CredUIPromptForWindowsCredentials(ref CREDUI_INFO pUiInfo,
                                                                        int authError,
                                                                        ref uint authPackage,
                                                                        IntPtr InAuthBuffer,
                                                                        uint InAuthBufferSize,
                                                                        out IntPtr refOutAuthBuffer,
                                                                        out uint refOutAuthBufferSize,
                                                                        ref bool fSave,
                                                                        int flags);


        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct CREDUI_INFO
        {
            public int cbSize;
            public IntPtr hwndParent;
            public string pszMessageText;
            public string pszCaptionText;
            public IntPtr hbmBanner;
        }

        /// <summary>
        /// Passed as the flags argument of CredUIPromptForWindowsCredentials.
        /// </summary>
        private const int GENERICPROMPT = 1;
    }
}
