/*
 * Represents a launchable application entry with a title, an executable path and the id of its
 * category, and offers a command that starts that path. The command is built once on first read
 * and reused after that. A failed start is logged instead of thrown, so a bound button never
 * raises an exception.
 */
using System;
using DesktopOrganizer2.DataModels.Abstract;
using GalaSoft.MvvmLight.Command;
using log4net;

namespace DesktopOrganizer2.DataModels.Business
{
    public class Application : Entity
    {
        private RelayCommand _execute;
        private static readonly ILog logger = LogManager.GetLogger(typeof(Application).FullName);

        public Application(Guid id, string title, string executionPath, Guid category) : base(id)
        {
            Title = title;
            ExecutionPath = executionPath;
            Category = category;
        }
        
        public RelayCommand Execute
        {
            get
            {
                // An empty or null path makes the command do nothing.
                return _execute ?? (_execute = new RelayCommand(() =>
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(ExecutionPath))
                            {
                                System.Diagnostics.Process.Start(ExecutionPath);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Execute " + ExecutionPath, ex);
                        }
                    }
                   ));
            }
        }

        public string Title { get; }
        public string ExecutionPath { get; }
        public Guid Category { get; }
    }
}
