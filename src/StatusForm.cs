using System.Windows.Forms;

internal sealed partial class StatusForm : Form
{
    #region Methods

    public StatusForm()
    {
        InitializeComponent();

        this.Text = string.Format(LocalizedResources.GetText101(), GetProductName());

        labelCreatedBy.Text = GetCreatedByText();

        labelVersion.Text = string.Format(LocalizedResources.GetText22(), GetVersionText());

        label2.Text = GetDescriptionText();

        label3.Text = GetCopyrightText();

        if (Program.MainContext.IsPortable())
        {
            labelCreatedBy.Text = labelCreatedBy.Text + StringTable.GetString(-231603316) + LocalizedResources.GetText24();
        }

        CenterToScreen();
    }
    #endregion
}
