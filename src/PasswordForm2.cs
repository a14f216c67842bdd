using System.Windows.Forms;

using BoxCryptor.Controls;

public sealed partial class PasswordForm2 : Form
{
    #region Fields

    private readonly string path;

    private readonly LinkStatus status;

    private readonly CryptoMount mount;

    #endregion

    #region Methods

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

    /// <param name="path">Путь к зашифрованной папке</param>
    public PasswordForm2(string path)
    {
        InitializeComponent();
        this.path = path;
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
        this.mount = mount;
        InitializeComponent();
        passwordChanger.Check = new CheckPass(CheckMountPasswordHandler);
        passwordSetter.Visible = false;
        status = LinkStatus.New;
    }
    #endregion
}
