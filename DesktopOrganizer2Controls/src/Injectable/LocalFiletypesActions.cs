/*
 * Acts on a local item according to its runtime type. Network shares, directories and drives are
 * opened by invoking the supplied expression with their FullPath, and files are started through
 * the injected IProcessStarter. The item's NextAction gates the action unless force is set, and a
 * Launch state is turned back into Open. The first matching type handles the item and returns;
 * null or any other type does nothing.
 */
using System.Linq.Expressions;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Injectable
{
    public class LocalFiletypesActions : ILocalFiletypesActions
    {
        private readonly IProcessStarter _processStarter;

        public LocalFiletypesActions(IProcessStarter processStarter)
        {
            _processStarter = processStarter;
        }
        /// <summary>
        /// The expression is compiled on every navigation and then invoked at once, so the caller's
        /// lambda runs within this call.
        /// </summary>
        public void DoLocalActionsFor(Expression<System.Action<string>> currentDirectoryExpression, IWindowsFileSystemObject fe, bool force = false)
        {
            {
                if (fe is WindowsNetworkShare)
                {
                    var onScreenItem = fe as WindowsNetworkShare;
                    if (onScreenItem?.NextAction == FileNextAction.Open || force)
                        currentDirectoryExpression.Compile().Invoke(onScreenItem.FullPath);
                    if (onScreenItem?.NextAction == FileNextAction.Launch)
                        onScreenItem.SetNextAction(FileNextAction.Open);
                    return;
                }

                if (fe is WindowsDirectory)
                {
                    var onScreenItem = fe as WindowsDirectory;
                    if (onScreenItem?.NextAction == FileNextAction.Open || force)
                        currentDirectoryExpression.Compile().Invoke(onScreenItem.FullPath);
                    if (onScreenItem?.NextAction == FileNextAction.Launch)
                        onScreenItem.SetNextAction(FileNextAction.Open);
                    return;
                }

                if (fe is WindowsDrive)
                {
                    var onScreenItem = fe as WindowsDrive;
                    if (onScreenItem?.NextAction == FileNextAction.Open || force)
                        currentDirectoryExpression.Compile().Invoke(onScreenItem.FullPath);
                    if (onScreenItem?.NextAction == FileNextAction.Launch)
                        onScreenItem.SetNextAction(FileNextAction.Open);
                    return;
                }

                if (fe is WindowsFile)
                {
                    var onScreenItem = fe as WindowsFile;
                    // Trace for a file in Open: the process starts, the state becomes Launch, and
                    // the check below sets it back to Open in the same call, provided
                    // SetNextAction changes NextAction. A file already in Launch is not started
                    // unless force is set; it is only reset to Open.
                    if (onScreenItem?.NextAction == FileNextAction.Open || force)
                    {
                        _processStarter.Start(onScreenItem.FullPath);
                        onScreenItem.SetNextAction(FileNextAction.Launch);
                    }

                    if (onScreenItem?.NextAction == FileNextAction.Launch)
                        onScreenItem.SetNextAction(FileNextAction.Open);

                    return;
                }
            }
        }
    }
}
