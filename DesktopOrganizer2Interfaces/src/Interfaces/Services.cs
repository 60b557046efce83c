/*
 * Contracts for the services the program gets from the container: encryption, PC indexing, drive
 * and network information, process starting, licence checks, native file access, path and listing
 * conversion, shortcut parsing and actions by file type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace DesktopOrganizer2.Interfaces
{
    // Services the container resolves. Each extends no other interface, because a class is
    // registered under its first interface.

    public interface IEncryption
    {
        string Encrypt(string input);

        string Decrypt(string input);
    }

    public interface IExplorePc
    {
        /// <summary>
        /// It returns a Task, so callers can await the indexing instead of blocking on it.
        /// </summary>
        Task IndexFilesOnPc();
    }

    public interface IDriveInformation
    {
        /// <summary>
        /// It returns nothing, so any result shows only in the two observable collections passed
        /// in.
        /// </summary>
        void UpdateDriveInformation(ObservableCollection<IWindowsFileSystemObject> systemDrives, ObservableCollection<IWindowsFileSystemObject> currentDrives);
    }

    public interface IProcessStarter
    {
        bool Start(Uri uri);

        bool Start(string path);

        bool Start(string path, bool forceAdministrator);
    }

    public interface ISpecialStartProcess
    {
        void LaunchOpenAs(string path);
    }

    /// <summary>The licence check.</summary>
    public interface IKeyCheck
    {
        bool InstallationHasValidLicense(string key);

        void SaveLicenseOnComputer(string licenseHash);
    }

    public interface INativeFileOperations
    {
        string[] GetFiles(string path);

        string[] GetSubDirectories(string path);

        bool HasSubDirectory(string path);

        bool DeleteFile(string path);

        bool DeleteDirectory(string path);

        long FileSize(string path);

        /// <summary>
        /// This is the only asynchronous member here, and callers await it for the resolved path.
        /// </summary>
        Task<string> ResolvePathAsync(string path);
    }

    public interface IPathTransformer
    {
        Task<List<IDropdownTextboxPart>> ConvertDirectoryPathToUIListAsync(string path);

        /// <summary>
        /// The local conversion above is asynchronous, but this POSIX one is synchronous.
        /// </summary>
        List<IDropdownTextboxPart> ConvertPosixDirectoryPathToUIList(string path);

        Task<DirectoryInfo> TryGetDirectoryInfoAsync(string path);
    }

    public interface INetworkInformation
    {
        /// <summary>The shares of a server, as the JSON of NetworkShareInfo.</summary>
        string ListNetworkShares(string server);
    }

    public interface ISCPParseListing
    {
        /// <summary>Adds the objects of `ls -all --full-time` lines to directories.</summary>
        void ParseListing(string path, List<IPosixSystemObject> directories, IEnumerable<string> data);
    }

    public interface IShortcutParser
    {
        string ParseShortcut(string path);
    }

    public interface IInjectableDomainAction
    {
        void BringApplicationToFrontEvent();
    }

    public interface ILocalFiletypesActions
    {
        /// <summary>
        /// It takes an expression tree instead of a plain delegate, so the implementation can
        /// inspect the call as well as compile and run it. force defaults to false.
        /// </summary>
        void DoLocalActionsFor(Expression<Action<string>> currentDirectoryExpression, IWindowsFileSystemObject fe, bool force = false);
    }

    public interface IRemoteFiletypesActions
    {
        /// <summary>
        /// This is the remote counterpart, and its expression is over a POSIX object rather than a
        /// directory string.
        /// </summary>
        void DoRemoteActionsFor(Expression<Action<IPosixSystemObject>> currentDirectoryExpression, IPosixSystemObject fe, bool force = false);
    }
}
