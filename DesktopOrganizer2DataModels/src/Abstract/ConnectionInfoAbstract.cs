/*
 * Base for remote connection models: derived classes supply connect, disconnect, existence checks
 * and the activity flag, and this class runs uploads and downloads through one shared gate.
 * DoDownload and DoUpload check the connection, reserve the target path in a per-direction list,
 * run the supplied transfer, record failures as error operations, then release the path. The
 * private operation list backs CurrentOperations, and each change raises a notification so bound
 * views reload a fresh copy. Disposing flags cancellable operations.
 */
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.I18N.Provider;
using DesktopOrganizer2.Infrastructure;
using DesktopOrganizer2.Interfaces;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;


namespace DesktopOrganizer2.DataModels.Abstract
{
    public abstract class ConnectionInfoAbstract : Entity, IDisposable
    {
        public ConnectionInfoAbstract(Guid id) : base(id)
        {
            // The language and the task dialog are resolved once, here, so a later change of
            // LanguageProvider.CurrentLanguage does not reach this connection's TextProvider.
            TextProvider = LanguageProvider.CurrentLanguage;
            task = Ioc.resolver.GetInstance<IDesktopOrganizerTaskDialog>();
            _currentOperations = new List<IOperationDescription>();
        }

        protected readonly ILanguage TextProvider;

        protected readonly IDesktopOrganizerTaskDialog task;

        /// <summary>
        /// Operations are exposed only as copies through CurrentOperations, so every change must go
        /// through the methods below to raise a notification.
        /// </summary>
        private List<IOperationDescription> _currentOperations;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Overrides that skip the base call leave running cancellable operations unflagged.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                CancelExistingOperations();
            }
        }

        public void CancelExistingOperations()
        {
            // This iterates a snapshot copy from CurrentOperations, but the copy holds the same
            // operation objects, so the flags land on the shared instances.
            foreach (var operation in CurrentOperations)
            {
                // Only an exact runtime type match is flagged, so a subclass of
                // CancellableConnectionOperation is not cancelled here.
                if (operation.GetType() == typeof(DataModels.Dto.CancellableConnectionOperation))
                {
                    (operation as DataModels.Dto.CancellableConnectionOperation).IsCancelled = true;
                }
            }
        }

        /// <summary>
        /// A target path stays in this list from DownloadIsUnique until the finally block in
        /// DoDownload removes it.
        /// </summary>
        private List<string> _downloadList = new List<string>();

        private List<string> _uploadList = new List<string>();

        /// <summary>
        /// Removes the from the upload list
        /// </summary>
        /// <param name="to"></param>
        public void UploadIsFinished(string to)
        {
            _uploadList.Remove(to);
        }

        /// <summary>
        /// Removes the from the download list
        /// </summary>
        /// <param name="to"></param>
        public void DownloadIsFinished(string to)
        {
            _downloadList.Remove(to);
        }

        /// <summary>
        /// Checks the uploadlist for the file path, returns false if it is in the list
        /// Adds the to-path to the uploadlist if it can be added
        /// </summary>
        /// <param name="to"></param>
        /// <returns></returns>
        public bool UploadIsUnique(string to)
        {
            // This is a check-and-reserve step. Contains compares strings ordinally, so "C:\a.txt"
            // and "c:\a.txt" count as two different targets.
            if (_uploadList.Contains(to)) return false;
            _uploadList.Add(to);
            return true;
        }

        /// <summary>
        /// Checks the downloadlist for the file path
        /// Adds the file path to the list 
        /// </summary>
        /// <param name="to"></param>
        /// <returns></returns>
        public bool DownloadIsUnique(string to)
        {
            if (_downloadList.Contains(to)) return false;
            _downloadList.Add(to);
            return true;
        }

        public abstract Task<bool> ExistsAsync(string path);

        public abstract Task<bool> ConnectAsync();

        public abstract Task DisconnectAsync();

        /// <summary>
        /// Certificate if required for the connection
        /// </summary>
        public byte[] Certificate { get; set; }

        /// <summary>
        /// Port for the remote connection
        /// </summary>
        public virtual int Port { get; set; }

        /// <summary>
        /// Username for the connection
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Hostname for the connection
        /// </summary>
        public string Hostname { get; set; }

        /// <summary>
        /// Password for the connection
        /// </summary>
        public string Password { get; set; }


        public IPosixSystemObject HomeDirectory { get; protected set; }

        public abstract bool ConnectionIsActive { get; }

        /// <summary>
        /// User gets shown a messagebox to decide what he wants to do, return true if he select to retry
        /// </summary>
        /// <returns></returns>
        public bool ActOnFail()
        {
            // Waits for the user's choice. Only Retry yields true; Cancel or any other result
            // yields false.
            var result = task.ShowMessage(this.TextProvider.ConnectionFailed, this.TextProvider.WindowTitle, TaskDialogCommonButtons.Retry | TaskDialogCommonButtons.Cancel, SystemTaskDialogIcon.None);

            if (result == TaskDialogSimpleResult.Retry) return true;

            return false;
        }

        /// <summary>
        /// StreamWriter's default UTF-8 encoding is used. Flush moves the buffered text into the
        /// memory stream, and rewinding lets the caller read from the first byte. Disposing the
        /// writer here would close the returned stream.
        /// </summary>
        protected Stream GenerateStreamFromString(string s)
        {
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// This replaces the last element in place. For example, ["home","user","a.txt"] with
        /// "b.txt" becomes ["home","user","b.txt"]. An empty list makes First() throw
        /// InvalidOperationException.
        /// </summary>
        protected void ReplaceTheNameAtTheEnd(string newName, List<string> pathParts)
        {
            pathParts.Reverse();
            pathParts.Remove(pathParts.First());
            pathParts.Reverse();
            pathParts.Add(newName);
        }

        protected Task DoDownload(string from, string to, Action downloadLogic)
        {
            // Wraps synchronous logic as a completed task. A null action still passes through the
            // checks and the reservation, then does nothing.
            return DoDownload(from, to, () => { downloadLogic?.Invoke(); return Task.CompletedTask; });
        }

        /// <summary>
        /// An async transfer is awaited here, so the target stays reserved and its errors are
        /// recorded until it has finished.
        /// </summary>
        protected async Task DoDownload(string from, string to, Func<Task> downloadLogic)
        {
            // All checks run before the reservation, so an early return never leaves a path
            // reserved. A duplicate target is skipped silently, not queued.
            if (!ConnectionIsActive) return;

            if (!await ExistsAsync(from)) return;

            if (!DownloadIsUnique(to)) return;

            try
            {
                // Forces an asynchronous yield, so the caller regains control even when the
                // earlier checks completed synchronously.
                await Task.Delay(10);
                await downloadLogic();
            }
            catch (ObjectDisposedException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // Disposal and cancellation end the transfer with no record. Any other exception
                // becomes an Error operation that keeps only its message.
                var operation = new DataModels.Dto.ConnectionOperation(ConnectionOperationType.Error, ex.Message);
                AddOperation(operation);
            }
            finally
            {
                // The reservation is released on success, on a swallowed exception and on an error
                // alike, so the same target can be transferred again.
                DownloadIsFinished(to);
            }
        }

        protected Task DoUpload(string from, string to, Action uploadLogic)
        {
            return DoUpload(from, to, () => { uploadLogic?.Invoke(); return Task.CompletedTask; });
        }

        protected async Task DoUpload(string from, string to, Func<Task> uploadLogic)
        {
            // Unlike DoDownload, there is no ExistsAsync check on the source. Only the connection
            // state and the target reservation gate an upload.
            if (!ConnectionIsActive) return;

            if (!UploadIsUnique(to)) return;

            try
            {
                await Task.Delay(10);
                await uploadLogic();
            }
            catch (ObjectDisposedException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                var operation = new DataModels.Dto.ConnectionOperation(ConnectionOperationType.Error, ex.Message);
                AddOperation(operation);
            }
            finally
            {
                UploadIsFinished(to);
            }
        }

        public void AddOperation(IOperationDescription operation)
        {
            _currentOperations.Add(operation);
            // Views bound to CurrentOperations re-read the getter on this notification and receive
            // a new copy.
            RaisePropertyChanged(nameof(this.CurrentOperations));
        }

        public bool RemoveOperation(Guid id)
        {
            // Only the first operation with a matching Id is removed. When none matches, false is
            // returned and no notification is raised.
            IOperationDescription operation = _currentOperations.Where(x => x.Id == id).FirstOrDefault();

            if(operation != null)
            {
                var res = _currentOperations.Remove(operation);
                RaisePropertyChanged(nameof(this.CurrentOperations));
                return res;
            }

            return false;
        }

        public void ClearCurrentOperations()
        {
            _currentOperations.Clear();
            RaisePropertyChanged(nameof(this.CurrentOperations));
        }

        public void UpdateOperation(Guid id, double progress)
        {
            IOperationDescription operation = _currentOperations.Where(x => x.Id == id).FirstOrDefault();

            if(operation != null)
            {
                operation.Progress = progress;
            }

            // This notification is raised even when no operation matched the id.
            RaisePropertyChanged(nameof(this.CurrentOperations));
        }

        public ObservableCollection<IOperationDescription> CurrentOperations
        {
            // Each read builds a new collection. Adding to it leaves the connection's list
            // unchanged, and views see updates only through the property-changed notifications.
            get => new ObservableCollection<IOperationDescription>(this._currentOperations);
        }
    }
}
