using System.ComponentModel;
using System.Windows.Forms;

public sealed partial class MessageForm : Form
{
    #region Fields

    private string link;

    #endregion

    #region Components

    private IContainer components;

    #endregion

    #region Controls

    private System.Windows.Forms.Panel panelTop;
    private System.Windows.Forms.FlowLayoutPanel topPanel;
    private System.Windows.Forms.Panel panelBottom;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Button buttonOK;
    public System.Windows.Forms.Label headingLabel;
    public System.Windows.Forms.Label bodyLabel;
    public System.Windows.Forms.LinkLabel linkLabel;

    #endregion

    #region Methods

    public MessageForm(string link)
    {
        InitializeComponent();
        this.link = link;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion
}
