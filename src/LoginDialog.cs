/*
 * Builds its controls in code and waits for a password. OK, or Enter through AcceptButton, runs
 * OnOkClick, which tests the typed text against the saved volume list. A miss clears the box and
 * keeps the form open. A match registers the protector and then sets DialogResult, which closes
 * the modal form. Cancel and Esc close it through the cancel button's own DialogResult, without
 * touching VolumeRegistry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RenteVia.Properties;

/// <summary>
/// Asks for the app password. OK takes it only when it verifies the stored volume list, and then
/// hands its protector to VolumeRegistry so the list can be decrypted; Cancel returns
/// DialogResult.Cancel.
/// </summary>
public sealed class LoginDialog : Form
{
    private readonly TextBox passwordTextBox = new TextBox();

    public LoginDialog()
    {
        Label passwordLabel = new Label();
        passwordLabel.AutoSize = true;
        passwordLabel.Location = new Point(12, 15);
        passwordLabel.Text = "passwordLabel";

        passwordTextBox.Location = new Point(12, 34);
        passwordTextBox.Size = new Size(276, 20);
        passwordTextBox.TabIndex = 0;
        passwordTextBox.UseSystemPasswordChar = true;

        Button okButton = new Button();
        okButton.Location = new Point(132, 70);
        okButton.Size = new Size(75, 23);
        okButton.TabIndex = 1;
        okButton.Text = "okButton";
        okButton.Click += new EventHandler(OnOkClick);

        Button cancelButton = new Button();
        // A click closes the modal form with Cancel by itself, so this button needs no Click
        // handler.
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(213, 70);
        cancelButton.Size = new Size(75, 23);
        cancelButton.TabIndex = 2;
        cancelButton.Text = "cancelButton";

        this.AcceptButton = okButton;
        this.CancelButton = cancelButton;
        this.ClientSize = new Size(300, 105);
        this.Controls.Add(passwordLabel);
        this.Controls.Add(passwordTextBox);
        this.Controls.Add(okButton);
        this.Controls.Add(cancelButton);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = Application.ProductName;
    }

    private void OnOkClick(object sender, EventArgs e)
    {
        StringProtector protector = new StringProtector(passwordTextBox.Text);
        if (!protector.Verify(CryptoHelper.DecompressString(Settings.Default.volumes)))
        {
            passwordTextBox.Text = string.Empty;
            passwordTextBox.Focus();
            MessageBox.Show(LocalizedResources.GetText146());
            // Returning without setting DialogResult keeps the dialog open for another try.
            return;
        }

        // The protector is registered before DialogResult is set, so it is already in place when
        // ShowDialog returns OK.
        VolumeRegistry.SetPasswordProvider(protector);
        DialogResult = DialogResult.OK;
    }
}
