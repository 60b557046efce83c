using System;

namespace DesktopOrganizer2.Controls.TaskDialog
{
    /// <summary>
    /// Sent before a task dialog is shown.
    /// </summary>
    public class TaskDialogShowingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Sent after a task dialog has closed.
    /// </summary>
    public class TaskDialogClosedEventArgs : EventArgs
    {
    }
}
