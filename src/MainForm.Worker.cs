using System;

public sealed partial class MainForm
{
    private sealed partial class ContextMenuContext
    {
        /// <summary>
        /// The bold default entry does what a double click on the row does.
        /// </summary>
        public void OnDefaultItemClick(object sender, EventArgs e)
        {
            Owner.driveRowDoubleClick(ClickedRow, null);
        }
    }

    private sealed partial class UploadWorker
    {
        /// <summary>
        /// Converts the active drive's names off the UI thread, then closes the progress dialog and
        /// shows the log when the conversion failed.
        /// </summary>
        public void Run()
        {
            bool success = false;
            try
            {
                success = Owner.GetActiveCloudStorage().ConvertFiles(Owner, ProgressDialogForm, Log);
            }
            catch (Exception ex)
            {
                AppHelper.LogError(ex.ToString());
                Log.AppendLine(ex.Message);
            }

            Owner.Invoke(new Action(delegate
            {
                ProgressDialogForm.Close();
                if (!success)
                {
                    TextInputForm logForm = new TextInputForm();
                    logForm.InputTextBox.Text = Log.ToString();
                    logForm.ShowDialog(Owner);
                }
            }));
        }
    }
}
