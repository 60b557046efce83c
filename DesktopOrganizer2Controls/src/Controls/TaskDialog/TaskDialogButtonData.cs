namespace DesktopOrganizer2.Controls.TaskDialog
{
    /// <summary>
    /// A button of a task dialog: the index or result it stands for, its text, and whether it takes
    /// the focus when the dialog opens. Buttons show it through ToString.
    /// </summary>
    public class TaskDialogButtonData
    {
        public TaskDialogButtonData(int id, string text, bool isDefault)
        {
            Id = id;
            Text = text;
            IsDefault = isDefault;
        }

        public int Id { get; }

        public string Text { get; }

        public bool IsDefault { get; }

        public override string ToString()
        {
            return Text;
        }
    }
}
