/// <summary>
/// Asks for the password of one CryptoMount entry and shows its local path read-only. On OK, it
/// checks the password by building a CryptoHelper from the entry volume's wrapped key, key size,
/// chunk size, Base64 salt and iteration count. Only if that construction returns does it store the
/// password and keep-password choice, save all vaults through VolumeRegistry, close, and mount the
/// entry if it is not already mounted. A failure in that check leaves the entry untouched and the
/// dialog open.
/// </summary>
public sealed class PasswordForm : System.Windows.Forms.Form {
    public CryptoMount Entry;
    public bool ReturnToList;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TextBox passwordTextBox;
    private System.Windows.Forms.CheckBox keepPasswordCheckBox;
    private System.Windows.Forms.Panel borderPanel;
    private System.Windows.Forms.Panel buttonPanel;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Panel contentPanel;
    private System.Windows.Forms.FlowLayoutPanel flowPanel;
    private System.Windows.Forms.Label titleLabel;
    private System.Windows.Forms.Label descriptionLabel;
    private System.Windows.Forms.Label pathLabel;
    private System.Windows.Forms.TextBox pathTextBox;
    private System.Windows.Forms.Label passwordLabel;
    private System.Windows.Forms.Panel spacerPanel;
    /// <summary>
    /// ReturnToList is kept only to be passed to MountVolume after a successful OK.
    /// </summary>
    public PasswordForm(CryptoMount entry, bool returnToList) {
        Entry = entry;
        ReturnToList = returnToList;
        InitializeComponent();
        LoadSettings();
        // The window title joins a localized text, a table string and the entry's local path.
        this.Text = LocalizedResources.GetText49() + StringTable.GetString(-231603316) + entry.LocalPath();
        CenterToScreen();
    }
    private void LoadSettings() {
        pathTextBox.Text = Entry.LocalPath();
        keepPasswordCheckBox.Checked = Entry.keepPassword;
    }
    private void OnOkClick(object sender, System.EventArgs args) {
        string password = passwordTextBox.Text;
        // An empty password is rejected before any key work, and the dialog stays open.
        if (password.Length == 0) {
            System.Windows.Forms.MessageBox.Show(LocalizedResources.GetText176());
            return;
        }
        try {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            // The new object is discarded; the constructor serves only as a check, and any
            // exception it throws skips every state change below.
            new CryptoHelper(password, Entry.Volume().WrappedKey, Entry.Volume().KeySizeBits, Entry.Volume().ChunkSize, System.Convert.FromBase64String(Entry.Volume().Salt), Entry.Volume().Iterations, Entry.CanEncryptNames());
            this.Cursor = System.Windows.Forms.Cursors.Default;
            // Set before Password and SaveVolumes so the saved folder list records the
            // checkbox choice.
            Entry.keepPassword = keepPasswordCheckBox.Checked;
            Entry.Password(password);
            VolumeRegistry.SaveVolumes(Program.MainContext.Vaults);
            // The dialog closes before mounting; with IsMounted set, the entry is saved but
            // not mounted.
            Close();
            if (!Entry.IsMounted) {
                Entry.MountVolume(ReturnToList);
            }
        } catch (System.Exception ex) {
            this.Cursor = System.Windows.Forms.Cursors.Default;
            AppHelper.LogError(ex.ToString());
            // An exception whose Data value under key 0 equals a fixed table string counts as a
            // wrong password: the box is cleared and refocused for another try. Any other
            // exception just shows its message.
            if (ex.Data[0] != null && ex.Data[0].ToString() == StringTable.GetString(-231601014)) {
                passwordTextBox.Text = string.Empty;
                passwordTextBox.Focus();
                System.Windows.Forms.MessageBox.Show(LocalizedResources.GetText146());
            } else {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
    private void OnCancelClick(object sender, System.EventArgs args) {
        Close();
    }
    /// <summary>
    /// Focus is set in Shown because a control can only take focus once the form is visible.
    /// </summary>
    private void OnShown(object sender, System.EventArgs args) {
        passwordTextBox.Focus();
    }
    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Layout is suspended while the controls are created and nested, then resumed at the end.
    /// AcceptButton and CancelButton map Enter to OK and Escape to Cancel.
    /// </summary>
    private void InitializeComponent() {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordForm));
        passwordTextBox = new System.Windows.Forms.TextBox();
        keepPasswordCheckBox = new System.Windows.Forms.CheckBox();
        borderPanel = new System.Windows.Forms.Panel();
        buttonPanel = new System.Windows.Forms.Panel();
        okButton = new System.Windows.Forms.Button();
        cancelButton = new System.Windows.Forms.Button();
        contentPanel = new System.Windows.Forms.Panel();
        flowPanel = new System.Windows.Forms.FlowLayoutPanel();
        titleLabel = new System.Windows.Forms.Label();
        descriptionLabel = new System.Windows.Forms.Label();
        pathLabel = new System.Windows.Forms.Label();
        pathTextBox = new System.Windows.Forms.TextBox();
        passwordLabel = new System.Windows.Forms.Label();
        spacerPanel = new System.Windows.Forms.Panel();
        borderPanel.SuspendLayout();
        buttonPanel.SuspendLayout();
        contentPanel.SuspendLayout();
        flowPanel.SuspendLayout();
        this.SuspendLayout();
        resources.ApplyResources(passwordTextBox, StringTable.GetString(-231602113));
        passwordTextBox.Name = StringTable.GetString(-231602113);
        passwordTextBox.UseSystemPasswordChar = true;
        resources.ApplyResources(keepPasswordCheckBox, StringTable.GetString(-231601570));
        keepPasswordCheckBox.Name = StringTable.GetString(-231601570);
        keepPasswordCheckBox.UseVisualStyleBackColor = true;
        borderPanel.BackColor = System.Drawing.SystemColors.ActiveBorder;
        borderPanel.Controls.Add(buttonPanel);
        resources.ApplyResources(borderPanel, StringTable.GetString(-231601460));
        borderPanel.Name = StringTable.GetString(-231601460);
        buttonPanel.BackColor = System.Drawing.SystemColors.Control;
        buttonPanel.Controls.Add(okButton);
        buttonPanel.Controls.Add(cancelButton);
        buttonPanel.Controls.Add(keepPasswordCheckBox);
        resources.ApplyResources(buttonPanel, StringTable.GetString(-231602105));
        buttonPanel.Name = StringTable.GetString(-231602105);
        resources.ApplyResources(okButton, StringTable.GetString(-231601494));
        okButton.Name = StringTable.GetString(-231601494);
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += new System.EventHandler(OnOkClick);
        resources.ApplyResources(cancelButton, StringTable.GetString(-231601479));
        cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        cancelButton.Name = StringTable.GetString(-231601479);
        cancelButton.UseVisualStyleBackColor = true;
        cancelButton.Click += new System.EventHandler(OnCancelClick);
        resources.ApplyResources(contentPanel, StringTable.GetString(-231602051));
        contentPanel.Controls.Add(flowPanel);
        contentPanel.Name = StringTable.GetString(-231602051);
        resources.ApplyResources(flowPanel, StringTable.GetString(-231600246));
        flowPanel.Controls.Add(titleLabel);
        flowPanel.Controls.Add(descriptionLabel);
        flowPanel.Controls.Add(pathLabel);
        flowPanel.Controls.Add(pathTextBox);
        flowPanel.Controls.Add(passwordLabel);
        flowPanel.Controls.Add(passwordTextBox);
        flowPanel.Controls.Add(spacerPanel);
        flowPanel.Name = StringTable.GetString(-231600246);
        resources.ApplyResources(titleLabel, StringTable.GetString(-231600239));
        titleLabel.ForeColor = System.Drawing.Color.FromArgb(0, 51, 153);
        titleLabel.Name = StringTable.GetString(-231600239);
        resources.ApplyResources(descriptionLabel, StringTable.GetString(-231601678));
        descriptionLabel.Name = StringTable.GetString(-231601678);
        resources.ApplyResources(pathLabel, StringTable.GetString(-231601019));
        pathLabel.Name = StringTable.GetString(-231601019);
        pathTextBox.BackColor = System.Drawing.Color.White;
        resources.ApplyResources(pathTextBox, StringTable.GetString(-231600981));
        pathTextBox.Name = StringTable.GetString(-231600981);
        pathTextBox.ReadOnly = true;
        resources.ApplyResources(passwordLabel, StringTable.GetString(-231600210));
        passwordLabel.Name = StringTable.GetString(-231600210);
        spacerPanel.BackColor = System.Drawing.Color.Transparent;
        resources.ApplyResources(spacerPanel, StringTable.GetString(-231600197));
        spacerPanel.Name = StringTable.GetString(-231600197);
        AcceptButton = okButton;
        resources.ApplyResources(this, StringTable.GetString(-231603403));
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.SystemColors.ControlLightLight;
        CancelButton = cancelButton;
        this.Controls.Add(contentPanel);
        this.Controls.Add(borderPanel);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        this.Name = StringTable.GetString(-231600961);
        Shown += new System.EventHandler(OnShown);
        borderPanel.ResumeLayout(false);
        buttonPanel.ResumeLayout(false);
        buttonPanel.PerformLayout();
        contentPanel.ResumeLayout(false);
        contentPanel.PerformLayout();
        flowPanel.ResumeLayout(false);
        flowPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
