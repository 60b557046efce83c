/*
 * Launches files and URIs through the Windows shell, elevating with the runas verb when
 * administrator rights are forced and not already held. A missing file starts nothing and raises a
 * localized message-box event instead. Shell failures are sorted by Win32 error: a cancelled
 * prompt gives false, any other Win32 error falls back to the injected open-as launcher, and other
 * exceptions are logged and give false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Windows;
using log4net;
using DesktopOrganizer2.DDD.Events.Windows;
using DesktopOrganizer2.I18N;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.DDD.Actions
{
    public class ProcessStarter : IProcessStarter
    {
        private static readonly ILog logger = log4net.LogManager.GetLogger(typeof(ProcessStarter).FullName);
        /// <summary>
        /// Fallback launcher, called only from the Win32 error path of Start(path,
        /// forceAdministrator).
        /// </summary>
        private readonly ISpecialStartProcess _specialProcessStart;

        public ProcessStarter(ISpecialStartProcess specialStartProcess)
        {
            _specialProcessStart = specialStartProcess;
        }

        /// <summary>
        /// Hands the absolute URI to the shell and returns true whenever no exception escapes,
        /// since nothing here catches failures.
        /// </summary>
        public bool Start(Uri uri)
        {
            Process.Start(new ProcessStartInfo(uri.AbsoluteUri));
            return true;
        }

        /// <summary>
        /// try to start the process,ask the user for authentications if necessary
        /// </summary>
        /// <param name="path"></param>
        public bool Start(string path)
        {
            return Start(path,false);
        }

        public bool Start(string path, bool forceAdministrator)
        {
            try
            {
                // A missing file still ends in a true result, because only the exception handlers
                // change the return value.
                if (File.Exists(path))
                {
                    
                    logger.Info(path);
                    var psi = new ProcessStartInfo(path);
                    // Elevation is asked for only when forced and not already held, so an
                    // administrator process starts the child directly.
                    if (forceAdministrator && !IsAdministrator())
                    {
                        psi.Verb = "runas";
                    }
                    Process.Start(psi);
                }
                else
                {
                   
                    Domain.Raise(new MessageBoxEvent()
                                 {
                                     Title = LanguageProvider.CurrentLanguage.WindowTitle,
                                     Message = LanguageProvider.CurrentLanguage.FileDoesNotExist
                                 });
                }


            }
            catch (System.ComponentModel.Win32Exception winException)
            {
                if (winException.NativeErrorCode == 1223)
                {
                    //dont open as is a cancel operation
                    return false;
                }
               
                // Any other Win32 failure is not reported as an error: the path goes to the
                // open-as launcher and the method returns true.
                _specialProcessStart.LaunchOpenAs(path);
                //Open With
            }
            catch (Exception e)
            {
                logger.Error("Start " + path,e);
                return false;
            }
            return true;
        }

        private static bool IsAdministrator()
        {
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
