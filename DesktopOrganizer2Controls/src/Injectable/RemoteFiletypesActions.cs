/*
 * Acts on remote POSIX-style items. Directories, S3 buckets and Azure blob containers are opened
 * by invoking the compiled expression with the item itself, not a path, when NextAction is Open or
 * force is set. An item in Launch is reset to Open. Only these three types are handled, and
 * anything else, including null, has no effect.
 */
using System.Linq.Expressions;
using DesktopOrganizer2.DataModels.Business;
using DesktopOrganizer2.Enum;
using DesktopOrganizer2.Interfaces;

namespace DesktopOrganizer2.Injectable
{
    public class RemoteFiletypesActions : IRemoteFiletypesActions
    {
        public void DoRemoteActionsFor(Expression<System.Action<IPosixSystemObject>> currentDirectoryExpression, IPosixSystemObject fe, bool force = false)
        {
            {
                if (fe is PosixDirectory)
                {
                    var onScreenItem = fe as PosixDirectory;
                    // force skips the NextAction check, but the Launch reset below still runs, so
                    // a forced open of an item in Launch also moves it to Open.
                    if (onScreenItem?.NextAction == FileNextAction.Open || force)
                        currentDirectoryExpression.Compile().Invoke(onScreenItem);
                    if (onScreenItem?.NextAction == FileNextAction.Launch)
                        onScreenItem.SetNextAction(FileNextAction.Open);
                    return;
                }

                if (fe is PosixS3Bucket)
                {
                    var onScreenItem = fe as PosixS3Bucket;
                    if (onScreenItem?.NextAction == FileNextAction.Open || force)
                        currentDirectoryExpression.Compile().Invoke(onScreenItem);
                    if (onScreenItem?.NextAction == FileNextAction.Launch)
                        onScreenItem.SetNextAction(FileNextAction.Open);
                    return;
                }

                if (fe is PosixMicrosoftAzureBlobContainer)
                {
                    var onScreenItem = fe as PosixMicrosoftAzureBlobContainer;
                    if (onScreenItem?.NextAction == FileNextAction.Open || force)
                        currentDirectoryExpression.Compile().Invoke(onScreenItem);
                    if (onScreenItem?.NextAction == FileNextAction.Launch)
                        onScreenItem.SetNextAction(FileNextAction.Open);
                    return;
                }
            }
        }
    }
}
