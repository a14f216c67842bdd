using System;
using System.Windows.Forms;

using RenteVia.Controls;

public sealed partial class PasswordForm2 : Form
{
    #region Fields

    private readonly string volumeList;

    private readonly LinkStatus status;

    private readonly CryptoMount mount;

    #endregion

    #region Methods

    /// <summary>
    /// App-password mode (Change): only passwordSetter is shown, and NewPassword reads from it.
    /// </summary>
    public PasswordForm2()
    {
        InitializeComponent();
        status = LinkStatus.Change;
        passwordChanger.Visible = false;
        linkLabelInfo.Text = LocalizedResources.GetText41();
        labelWarning.Text = LocalizedResources.GetText43();
        labelInfo.Text = LocalizedResources.GetText44();
        this.Text = LocalizedResources.GetText44();
        labelError.Visible = false;
        checkBoxCheckLink.Visible = false;
    }

    /// <param name="volumeList">The stored volume list, decompressed; the old password must verify it.</param>
    public PasswordForm2(string volumeList)
    {
        // Opening mode: passwordChanger accepts the old password only if it verifies volumeList.
        InitializeComponent();
        this.volumeList = volumeList;
        status = LinkStatus.Opening;
        passwordSetter.Visible = false;
        passwordChanger.Check = new CheckPass(CheckPasswordHandler);
        linkLabelInfo.Text = LocalizedResources.GetText41();
        labelWarning.Text = LocalizedResources.GetText40();
        labelError.Visible = false;
        checkBoxCheckLink.Visible = false;
    }

    public PasswordForm2(CryptoMount mount)
    {
        // Vault mode (New): the old password must unwrap the mount's master key, and OK rewraps
        // that key.
        this.mount = mount;
        InitializeComponent();
        passwordChanger.Check = new CheckPass(CheckMountPasswordHandler);
        passwordSetter.Visible = false;
        status = LinkStatus.New;
    }

    /// <summary>
    /// The new password: the one set for the app password, otherwise the one typed as the
    /// replacement of the old.
    /// </summary>
    public string NewPassword()
    {
        // Opening and New both read the new password from passwordChanger.
        return status == LinkStatus.Change ? passwordSetter.NewPassword : passwordChanger.NewPassword;
    }

    /// <summary>
    /// The old app password is right when it verifies the volume list this dialog was given.
    /// </summary>
    private bool CheckPasswordHandler(string password)
    {
        return new StringProtector(password).Verify(volumeList);
    }

    /// <summary>
    /// The old vault password is right when it unwraps the vault's master key, as
    /// MainForm2.CheckPassword checks it.
    /// </summary>
    private bool CheckMountPasswordHandler(string password)
    {
        // Null or empty passwords are refused without trying an unwrap.
        if (String.IsNullOrEmpty(password))
        {
            return false;
        }
        try
        {
            // The instance is discarded; only whether the constructor throws matters. Each call
            // also starts that constructor's background thread.
            new CryptoHelper(password, mount.Volume().WrappedKey, mount.Volume().KeySizeBits, mount.Volume().ChunkSize, mount.Volume().GetSaltBytes(), mount.Volume().Iterations, true);
            return true;
        }
        catch (Exception)
        {
            // Any exception counts as a refused password, not only a wrong-password failure.
            return false;
        }
    }

    /// <summary>
    /// A refused password is shown in labelError and the dialog stays. For a vault the master key
    /// is wrapped with the new password and the key file saved; a kept password and the volume
    /// list follow.
    /// </summary>
    private void ButtonOkClick(object sender, EventArgs e)
    {
        try
        {
            string error = status == LinkStatus.Change ? passwordSetter.Error : passwordChanger.Error;
            // An empty Error means the active control accepts its input. Error must not be null.
            if (error.Length > 0)
            {
                labelError.Text = error;
                labelError.Visible = true;
                return;
            }

            if (status == LinkStatus.New)
            {
                // The wrapped key is saved to the key file first, then the kept password and the
                // volume list are updated. An exception skips the remaining steps and the dialog
                // stays open.
                mount.Volume().WrappedKey = mount.ActiveCryptor.WrapKey(NewPassword());
                mount.Volume().Save(mount.ConfigFile());
                // The password is stored only when the mount keeps it.
                if (mount.keepPassword)
                {
                    mount.Password(NewPassword());
                }
                VolumeRegistry.SaveVolumes(Program.MainContext.Vaults);
            }

            // Reached only when nothing threw, so the caller sees OK only after every save.
            DialogResult = DialogResult.OK;
            Close();
        }
        catch (Exception ex)
        {
            // The full exception is logged, only its message is shown, and the dialog stays open.
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    private void ButtonCancelClick(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }
    #endregion
}
