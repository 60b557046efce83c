/*
 * Runs the program as one instance per machine. A global mutex, named from the assembly GUID,
 * decides whether this process starts the UI or forwards its first argument to the running
 * instance as a memory-mapped message and exits. The owning process registers windows and
 * filesystem factories in the container, initialises the domain event bus and logging, and hooks
 * UI event handlers. It then picks the first-run or normal start window from the saved license
 * check. Any exception from startup or the message loop opens the bug report dialog, and the mutex
 * is released only when this process owns it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using DesktopOrganizer2.DataModels.Dto;
using DesktopOrganizer2.DataModels.Factories;
using DesktopOrganizer2.DataModels.Registry;
using DesktopOrganizer2.DataModels.Util;
using DesktopOrganizer2.DDD;
using DesktopOrganizer2.DDD.Actions;
using DesktopOrganizer2.DDD.Events.ApplicationBootstrap;
using DesktopOrganizer2.DDD.Events.BackgroundTask;
using DesktopOrganizer2.DDD.Events.Configuration;
using DesktopOrganizer2.DDD.Events.StartUp;
using DesktopOrganizer2.DDD.Events.Windows;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Events.StartUp;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using DesktopOrganizer2.View;
using DesktopOrganizer2.ViewModels.Model;
using log4net;
using SimpleInjector;

namespace DesktopOrganizer2 {
    internal static class Program {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Program).FullName);
        /// <summary>
        /// Read at startup to choose the start window, because the license check reads its saved
        /// settings.
        /// </summary>
        private static IConfigurationContainer _config;

        private static IKeyCheck _keyCheck;

        [STAThread]
        private static void Main(string[] args) {
            // Takes the GuidAttribute of the executing assembly, so every launch of this assembly
            // computes the same mutex name.
            string guidString = ((GuidAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false).GetValue(0)).Value.ToString();

            // The doubled braces are literal, so a GUID g gives the name Global\{g}; the Global
            // prefix makes the mutex one object shared by all sessions on the machine.
            string mutexId = string.Format("Global\\{{{0}}}", guidString);
            // Grants the Everyone SID full control so that processes running under other accounts
            // can still open the existing mutex instead of failing on access.
            MutexAccessRule allowEveryoneRule = new MutexAccessRule(
                new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.FullControl, AccessControlType.Allow);

            MutexSecurity securitySettings = new MutexSecurity();
            securitySettings.AddAccessRule(allowEveryoneRule);

            // initiallyOwned is false, so ownership comes only from the WaitOne below; the created
            // flag is discarded.
            using (Mutex mutex = new Mutex(false, mutexId, out bool _, securitySettings))
            {
                bool hasHandle = false;
                try {
                    try {
                        // Waits at most 10 ms; false means another instance already holds the
                        // mutex.
                        hasHandle = mutex.WaitOne(10, false);

                        if (hasHandle == false)
                        {
                            // Asks the running instance for a new main window, passing the first
                            // command-line argument or an empty string when there are none, then
                            // returns without touching the UI.
                            MemoryMapPump.QueueMessage(new MMFMessage {
                                Title = "NewMainWindow", Content = args.Any() ? args.First() : string.Empty
                            });
                            return;
                        }
                    }
                    catch (AbandonedMutexException) {
                        // An abandoned mutex is still acquired by this thread, so startup
                        // continues and the finally block must release it.
                        hasHandle = true;
                    }

                    var app = new App();
                    // Windows and their models are transient, so each resolve builds a new
                    // instance; the two filesystem factories are singletons shared by everything
                    // that resolves them.
                    Ioc.Register<MainWindow>(Lifestyle.Transient);
                    Ioc.Register<StartUpWindow>(Lifestyle.Transient);
                    Ioc.Register<FirstTimeStartUpWindow>(Lifestyle.Transient);
                    Ioc.Register<MainWindowModel>(Lifestyle.Transient);
                    Ioc.Register<StartupWindowModel>(Lifestyle.Transient);
                    Ioc.Register<FirstTimeStartUpWindowModel>(Lifestyle.Transient);

                    Ioc.Register<WindowsFilesystemFactory>(Lifestyle.Singleton);
                    Ioc.Register<PosixFilesystemFactory>(Lifestyle.Singleton);

                    Domain.Init();
                    log4net.Config.XmlConfigurator.Configure();
                    RegisterApplicationWideDynamicEvents();
                    // Resolved only after the registrations and Domain.Init above; the license
                    // branch below needs both instances.
                    _config = Ioc.resolver.GetInstance<IConfigurationContainer>();
                    _keyCheck = Ioc.resolver.GetInstance<IKeyCheck>();
                    Domain.Raise(new ApplicationBootstrapEvent());

                    // The conditions short-circuit left to right. A missing settings file or a
                    // missing ForthValidationKeyCheckDate entry goes to first-time startup without
                    // calling the license check.
                    if (File.Exists(ApplicationStrings.GetApplicationUserSettingsPath()) &&
                        _config.SavedSettings.ContainsKey(ConfigurationSettings.ForthValidationKeyCheckDate) &&
                        _keyCheck.InstallationHasValidLicense(_config.SavedSettings[ConfigurationSettings.ForthValidationKeyCheckDate]))
                    {
                        Domain.Raise(new StartUpEvent());
                        // Run blocks until the application shuts down, so the mutex stays held for
                        // the whole session.
                        app.Run(Ioc.resolver.GetInstance<StartUpWindow>());
                    }
                    else
                    {
                        Domain.Raise(new StartUpEvent());
                        // Records the current UTC time as the FirstValidationKeyCheckDate setting
                        // through a domain event before the first-time window opens.
                        Domain.Raise(new ConfigurationSettingsChangedEvent() {
                                settingChanged =
                                    new Dictionary<ConfigurationSettings, string>() {
                                            {
                                                    ConfigurationSettings.FirstValidationKeyCheckDate,
                                                    DateTime.UtcNow.ToString()
                                            }
                                    }
                        });
                        app.Run(Ioc.resolver.GetInstance<FirstTimeStartUpWindow>());
                    }
                }
                catch (Exception e) {
                    // Also catches exceptions that propagate out of app.Run. The dialog is modal,
                    // so the mutex is released only after it closes.
                    var bugReport = new SendBugReport(e);
                    bugReport.ShowDialog();
                }
                finally {
                    // ReleaseMutex throws when the calling thread does not own the mutex, hence
                    // the guard.
                    if (hasHandle) {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes the UI-facing handlers, each under a fresh GUID. Every handler marshals onto
        /// the application dispatcher with a synchronous Invoke, so the event can be raised from
        /// any thread while windows are still created on the UI thread.
        /// </summary>
        private static void RegisterApplicationWideDynamicEvents() {
            Domain.Register<MessageBoxEvent>(Guid.NewGuid(), message => {
                    Application.Current.Dispatcher.Invoke(() => {
                            Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>()
                                    .ShowMessage(message.Message, message.Title,
                                            TaskDialogCommonButtons.Ok, SystemTaskDialogIcon.Information);
                        });
                }
            );
            // Each event builds a new MainWindow. A null or empty Argument only shows it;
            // otherwise the argument becomes the Tab of a StartupWithArgumentsEvent opened in that
            // window.
            Domain.Register<ApplicationNewMainWindowEvent>(Guid.NewGuid(), newWindow => {
                        Application.Current.Dispatcher.Invoke(() => {
                            var window = Ioc.resolver.GetInstance<MainWindow>();
                            window.Show();
                            if (!String.IsNullOrEmpty(newWindow.Argument))
                            {
                                var newTabArguments = new StartupWithArgumentsEvent
                                {
                                    Tab = newWindow.Argument
                                };
                                window.LaunchTab(newTabArguments);
                            }
                        });
                    }
            );
            // Opens a new MainWindow and passes the event itself to LaunchTab.
            Domain.Register<StartupWithArgumentsEvent>(Guid.NewGuid(), newWindowWithArguments => {
                        Application.Current.Dispatcher.Invoke(() => {
                            var window = Ioc.resolver.GetInstance<MainWindow>();
                            window.Show();
                            window.LaunchTab(newWindowWithArguments);
                        });
                    }
            );
        }
    }



}
