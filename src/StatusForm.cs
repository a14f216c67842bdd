using System;
using System.Reflection;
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

        // Centering runs last, after all texts and sizes are set.
        CenterToScreen();
    }

    private static string GetProductName()
    {
        return GetAttributeText<AssemblyProductAttribute>(attribute => attribute.Product);
    }

    private static string GetCreatedByText()
    {
        return GetAttributeText<AssemblyCompanyAttribute>(attribute => attribute.Company);
    }

    private static string GetVersionText()
    {
        // Returns the four-part assembly version from Version.ToString, for example 1.2.0.0.
        return Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }

    private static string GetDescriptionText()
    {
        return GetAttributeText<AssemblyDescriptionAttribute>(attribute => attribute.Description);
    }

    private static string GetCopyrightText()
    {
        return GetAttributeText<AssemblyCopyrightAttribute>(attribute => attribute.Copyright);
    }

    /// <summary>
    /// The text of the program assembly's attribute of type T, or an empty string when the
    /// assembly does not carry one.
    /// </summary>
    private static string GetAttributeText<T>(Func<T, string> text) where T : Attribute
    {
        T attribute = (T)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(T));
        return attribute == null ? string.Empty : text(attribute);
    }
    #endregion
}
