// Stand-in for the Windows API Code Pack's TaskDialog: it asks the user through a WPF MessageBox.
using System;
using System.Windows;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    [Flags]
    public enum TaskDialogStandardButtons
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Retry = 16,
        Close = 32
    }

    public enum TaskDialogStandardIcon
    {
        Information = MessageBoxImage.Information
    }

    public enum TaskDialogResult
    {
        Yes = MessageBoxResult.Yes
    }

    public enum TaskDialogStartupLocation
    {
        CenterOwner
    }

    public class TaskDialog : IDisposable
    {
        public IntPtr OwnerWindowHandle { get; set; }
        public TaskDialogStartupLocation StartupLocation { get; set; }
        public TaskDialogStandardIcon Icon { get; set; }
        public TaskDialogStandardButtons StandardButtons { get; set; }
        public string InstructionText { get; set; }
        public string Caption { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// Shows the dialog with the buttons asked for and returns the user's answer.
        /// </summary>
        public TaskDialogResult Show()
        {
            bool cancel = StandardButtons.HasFlag(TaskDialogStandardButtons.Cancel);
            MessageBoxButton buttons = StandardButtons.HasFlag(TaskDialogStandardButtons.Yes)
                ? (cancel ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo)
                : (cancel ? MessageBoxButton.OKCancel : MessageBoxButton.OK);
            string text = string.IsNullOrEmpty(InstructionText) ? Text : InstructionText + Environment.NewLine + Text;
            return (TaskDialogResult)MessageBox.Show(text, Caption, buttons, (MessageBoxImage)Icon);
        }

        /// <summary>
        /// The message box holds nothing to release once it is closed.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
