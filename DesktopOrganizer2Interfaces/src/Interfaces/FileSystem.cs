/*
 * Shared shapes for local and remote file entries, breadcrumb parts, ids and tiles. Several of
 * them are empty markers that code tests by type.
 */
using System;
using DesktopOrganizer2.Enum;

namespace DesktopOrganizer2.Interfaces
{
    /// <summary>What local and remote file system objects have in common.</summary>
    public interface IGenericFileSystemObject
    {
        Guid Id { get; }

        string Name { get; }

        string FullPath { get; }

        bool IsEditing { get; }

        /// <summary>
        /// In FileNextAction, Save, None and DoNothing share Open's value, and Rename shares
        /// Edit's, so those names cannot be told apart here.
        /// </summary>
        void SetNextAction(FileNextAction nextAction);
    }

    public interface IPosixSystemObject : IGenericFileSystemObject
    {
        string MetaData { get; }
    }

    public interface IWindowsFileSystemObject : IGenericFileSystemObject
    {
        void CommitChanges(string newFileName);
    }

    /// <summary>One part of the breadcrumb path.</summary>
    public interface IDropdownTextboxPart
    {
        string Name { get; }

        string FullPath { get; }
    }

    public interface IKeyFile
    {
    }

    public interface IHasId
    {
        /// <summary>
        /// This Id can be set, unlike the read-only Id of a file system object.
        /// </summary>
        Guid Id { get; set; }
    }

    public interface IOperationDescription
    {
        Guid Id { get; }

        double Progress { get; set; }
    }

    public interface ITile
    {
    }

    /// <summary>
    /// TypeTile implements this marker.
    /// </summary>
    public interface ITileWithType : ITile
    {
    }

    public interface ISettingValue
    {
    }

    public interface IUnsetOption
    {
        void UnsetOption();
    }
}
