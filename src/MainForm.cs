/*
 * Shows a window for managing encrypted drives (CryptoMount vaults) held in
 * Program.MainContext.Vaults, in one of two layouts chosen by VolumeRegistry.GetAdvancedMode. The
 * simple layout (MainPanel) edits the current vault's drive letter; the advanced layout
 * (MainPanelScrollbar) lists every vault as a row built at runtime and acts on the selected one.
 * RefreshLayout rebuilds the toolbar and list from the shared vault state, and most handlers
 * change a vault, save through VolumeRegistry.SaveVolumes and then call
 * Program.MainContext.RebuildMenu. The selected row's Tag carries its vault, and
 * GetActiveCloudStorage reads it, so driveListControlSelected must be set before any action runs.
 * WndProc also answers other processes: a custom message brings the window forward, and
 * WM_COPYDATA text commands write the vault list to a temp file or open Explorer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RenteVia.Properties;
using RenteVia.CloudStorageProvider;
using System.Linq;
using System.Media;

public sealed partial class MainForm : Form
{
    /// <summary>
    /// Win32 message number for passing a block of data between processes; WndProc matches it to
    /// read text commands from COPYDATASTRUCT.
    /// </summary>
    private const int WM_COPYDATA = 0x004A;

    public ProgressForm ProgressForm;
    /// <summary>
    /// The outer "tableRow" panel of the selected row in advanced mode, or null; its Tag is the
    /// CryptoMount acted on. markDriveSelected sets it and removeDriveSelection clears it.
    /// </summary>
    private Control driveListControlSelected;
    private IContainer components;
    private FolderBrowserDialog folderBrowserDialog;
    private CheckBox checkBoxCheckForUpdates;
    private ToolStrip menuStrip;
    private ToolStripButton menuItemInformation;
    private ToolStripButton menuItemFAQ;
    private ToolStripButton menuItemManual;
    private ToolStripButton menuItemLang;
    private Panel MainPanel;
    private Panel MainPanelRelative;
    private Panel MainPanelScrollbar;
    private TableLayoutPanel tableLayoutPanelClassic;
    private PictureBox pictureBoxEmpty;
    private Panel panel11;
    private Label label13;
    private Label label15;
    private Panel panelEmpty;
    private Label lblTitle;
    private Label labelEmptyHint;
    private PictureBox pictureBoxNotSet;
    private ToolStrip toolStrip1;
    private ToolStripButton btnAdd;
    private ToolStripButton btnImport;
    private ToolStripButton driveListControlRemove;
    private ToolStripButton driveListControlMount;
    private ToolStripButton driveListControlUnmount;
    private Panel panel13;
    private PictureBox pictureBox3;
    private Label labelDriveTitle;
    private Label label12;
    private Label label3;
    private Label label11;
    private Label label14;
    private Label label5C;
    private Panel panel5;
    private ToolStripButton driveListControlProperties;
    private ToolStripButton driveListControlChangePassword;
    private ToolStripButton menuItemForgetPassword;
    private ToolStripLabel toolStripLabel7;
    private ToolStripLabel toolStripLabel2;
    private ToolStripLabel toolStripLabel5;
    private ToolStripLabel toolStripLabel7C;
    private Panel infoPanel;
    private Label label1;
    private Label label7;
    private Label label2;
    private Label label4;
    private ToolStripLabel toolStripLabel1;
    private ToolStripButton menuItemAbout;
    private Panel bottomPanel;
    private Panel panel3;
    private Button btnConfirmChanges;
    private Button btnClose;
    private Panel panel6;
    private FlowLayoutPanel flowLayoutPanel1;
    private Label labelSelectCloudStorage;
    private Label labelSelectDirectory;
    private Label labelRepositoryName;
    private TextBox textBoxRepositoryFolder;
    private Panel panel7;
    private Button buttonSelectCloudStorageDirectory;
    private Button buttonSelectLocationFile;
    private Label labelSelectDirectoryNote;
    private Label labelSelectFileNote;
    private Panel panel8;
    private Label labelDriveLetter;
    private ComboBox comboBoxLetters;
    private Panel label5;
    private ToolStripButton driveListControlChange;
    private TableLayoutPanel tableLayoutPanel3;

    public MainForm()
    {
        InitializeComponent();

        // The wheel handler is attached in code, not in InitializeComponent; it moves focus to the
        // drive list so the wheel scrolls that list in advanced mode.
        this.MouseWheel += new MouseEventHandler(MainForm_MouseWheel);
    }

    /// <summary>
    /// Base size scaled by the factor from AppHelper.getScalingFactor, truncated by the int cast;
    /// at a factor of 1.5 on both axes, 800x350 becomes 1200x525.
    /// </summary>
    private System.Drawing.Size getMinimumSizeDefaultStorage()
    {
        SizeF scaling = AppHelper.getScalingFactor(this);
        return new Size((int)(800f * scaling.Width), (int)(350f * scaling.Height));
    }

    /// <summary>
    /// Advanced-mode minimum for registered users; at a factor of 1.25, 680x350 gives 850x437,
    /// because 437.5 is truncated.
    /// </summary>
    private System.Drawing.Size getMinimumSizeDrives()
    {
        SizeF scaling = AppHelper.getScalingFactor(this);
        return new Size((int)(680f * scaling.Width), (int)(350f * scaling.Height));
    }

    /// <summary>
    /// Simple-mode minimum; switchModeClick also uses it as the window size when leaving advanced
    /// mode.
    /// </summary>
    private System.Drawing.Size getMinimumSizeClassic()
    {
        SizeF scaling = AppHelper.getScalingFactor(this);
        return new Size((int)(520f * scaling.Width), (int)(495f * scaling.Height));
    }

    /// <summary>
    /// In advanced mode this returns the vault of the selected row, or null when nothing is
    /// selected; in simple mode it ignores the selection and returns CurrentVault. Callers call it
    /// again on each line, so every call re-reads the current selection.
    /// </summary>
    private CryptoMount GetActiveCloudStorage()
    {
        if (VolumeRegistry.GetAdvancedMode())
        {
            if (driveListControlSelected != null)
                return (CryptoMount)driveListControlSelected.Tag;
            return null;
        }

        return Program.MainContext.CurrentVault();
    }

    void btnExitClick(object sender, EventArgs e)
    {
        // Hides rather than closes, so the same form instance can be shown again with its state
        // intact.
        Hide();
    }

    /// <summary>
    /// Saves the simple-mode settings for the default drive, then remounts as needed. The three
    /// checks run in this order so that each message names the first missing prerequisite: no
    /// drive, missing local folder, then missing config file.
    /// </summary>
    void changeStorage(object sender, EventArgs e)
    {
        try
        {
            if (Program.MainContext.Vaults.Count == 0)
            {
                MessageBox.Show(LocalizedResources.GetText131());
                return;
            }

            if (!Alphaleonis.Win32.Filesystem.Directory.Exists(Program.MainContext.CurrentVault().LocalPath()))
            {
                MessageBox.Show(LocalizedResources.GetText132());
                return;
            }

            if (!Alphaleonis.Win32.Filesystem.File.Exists(Program.MainContext.CurrentVault().ConfigFile()))
            {
                MessageBox.Show(LocalizedResources.GetText129());
                return;
            }

            // The update preference is saved before the vault checks finish, so it persists even
            // if mounting later throws.
            Settings.Default.checkForUpdates = checkBoxCheckForUpdates.Checked;
            Settings.Default.Save();

            String selectedLetter = (String)comboBoxLetters.SelectedItem;
            String driveLetter = Program.MainContext.CurrentVault().DriveLetter();
            // driveChange is true only when the chosen letter differs from the stored one; it
            // decides below whether a mounted drive is remounted.
            bool driveChange = selectedLetter != driveLetter;
            // The new letter is written to the vault before SaveVolumes so that the saved
            // configuration holds it.
            Program.MainContext.CurrentVault().DriveLetter(selectedLetter);

            VolumeRegistry.SaveVolumes(Program.MainContext.Vaults); // Save configuration

            Hide();

            // Three outcomes: an unmounted vault is mounted with the new letter, a mounted vault
            // whose letter changed is unmounted and remounted so the letter takes effect, and a
            // mounted vault with the same letter is left alone.
            if (!Program.MainContext.CurrentVault().IsMounted)
            {
                Program.MainContext.CurrentVault().MountHidden();
            }
            else
            {
                if (driveChange)
                {
                    Program.MainContext.CurrentVault().Unmount();
                    Program.MainContext.CurrentVault().MountHidden();
                }
            }
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void selectExistingStorageClick(object sender, EventArgs e)
    {
        try
        {
            // Opens the wizard in basic mode as a modal dialog; the finally block rebuilds the
            // menu even if the wizard throws, so vault changes made in it are shown.
            MainForm2 wizard = new MainForm2();
            wizard.SwitchToBasicMode();
            wizard.ShowDialog();
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
        finally
        {
            Program.MainContext.RebuildMenu();
        }
    }

    void newStorageClick(object sender, EventArgs e)
    {
        try
        {
            // Same as selectExistingStorageClick except for the wizard mode set before showing it.
            MainForm2 wizard = new MainForm2();
            wizard.SwitchToBasicOpenMode();
            wizard.ShowDialog();
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
        finally
        {
            Program.MainContext.RebuildMenu();
        }
    }

    /// <summary>
    /// Marshals to the UI thread when needed, because RebuildMenu can be called from worker threads.
    /// </summary>
    public void RefreshLayout()
    {
        if (InvokeRequired)
        {
            RefreshLayoutDelegate refresh = new RefreshLayoutDelegate(RefreshLayout);
            // Invoke blocks the calling thread until the UI thread has run the refresh; the return
            // stops the rest running on the wrong thread.
            Invoke(refresh, new object[0]);
            return;
        }

        if (VolumeRegistry.GetAdvancedMode())
        {
            // Advanced mode uses a smaller minimum width for registered users than for
            // unregistered ones; simple mode has its own taller size.
            MinimumSize = Program.MainContext.IsRegistered() ? getMinimumSizeDrives() : getMinimumSizeDefaultStorage();
        }
        else
        {
            MinimumSize = getMinimumSizeClassic();
        }
        // Restores the size saved by mainFormResizeEnd; VolumeRegistry enforces nothing here, so
        // MinimumSize above keeps the result from going smaller.
        Size = VolumeRegistry.GetWindowSize();
        // Exactly one of the two layouts is visible, chosen by the same mode flag.
        MainPanel.Visible = !VolumeRegistry.GetAdvancedMode();
        MainPanelScrollbar.Visible = VolumeRegistry.GetAdvancedMode();

        ToolStripItemCollection items = menuStrip.Items;
        // The strip is emptied and refilled on every call, so the order of Add calls below is the
        // display order; items whose Alignment is Right (Manual, Lang) are placed at the right
        // end.
        items.Clear();
        // Mono keeps an item in toolStrip1's list when it is added here; the hidden strip's layout
        // would then take it back, so the strip gives its items up as Windows Forms does.
        toolStrip1.Items.Clear();
        items.Add(menuItemManual);
        menuItemManual.Text = LocalizedResources.GetText34() + StringTable.GetString(-231595615);
        items.Add(menuItemLang);
        if (VolumeRegistry.GetAdvancedMode())
        {
            menuItemLang.Text = LocalizedResources.GetText36();
            menuItemLang.Image = LocalizedResources.GetImage2();
            btnAdd.Text = LocalizedResources.GetText33() + StringTable.GetString(-231595615);
            items.Add(btnAdd);
            items.Add(toolStripLabel2);
            btnImport.Text = LocalizedResources.GetText25() + StringTable.GetString(-231595615);
            items.Add(btnImport);
            driveListControlRemove.Text = LocalizedResources.GetText115() + StringTable.GetString(-231595615);
            // Remove, Mount and Unmount start disabled because the list below is rebuilt with no
            // selection; markDriveSelected enables them.
            driveListControlRemove.Enabled = false;
            items.Add(driveListControlRemove);
            items.Add(toolStripLabel5);
            driveListControlMount.Text = LocalizedResources.GetText108() + StringTable.GetString(-231595615);
            driveListControlMount.Enabled = false;
            items.Add(driveListControlMount);
            driveListControlUnmount.Text = LocalizedResources.GetText117() + StringTable.GetString(-231595615);
            driveListControlUnmount.Enabled = false;
            items.Add(driveListControlUnmount);
            items.Add(toolStripLabel7C);
            // The licence and buy buttons are added only for unregistered users; registered users
            // see About directly after the drive buttons.
            if (!Program.MainContext.IsRegistered())
            {
                menuItemInformation.Text = LocalizedResources.GetText31();
                items.Add(menuItemInformation);
                menuItemFAQ.Text = LocalizedResources.GetText27();
                items.Add(menuItemFAQ);
            }
            menuItemAbout.Text = LocalizedResources.GetText32();
            items.Add(menuItemAbout);
            items.Add(toolStripLabel1);
            driveListControlProperties.Text = LocalizedResources.GetText35() + StringTable.GetString(-231595615);
            items.Add(driveListControlProperties);
        }
        else
        {
            menuItemLang.Text = LocalizedResources.GetText26();
            menuItemLang.Image = LocalizedResources.GetImage35();
            if (!Program.MainContext.IsRegistered())
            {
                menuItemInformation.Text = LocalizedResources.GetText31();
                items.Add(menuItemInformation);
                menuItemFAQ.Text = LocalizedResources.GetText27();
                items.Add(menuItemFAQ);
            }
            menuItemAbout.Text = LocalizedResources.GetText32();
            items.Add(menuItemAbout);
            items.Add(toolStripLabel2);
            driveListControlChangePassword.Text = LocalizedResources.GetText28();
            // In simple mode the password actions depend on the current vault: change needs it
            // mounted, forget also needs keepPassword set.
            driveListControlChangePassword.Enabled = Program.MainContext.CurrentVault().IsMounted;
            items.Add(driveListControlChangePassword);
            menuItemForgetPassword.Text = LocalizedResources.GetText29();
            menuItemForgetPassword.Enabled = Program.MainContext.CurrentVault().IsMounted && Program.MainContext.CurrentVault().keepPassword;
            items.Add(menuItemForgetPassword);
        }

        // Advanced mode rebuilds the whole list from the tray's Vaults on every refresh. A
        // selection made earlier points at disposed rows, so panel13 is hidden to match.
        if (VolumeRegistry.GetAdvancedMode())
        {
            clearDriveList();
            foreach (CryptoMount cloudStorage in Program.MainContext.Vaults)
            {
                addDriveRow(cloudStorage);
            }

            // A 1-pixel trailing row named "tableRowEmpty" receives clicks below the last drive;
            // getActivePanel returns null for it, so clicking there clears the selection.
            Panel emptyRow = new Panel();
            emptyRow.Name = "tableRowEmpty";
            emptyRow.MouseClick += new MouseEventHandler(driveRowClick);
            int emptyRowIndex = tableLayoutPanelClassic.RowCount;
            tableLayoutPanelClassic.RowCount = emptyRowIndex + 1;
            tableLayoutPanelClassic.RowStyles.Add(new RowStyle(SizeType.Absolute, 1f));
            tableLayoutPanelClassic.Controls.Add(emptyRow, 0, emptyRowIndex);
            panel13.Visible = false;
            return;
        }

        // Simple mode: fill the read-only folder box and offer drive letters not used by other
        // drives.
        textBoxRepositoryFolder.Text = Program.MainContext.CurrentVault().LocalPath();
        string driveLetter = Program.MainContext.CurrentVault().DriveLetter();
        StringCollection letters = new StringCollection();
        // Char codes 67 to 90 are 'C' to 'Z', so A and B are never offered.
        for (int letter = 67; letter <= 90; letter++)
        {
            letters.Add(((char)letter).ToString());
        }
        // Removes each letter used by an existing drive, except the vault's own letter; with a
        // vault on M and drives C, D and M, the list keeps M and drops C and D. With no stored
        // letter, every letter in use is removed.
        foreach (DriveInfo drive in DriveInfo.GetDrives())
        {
            if (driveLetter.Length == 0 || !drive.Name.Substring(0, 1).ToUpper().Equals(driveLetter.Substring(0, 1).ToUpper()))
            {
                letters.Remove(drive.Name.Substring(0, 1).ToUpper());
            }
        }
        comboBoxLetters.Items.Clear();
        foreach (string letter in letters)
        {
            // Each offered letter gets the same suffix appended before it goes into the list.
            comboBoxLetters.Items.Add(letter + StringTable.GetString(-231598888));
        }
        if (string.IsNullOrEmpty(driveLetter))
        {
            // With no stored letter the last item, the highest free letter, is preselected; with Z
            // free that is Z.
            comboBoxLetters.SelectedIndex = comboBoxLetters.Items.Count - 1;
        }
        else
        {
            comboBoxLetters.SelectedItem = driveLetter;
        }
        checkBoxCheckForUpdates.Checked = Settings.Default.checkForUpdates;
    }

    private void clearDriveList()
    {
        // Rows, controls and row styles are reset together so the next row index starts again at
        // 0; the designer's panel5 and panelEmpty rows are removed as well.
        tableLayoutPanelClassic.RowCount = 0;
        tableLayoutPanelClassic.Controls.Clear();
        tableLayoutPanelClassic.RowStyles.Clear();
    }

    private void addDriveRow(CryptoMount cloudStorage)
    {
        // Each row is nested: the outer tableRow panel has 1-pixel padding around the inner panel,
        // so the outer BackColor shows as a border when markDriveSelected colours both. Every
        // child wires click and double-click, so a click anywhere on the row reaches
        // driveRowClick, which climbs to tableRow.
        PictureBox picture = new PictureBox();
        picture.Name = StringTable.GetString(-231595593);
        picture.BackColor = Color.Transparent;
        picture.Location = new Point(4, -10);
        picture.Size = new Size(50, 50);
        picture.MouseClick += new MouseEventHandler(driveRowClick);
        picture.DoubleClick += new EventHandler(driveRowDoubleClick);
        // The icon has three states: no volume loaded, mounted, or present but unmounted;
        // markDriveSelected uses the same choice for the detail picture.
        if (cloudStorage.Volume() == null)
        {
            picture.Image = LocalizedResources.GetImage10();
        }
        else
        {
            picture.Image = cloudStorage.IsMounted ? LocalizedResources.GetImage11() : LocalizedResources.GetImage15();
        }

        Label title = new Label();
        title.Name = StringTable.GetString(-231595582);
        title.AutoSize = true;
        title.Location = new Point(56, 7);
        title.Text = cloudStorage.VolumeName() + StringTable.GetString(-231595554) + cloudStorage.DriveLetter() + StringTable.GetString(-231599420);
        title.MouseClick += new MouseEventHandler(driveRowClick);
        title.DoubleClick += new EventHandler(driveRowDoubleClick);

        Label path = new Label();
        path.Name = StringTable.GetString(-231595561);
        path.AutoSize = true;
        path.ForeColor = SystemColors.GrayText;
        path.Location = new Point(56, 23);
        path.Text = cloudStorage.LocalPath();
        path.MouseClick += new MouseEventHandler(driveRowClick);
        path.DoubleClick += new EventHandler(driveRowDoubleClick);

        Panel inner = new Panel();
        inner.Name = StringTable.GetString(-231595527);
        inner.Controls.Add(picture);
        inner.Controls.Add(title);
        inner.Controls.Add(path);
        inner.Dock = DockStyle.Fill;
        inner.Location = new Point(1, 1);
        inner.MouseClick += new MouseEventHandler(driveRowClick);
        inner.DoubleClick += new EventHandler(driveRowDoubleClick);

        Panel tableRow = new Panel();
        tableRow.Name = "tableRow";
        tableRow.Controls.Add(inner);
        tableRow.Dock = DockStyle.Fill;
        tableRow.Location = new Point(8, 3);
        tableRow.Padding = new Padding(1);
        tableRow.MouseClick += new MouseEventHandler(driveRowClick);
        tableRow.MouseEnter += new EventHandler(driveRowMouseEnter);
        tableRow.DoubleClick += new EventHandler(driveRowDoubleClick);
        // The vault is kept on the outer row so GetActiveCloudStorage can get it back from the
        // selection.
        tableRow.Tag = cloudStorage;

        // Each row is appended at the next index with a fixed 50-pixel height.
        int rowIndex = tableLayoutPanelClassic.RowCount;
        tableLayoutPanelClassic.RowCount = rowIndex + 1;
        tableLayoutPanelClassic.RowStyles.Add(new RowStyle(SizeType.Absolute, 50f));
        tableLayoutPanelClassic.Controls.Add(tableRow, 0, rowIndex);
    }

    private void removeDriveSelection()
    {
        // Clears the selection first so that later GetActiveCloudStorage calls in advanced mode
        // return null, then disables every per-drive action and hides the detail panel.
        driveListControlSelected = null;
        driveListControlRemove.Enabled = false;
        driveListControlChange.Enabled = false;
        driveListControlMount.Enabled = false;
        driveListControlUnmount.Enabled = false;
        driveListControlChangePassword.Enabled = false;
        menuItemForgetPassword.Enabled = false;
        panel13.Visible = false;
        // Resets every control in the table, including the trailing empty row; resetRowColor
        // handles controls without an inner panel.
        foreach (Control control in tableLayoutPanelClassic.Controls)
        {
            resetRowColor(control);
        }
    }

    private void resetRowColor(Control row)
    {
        row.BackColor = Color.White;
        // The inner panel is looked up by name; the empty row has none, hence the null check.
        Control inner = row.Controls[StringTable.GetString(-231595527)];
        if (inner != null)
        {
            inner.BackColor = Color.White;
        }
    }

    private void markDriveSelected(Control row)
    {
        // Must be assigned first: every GetActiveCloudStorage call below reads the vault from this
        // row's Tag.
        driveListControlSelected = row;
        driveListControlRemove.Enabled = true;
        driveListControlChange.Enabled = true;
        // Mount is offered only for an unmounted vault that has a volume loaded; Unmount and
        // Change Password only for a mounted one.
        driveListControlMount.Enabled = !GetActiveCloudStorage().IsMounted && GetActiveCloudStorage().Volume() != null;
        driveListControlUnmount.Enabled = GetActiveCloudStorage().IsMounted;
        driveListControlChangePassword.Enabled = GetActiveCloudStorage().IsMounted;
        // Forget Password needs both the keep flag and a non-empty stored password.
        menuItemForgetPassword.Enabled = GetActiveCloudStorage().keepPassword && !string.IsNullOrEmpty(GetActiveCloudStorage().Password());
        // Darker outer colour and lighter inner colour form the selection border and fill,
        // matching the designer colours of panel5 and panel11.
        row.BackColor = Color.FromArgb(125, 162, 206);
        row.Controls[StringTable.GetString(-231595527)].BackColor = Color.FromArgb(196, 222, 252);
        if (GetActiveCloudStorage().Volume() == null)
        {
            pictureBox3.Image = LocalizedResources.GetImage10();
        }
        else
        {
            pictureBox3.Image = GetActiveCloudStorage().IsMounted ? LocalizedResources.GetImage11() : LocalizedResources.GetImage15();
        }
        labelDriveTitle.Text = GetActiveCloudStorage().VolumeName() + StringTable.GetString(-231595554) + GetActiveCloudStorage().DriveLetter() + StringTable.GetString(-231599420);
        label5C.Text = GetActiveCloudStorage().LocalPath();
        // Each detail label falls back to the same text when no volume is loaded; otherwise label7
        // reflects rememberSettings, label4 the mount state, label3 the volume mode and label14
        // the volume version.
        label7.Text = GetActiveCloudStorage().Volume() == null ? LocalizedResources.GetText9() : GetActiveCloudStorage().rememberSettings ? LocalizedResources.GetText5() : LocalizedResources.GetText7();
        label4.Text = GetActiveCloudStorage().Volume() == null ? LocalizedResources.GetText9() : GetActiveCloudStorage().IsMounted ? LocalizedResources.GetText5() : LocalizedResources.GetText7();
        label3.Text = GetActiveCloudStorage().Volume() == null ? LocalizedResources.GetText9() : GetActiveCloudStorage().Volume().IsDefaultMode() ? LocalizedResources.GetText6() : LocalizedResources.GetText8();
        label14.Text = GetActiveCloudStorage().Volume() == null ? LocalizedResources.GetText9() : StringTable.GetString(-231595772) + GetActiveCloudStorage().Volume().Version;
        panel13.Visible = true;
    }

    void driveRowClick(object sender, MouseEventArgs e)
    {
        Control selected;
        ContextMenuContext context = new ContextMenuContext();
        context.ClickedRow = sender;
        context.Owner = this;
        try
        {
            selected = getActivePanel(context.ClickedRow);
            // A null result means the empty row was clicked, which clears any selection.
            if (selected == null)
            {
                removeDriveSelection();
                return;
            }
            // Clicking the already selected row skips reselection but still opens the context menu
            // on a right-click.
            if (driveListControlSelected != selected)
            {
                removeDriveSelection();
                markDriveSelected(selected);
            }

            // e is null when called from driveRowDoubleClick, so no menu is shown in that case.
            if (e != null && e.Button == MouseButtons.Right)
            {
                ContextMenuStrip cms = new ContextMenuStrip();
                // The bold first item is Mount or Unmount depending on the state, routed through
                // ContextMenuContext, which holds this form and the clicked control.
                string mountUnmount = GetActiveCloudStorage().IsMounted ? string.Format(LocalizedResources.GetText113(), string.Empty) : LocalizedResources.GetText108();
                mountUnmount = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(mountUnmount);
                var item = new ToolStripMenuItem(mountUnmount, null, new EventHandler(context.OnDefaultItemClick));
                item.Font = new Font(item.Font, item.Font.Style | FontStyle.Bold);
                cms.Items.Add(item);

                // Unmount, password and name-mode items are added only for a mounted vault; Edit
                // and Remove are always present.
                if (GetActiveCloudStorage().IsMounted)
                {
                    cms.Items.Add(new ToolStripMenuItem(CultureInfo.CurrentCulture.TextInfo.ToTitleCase(String.Format(LocalizedResources.GetText117(), string.Empty)), null, delegate { btnUnmount(null, null); }));
                    cms.Items.Add("-");
                    cms.Items.Add(new ToolStripMenuItem(LocalizedResources.GetText102(), null, delegate { changePasswordClick(null, null); }));
                    if (GetActiveCloudStorage().keepPassword)
                    {
                        cms.Items.Add(new ToolStripMenuItem(LocalizedResources.GetText103(), null, delegate { forgetPasswordClick(null, null); }));
                    }
                    cms.Items.Add("-");
                    cms.Items.Add(new ToolStripMenuItem(GetActiveCloudStorage().Volume().IsDefaultMode() ? LocalizedResources.GetText104() : LocalizedResources.GetText106(), null, new EventHandler(toggleNameEncryptionClick)));
                }

                cms.Items.Add(new ToolStripMenuItem(LocalizedResources.GetText105(), null, delegate { editDriveClick(null, null); }));
                cms.Items.Add("-");
                cms.Items.Add(new ToolStripMenuItem(LocalizedResources.GetText115(), null, delegate { btnRemove(null, null); }));

                // The event location is used as the menu offset, relative to the selected row.
                cms.Show(selected, e.Location);
            }
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void driveRowDoubleClick(object sender, EventArgs e)
    {
        try
        {
            // A real double-click first updates the selection through driveRowClick with a null
            // MouseEventArgs, which opens no menu.
            if (e != null)
            {
                driveRowClick(sender, null);
            }

            // A mounted vault opens Explorer on its drive letter; an unmounted one is mounted
            // instead.
            if (GetActiveCloudStorage().IsMounted)
            {
                System.Diagnostics.Process.Start("explorer.exe", GetActiveCloudStorage().DriveLetter());
            }
            else
            {
                GetActiveCloudStorage().MountHidden();
            }
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void driveRowMouseEnter(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Returns the enclosing "tableRow" panel for any control in a row by walking Parent links, or
    /// null for the empty trailing row.
    /// </summary>
    Control getActivePanel(object sender)
    {
        Control control = (Control)sender;
        if (control.Name == "tableRowEmpty")
        {
            return null;
        }

        while (control.Name != "tableRow")
        {
            control = control.Parent;
        }
        return control;
    }

    void toggleNameEncryptionClick(object sender, EventArgs e)
    {
        // For a vault in default mode the confirmation text gets an extra note; unregistered users
        // may switch only out of default mode, getting a second note, and otherwise get a tooltip
        // and nothing changes.
        string note = GetActiveCloudStorage().Volume().IsDefaultMode() ? StringTable.GetString(-231600887) + LocalizedResources.GetText172() : string.Empty;
        if (!Program.MainContext.IsRegistered())
        {
            if (GetActiveCloudStorage().Volume().IsDefaultMode())
            {
                note = note + StringTable.GetString(-231603316) + LocalizedResources.GetText173();
            }
            else
            {
                AppHelper.showToolTip(LocalizedResources.GetText191());
                return;
            }
        }

        GoogleDrive googleDriveProvider = new GoogleDrive();
        // Leaving default mode is refused when Google Drive is installed and the vault's local
        // path starts with its folder, compared case-insensitively.
        if (!GetActiveCloudStorage().Volume().IsDefaultMode() && googleDriveProvider.IsApplictionInstalled())
        {
            string googleDrivePath = googleDriveProvider.GetFolder();
            if (!String.IsNullOrEmpty(googleDrivePath) && GetActiveCloudStorage().LocalPath().ToLower().StartsWith(googleDrivePath.ToLower()))
            {
                MessageBox.Show(LocalizedResources.GetText127());
                return;
            }
        }

        DialogResult dr = MessageBox.Show(String.Format(GetActiveCloudStorage().Volume().IsDefaultMode() ? LocalizedResources.GetText164() : LocalizedResources.GetText165(), note, GetActiveCloudStorage().LocalPath()), LocalizedResources.GetText46(), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

        if (dr == DialogResult.Yes)
        {
            // On Yes the worker runs on a new thread while its progress form is shown modally;
            // ShowDialog blocks this handler until that form closes.
            UploadWorker worker = new UploadWorker();
            worker.Owner = this;
            worker.Log = new StringBuilder();
            worker.ProgressDialogForm = new ProgressForm();
            worker.ProgressDialogForm.statusLabel.Text = string.Empty;
            Thread newThread = new Thread(new ThreadStart(worker.Run));

            newThread.Start();

            worker.ProgressDialogForm.ShowDialog(this);
        }
    }

    void switchModeClick(object sender, EventArgs e)
    {
        try
        {
            // Going from simple to advanced mode asks for confirmation only once.
            if (!VolumeRegistry.GetAdvancedMode())
            {
                DialogResult dr = MessageBox.Show(LocalizedResources.GetText166(), LocalizedResources.GetText167(), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (dr != DialogResult.Yes)
                {
                    return;
                }
            }
            else
            {
                // Going back to simple mode with several vaults keeps only the first: after
                // confirmation the others are unmounted if mounted, removed and the list saved;
                // with three vaults and the second mounted, the second is unmounted and two are
                // removed.
                if (Program.MainContext.Vaults.Count > 1)
                {
                    DialogResult dr = MessageBox.Show(LocalizedResources.GetText168(), LocalizedResources.GetText169(), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    if (dr != DialogResult.Yes)
                    {
                        return;
                    }

                    bool first = true;
                    foreach (CryptoMount cloudStorage in Program.MainContext.Vaults)
                    {
                        if (!first && cloudStorage.IsMounted)
                        {
                            cloudStorage.Unmount();
                        }
                        first = false;
                    }
                    Program.MainContext.Vaults.RemoveRange(1, Program.MainContext.Vaults.Count - 1);
                    VolumeRegistry.SaveVolumes(Program.MainContext.Vaults);
                }
                // The window is shrunk to the simple layout's size before the mode flag flips.
                MinimumSize = getMinimumSizeClassic();
                Size = getMinimumSizeClassic();
            }
            // The flag is flipped only after all confirmations, so a No answer leaves the mode
            // unchanged.
            VolumeRegistry.SetAdvancedMode(!VolumeRegistry.GetAdvancedMode());
            Program.MainContext.RebuildMenu();
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void licenceClick(object sender, EventArgs e)
    {
        try
        {
            SerialNumberForm serialNumberForm = new SerialNumberForm();
            serialNumberForm.ShowDialog();
            serialNumberForm.Focus();
            // The menu is rebuilt after the licence dialog because several toolbar items depend on
            // IsRegistered.
            Program.MainContext.RebuildMenu();
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void buyClick(object sender, EventArgs e)
    {
        try
        {
            System.Diagnostics.Process.Start(LocalizedResources.GetText222());
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void changePasswordClick(object sender, EventArgs e)
    {
        try
        {
            PasswordForm2 passwordForm = new PasswordForm2(GetActiveCloudStorage());
            passwordForm.Focus();
            passwordForm.ShowDialog();
            // Re-reads keepPassword and the stored password after the dialog closes to refresh the
            // Forget Password button.
            menuItemForgetPassword.Enabled = GetActiveCloudStorage().keepPassword && !string.IsNullOrEmpty(GetActiveCloudStorage().Password());
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void forgetPasswordClick(object sender, EventArgs e)
    {
        try
        {
            DialogResult dr = MessageBox.Show(LocalizedResources.GetText162(), LocalizedResources.GetText163(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                // Clearing both the flag and the stored password, then saving, makes the change
                // last across restarts.
                GetActiveCloudStorage().keepPassword = false;
                GetActiveCloudStorage().Password(string.Empty);
                VolumeRegistry.SaveVolumes(Program.MainContext.Vaults);
                MessageBox.Show(LocalizedResources.GetText150());
                Program.MainContext.RebuildMenu();
            }
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void tableLayoutPanelClassic_MouseClick(object sender, MouseEventArgs e)
    {
        try
        {
            // A click on the table background, outside every row, clears the selection.
            removeDriveSelection();
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void MainForm_MouseWheel(object sender, MouseEventArgs e)
    {
        try
        {
            if (VolumeRegistry.GetAdvancedMode())
            {
                // Focusing the table sends wheel scrolling to the drive list; simple mode is
                // unaffected.
                tableLayoutPanelClassic.Focus();
            }
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void btnMount(object sender, EventArgs e)
    {
        try
        {
            // In advanced mode with no selection the active vault is null and nothing happens.
            if (GetActiveCloudStorage() != null)
            {
                GetActiveCloudStorage().MountHidden();
            }
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void btnUnmount(object sender, EventArgs e)
    {
        try
        {
            if (GetActiveCloudStorage() != null)
            {
                GetActiveCloudStorage().Unmount();
            }
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void properties(object sender, EventArgs e)
    {
        try
        {
            PreferencesForm preferencesForm = new PreferencesForm();
            preferencesForm.ShowDialog();
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void btnAddClick(object sender, EventArgs e)
    {
        try
        {
            // Unregistered users are limited to one vault: with one or more vaults present a
            // balloon tip is shown and no wizard opens, though the finally block still rebuilds
            // the menu.
            if (!Program.MainContext.IsRegistered() && Program.MainContext.Vaults.Count > 0)
            {
                AppHelper.showBalloonTip(LocalizedResources.GetText192(), StringTable.GetString(-231600887) + LocalizedResources.GetText193());
                return;
            }
            MainForm2 wizard = new MainForm2();
            wizard.ShowDialog();
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
        finally
        {
            Program.MainContext.RebuildMenu();
        }
    }

    void importClick(object sender, EventArgs e)
    {
        try
        {
            // Same single-vault limit as btnAddClick, reported with a tooltip instead.
            if (!Program.MainContext.IsRegistered() && Program.MainContext.Vaults.Count > 0)
            {
                AppHelper.showToolTip(LocalizedResources.GetText192());
                return;
            }
            MainForm2 wizard = new MainForm2();
            wizard.SwitchToImportMode();
            wizard.ShowDialog();
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
        finally
        {
            Program.MainContext.RebuildMenu();
        }
    }

    void btnRemove(object sender, EventArgs e)
    {
        try
        {
            if (GetActiveCloudStorage() == null)
            {
                return;
            }
            // A mounted vault is unmounted before it leaves the list.
            if (GetActiveCloudStorage().IsMounted)
            {
                GetActiveCloudStorage().Unmount();
            }
            // Removal reads the vault from the selection, so it has to happen before
            // removeDriveSelection clears it.
            Program.MainContext.Vaults.Remove(GetActiveCloudStorage());
            // The removed drive is no longer one to act on.
            removeDriveSelection();
            VolumeRegistry.SaveVolumes(Program.MainContext.Vaults);
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
        finally
        {
            // Runs on success and failure alike so the list shows the vaults that remain.
            Program.MainContext.RebuildMenu();
        }
    }

    void manualClick(object sender, EventArgs e)
    {
        System.Diagnostics.Process.Start(LocalizedResources.GetText224());
    }

    void showInformation(object sender, EventArgs e)
    {
        try
        {
            AboutBox aboutBox = new AboutBox();
            aboutBox.ShowDialog();
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void mainFormResizeEnd(object sender, EventArgs e)
    {
        try
        {
            // Bound to Resize, so the size is saved on each resize while visible; changes made
            // while hidden are not stored.
            if (Visible)
            {
                VolumeRegistry.SetWindowSize(Size);
            }
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void myEventShown(object sender, EventArgs e)
    {
        try
        {
            // The first layout is built when the form is first shown, after which focus goes to
            // the simple panel.
            RefreshLayout();
            this.MainPanel.Focus();
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    void comboBoxLetterSelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // Bound to flowLayoutPanel1.Resize, not the combo box: the spacer panel is kept 4
            // pixels narrower than the resized panel.
            Control control = (Control)sender;
            label5.Width = control.Width - 4;
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
    }

    protected override void WndProc(ref Message message)
    {
        try
        {
            // The custom message is sent to bring this form forward; returning when MainContext is
            // null skips base.WndProc for that message.
            if (message.Msg == AppHelper.WM_CUSTOM_MESSAGE)
            {
                AppHelper.LogInfo("!!!");

                if (Program.MainContext == null)
                {
                    return;
                }

                // On OS version 6.2 Explorer is opened instead: on the first mounted vault for
                // registered users, or on the current vault for unregistered ones when it is
                // mounted.
                if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 2)
                {
                    // win 8 only!!!

                    // automagic startup is done for this instance ==> start explorer
                    if (Program.MainContext.IsRegistered() && Program.MainContext.Vaults != null && Program.MainContext.Vaults.Any(c => c.IsMounted))
                    {
                        AppHelper.LogInfo("automagic should start: explorer: " + Program.MainContext.Vaults.First(c => c.IsMounted).DriveLetter() + StringTable.GetString(-231599247));
                        Process.Start("explorer.exe", Program.MainContext.Vaults.First(c => c.IsMounted).DriveLetter() + StringTable.GetString(-231599247));
                    }
                    else if (!Program.MainContext.IsRegistered() && Program.MainContext.CurrentVault() != null && Program.MainContext.CurrentVault().IsMounted)
                    {
                        AppHelper.LogInfo("automagic should start: explorer: " + Program.MainContext.CurrentVault().DriveLetter() + StringTable.GetString(-231599247));
                        Process.Start("explorer.exe", Program.MainContext.CurrentVault().DriveLetter() + StringTable.GetString(-231599247));
                    }
                }
                else
                {

                    // Otherwise a visible window beeps, takes focus and flashes; a hidden one is
                    // shown unless this is the first run.
                    if (Visible)
                    {
                        SystemSounds.Beep.Play();
                        Focus();
                        NativeMethods.FlashWindow(Handle, true);
                    }

                    else if (!Program.IsFirstRun)
                    {
                        Show();
                    }
                }
            }
            else if (message.Msg == WM_COPYDATA)
            {
                // Data messages are handled only when addressed to this form's own handle.
                if (Handle == message.HWnd)
                {
                    var cds = (NativeMethods.CopyDataStruct)Marshal.PtrToStructure(message.LParam, typeof(NativeMethods.CopyDataStruct));
                    // The payload is read as a null-terminated string from the data pointer of the
                    // COPYDATASTRUCT.
                    string command = Marshal.PtrToStringAuto(cds.lpData);

                    if (Program.MainContext == null || Program.MainContext.Vaults == null)
                    {
                        throw new Exception("Cannot read variables");
                    }

                    if (command == null)
                    {
                        throw new Exception("Cannot read command");
                    }

                    if (command.Equals("getProviderList"))
                    {
                        // Vault names and the language are joined with '#' and written to a fixed
                        // temp file after any old copy is deleted; if JoinNames yields "A#B" and
                        // lang is "de", the file holds "A#B#de".
                        string content = CryptoMount.JoinNames(Program.MainContext.Vaults, "#");
                        if (Settings.Default.lang != null)
                        {
                            content = content + "#" + Settings.Default.lang;
                        }
                        else
                        {
                            content += StringTable.GetString(-231595867);
                        }
                        string tmpFile = Alphaleonis.Win32.Filesystem.Path.Combine(Alphaleonis.Win32.Filesystem.Path.GetTempPath(), "cryptprovider.RenteViaInstance0.tmp");
                        if (Alphaleonis.Win32.Filesystem.File.Exists(tmpFile))
                            Alphaleonis.Win32.Filesystem.File.Delete(tmpFile);

                        File.WriteAllText(tmpFile, content);
                    }
                    else if (command.StartsWith("action"))
                    {
                        // Expects "action|path": the second field names the vault and the path;
                        // with no '|' the index read throws and the error is only logged.
                        string[] actionCommand = command.Split('|');
                        string dialogPath = actionCommand[1];

                        CryptoMount cloudStorage = CryptoMount.FindByName(Program.MainContext.Vaults, dialogPath);
                        ProcessStartInfo startInfo = new ProcessStartInfo("explorer.exe");
                        startInfo.WindowStyle = ProcessWindowStyle.Normal;
                        string resolvedPath = cloudStorage.ResolvePath(dialogPath);
                        // Quotes are stripped from the resolved path and the result is wrapped in
                        // quotes after a shell namespace prefix; a null path becomes empty.
                        startInfo.Arguments = "\"::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\\" + (resolvedPath ?? string.Empty).Replace("\"", string.Empty) + "\"";

                        Process.Start(startInfo);
                    }
                    else
                    {
                        // Unknown commands throw so that the catch below logs them.
                        throw new Exception(string.Format(StringTable.GetString(-231596001), command));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Errors from message handling are only logged, never shown, and the message is still
            // passed on.
            AppHelper.LogInfo(ex.ToString());
        }

        base.WndProc(ref message);
    }

    void myFormClosing(object sender, FormClosingEventArgs e)
    {
        // Only user-initiated closes are turned into hiding; other reasons, such as shutdown or
        // application exit, close the form.
        if (e != null && e.CloseReason == CloseReason.UserClosing)
        {
            Hide();
            e.Cancel = true;
        }
    }

    void StartPropertyPage(object sender, EventArgs e)
    {
        // Opens the wizard at its first page as a modal dialog.
        MainForm2 wizard = new MainForm2();
        wizard.ReopenAsFirstPage();
        wizard.ShowDialog();
    }

    void editDriveClick(object sender, EventArgs e)
    {
        try
        {
            if (GetActiveCloudStorage() == null)
            {
                return;
            }

            MainForm2 wizard = new MainForm2();
            wizard.EditMount(GetActiveCloudStorage());
            wizard.ShowDialog();

            // Saves after the wizard closes, cancelled or not, so edits it made to the vault
            // object are persisted.
            VolumeRegistry.SaveVolumes(Program.MainContext.Vaults);
        }
        catch (Exception ex)
        {
            AppHelper.LogError(ex.ToString());
            MessageBox.Show(ex.Message);
        }
        finally
        {
            Program.MainContext.RebuildMenu();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            // Disposes the designer container before the base form releases its handle and
            // children.
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region UI

    /// <summary>
    /// Builds the controls and applies their localized layout from resources; it also wires the
    /// buttons to handlers, where the information button opens licenceClick, the FAQ button
    /// buyClick, About showInformation, the language button switchModeClick, Confirm changeStorage
    /// and Close btnExitClick. toolStrip1 starts with the advanced-mode buttons, and RefreshLayout
    /// later moves the ones it needs into menuStrip.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
        this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
        this.checkBoxCheckForUpdates = new System.Windows.Forms.CheckBox();
        this.menuStrip = new System.Windows.Forms.ToolStrip();
        this.menuItemInformation = new System.Windows.Forms.ToolStripButton();
        this.menuItemFAQ = new System.Windows.Forms.ToolStripButton();
        this.menuItemAbout = new System.Windows.Forms.ToolStripButton();
        this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
        this.driveListControlChangePassword = new System.Windows.Forms.ToolStripButton();
        this.menuItemForgetPassword = new System.Windows.Forms.ToolStripButton();
        this.menuItemManual = new System.Windows.Forms.ToolStripButton();
        this.menuItemLang = new System.Windows.Forms.ToolStripButton();
        this.toolStripLabel7 = new System.Windows.Forms.ToolStripLabel();
        this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
        this.MainPanel = new System.Windows.Forms.Panel();
        this.panel6 = new System.Windows.Forms.Panel();
        this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
        this.labelSelectCloudStorage = new System.Windows.Forms.Label();
        this.labelSelectDirectory = new System.Windows.Forms.Label();
        this.labelRepositoryName = new System.Windows.Forms.Label();
        this.textBoxRepositoryFolder = new System.Windows.Forms.TextBox();
        this.panel7 = new System.Windows.Forms.Panel();
        this.buttonSelectCloudStorageDirectory = new System.Windows.Forms.Button();
        this.buttonSelectLocationFile = new System.Windows.Forms.Button();
        this.labelSelectDirectoryNote = new System.Windows.Forms.Label();
        this.labelSelectFileNote = new System.Windows.Forms.Label();
        this.panel8 = new System.Windows.Forms.Panel();
        this.labelDriveLetter = new System.Windows.Forms.Label();
        this.comboBoxLetters = new System.Windows.Forms.ComboBox();
        this.label5 = new System.Windows.Forms.Panel();
        this.bottomPanel = new System.Windows.Forms.Panel();
        this.panel3 = new System.Windows.Forms.Panel();
        this.btnConfirmChanges = new System.Windows.Forms.Button();
        this.btnClose = new System.Windows.Forms.Button();
        this.MainPanelRelative = new System.Windows.Forms.Panel();
        this.MainPanelScrollbar = new System.Windows.Forms.Panel();
        this.infoPanel = new System.Windows.Forms.Panel();
        this.panel13 = new System.Windows.Forms.Panel();
        this.label1 = new System.Windows.Forms.Label();
        this.label7 = new System.Windows.Forms.Label();
        this.label2 = new System.Windows.Forms.Label();
        this.label4 = new System.Windows.Forms.Label();
        this.label12 = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.label11 = new System.Windows.Forms.Label();
        this.label14 = new System.Windows.Forms.Label();
        this.label5C = new System.Windows.Forms.Label();
        this.labelDriveTitle = new System.Windows.Forms.Label();
        this.pictureBox3 = new System.Windows.Forms.PictureBox();
        this.tableLayoutPanelClassic = new System.Windows.Forms.TableLayoutPanel();
        this.panel5 = new System.Windows.Forms.Panel();
        this.panel11 = new System.Windows.Forms.Panel();
        this.label13 = new System.Windows.Forms.Label();
        this.label15 = new System.Windows.Forms.Label();
        this.pictureBoxEmpty = new System.Windows.Forms.PictureBox();
        this.panelEmpty = new System.Windows.Forms.Panel();
        this.lblTitle = new System.Windows.Forms.Label();
        this.labelEmptyHint = new System.Windows.Forms.Label();
        this.pictureBoxNotSet = new System.Windows.Forms.PictureBox();
        this.toolStrip1 = new System.Windows.Forms.ToolStrip();
        this.btnAdd = new System.Windows.Forms.ToolStripButton();
        this.toolStripLabel5 = new System.Windows.Forms.ToolStripLabel();
        this.btnImport = new System.Windows.Forms.ToolStripButton();
        this.driveListControlChange = new System.Windows.Forms.ToolStripButton();
        this.driveListControlRemove = new System.Windows.Forms.ToolStripButton();
        this.toolStripLabel7C = new System.Windows.Forms.ToolStripLabel();
        this.driveListControlMount = new System.Windows.Forms.ToolStripButton();
        this.driveListControlUnmount = new System.Windows.Forms.ToolStripButton();
        this.driveListControlProperties = new System.Windows.Forms.ToolStripButton();
        this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
        this.menuStrip.SuspendLayout();
        this.MainPanel.SuspendLayout();
        this.panel6.SuspendLayout();
        this.flowLayoutPanel1.SuspendLayout();
        this.panel7.SuspendLayout();
        this.panel8.SuspendLayout();
        this.bottomPanel.SuspendLayout();
        this.panel3.SuspendLayout();
        this.MainPanelRelative.SuspendLayout();
        this.MainPanelScrollbar.SuspendLayout();
        this.infoPanel.SuspendLayout();
        this.panel13.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
        this.tableLayoutPanelClassic.SuspendLayout();
        this.panel5.SuspendLayout();
        this.panel11.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEmpty)).BeginInit();
        this.panelEmpty.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotSet)).BeginInit();
        this.toolStrip1.SuspendLayout();
        this.tableLayoutPanel3.SuspendLayout();
        this.SuspendLayout();
        // 
        // folderBrowserDialog
        // 
        resources.ApplyResources(this.folderBrowserDialog, "folderBrowserDialog");
        // 
        // checkBoxCheckForUpdates
        // 
        resources.ApplyResources(this.checkBoxCheckForUpdates, "checkBoxCheckForUpdates");
        this.checkBoxCheckForUpdates.Name = "checkBoxCheckForUpdates";
        this.checkBoxCheckForUpdates.UseVisualStyleBackColor = true;
        // 
        // menuStrip
        // 
        resources.ApplyResources(this.menuStrip, "menuStrip");
        this.menuStrip.BackgroundImage = LocalizedResources.GetImage26();
        this.menuStrip.CanOverflow = false;
        this.menuStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.menuItemInformation,
        this.menuItemFAQ,
        this.menuItemAbout,
        this.toolStripLabel2,
        this.driveListControlChangePassword,
        this.menuItemForgetPassword,
        this.menuItemManual,
        this.menuItemLang});
        this.menuStrip.Name = "menuStrip";
        this.menuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
        this.menuStrip.Stretch = true;
        // 
        // menuItemInformation
        // 
        this.menuItemInformation.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.menuItemInformation.Image = LocalizedResources.GetImage16();
        resources.ApplyResources(this.menuItemInformation, "menuItemInformation");
        this.menuItemInformation.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.menuItemInformation.Name = "menuItemInformation";
        this.menuItemInformation.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.menuItemInformation.Click += new System.EventHandler(this.licenceClick);
        // 
        // menuItemFAQ
        // 
        this.menuItemFAQ.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.menuItemFAQ.Image = LocalizedResources.GetImage7();
        resources.ApplyResources(this.menuItemFAQ, "menuItemFAQ");
        this.menuItemFAQ.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.menuItemFAQ.Name = "menuItemFAQ";
        this.menuItemFAQ.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.menuItemFAQ.Click += new System.EventHandler(this.buyClick);
        // 
        // menuItemAbout
        // 
        this.menuItemAbout.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.menuItemAbout.Image = LocalizedResources.GetImage27();
        resources.ApplyResources(this.menuItemAbout, StringTable.GetString(-231594092));
        this.menuItemAbout.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.menuItemAbout.Name = StringTable.GetString(-231594092);
        this.menuItemAbout.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.menuItemAbout.Click += new System.EventHandler(this.showInformation);
        // 
        // toolStripLabel2
        // 
        this.toolStripLabel2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.toolStripLabel2.Image = LocalizedResources.GetImage33();
        resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
        this.toolStripLabel2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
        this.toolStripLabel2.Name = "toolStripLabel2";
        this.toolStripLabel2.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
        // 
        // driveListControlChangePassword
        // 
        this.driveListControlChangePassword.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.driveListControlChangePassword.Image = LocalizedResources.GetImage30();
        resources.ApplyResources(this.driveListControlChangePassword, "driveListControlChangePassword");
        this.driveListControlChangePassword.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.driveListControlChangePassword.Name = "driveListControlChangePassword";
        this.driveListControlChangePassword.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.driveListControlChangePassword.Click += new System.EventHandler(this.changePasswordClick);
        // 
        // menuItemForgetPassword
        // 
        this.menuItemForgetPassword.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.menuItemForgetPassword.Image = LocalizedResources.GetImage8();
        resources.ApplyResources(this.menuItemForgetPassword, StringTable.GetString(-231594005));
        this.menuItemForgetPassword.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.menuItemForgetPassword.Name = StringTable.GetString(-231594005);
        this.menuItemForgetPassword.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.menuItemForgetPassword.Click += new System.EventHandler(this.forgetPasswordClick);
        // 
        // menuItemManual
        // 
        this.menuItemManual.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
        this.menuItemManual.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.menuItemManual.Image = LocalizedResources.GetImage23();
        resources.ApplyResources(this.menuItemManual, "menuItemManual");
        this.menuItemManual.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.menuItemManual.Name = "menuItemManual";
        this.menuItemManual.Padding = new System.Windows.Forms.Padding(5, 3, 5, 3);
        this.menuItemManual.Click += new System.EventHandler(this.manualClick);
        // 
        // menuItemLang
        // 
        this.menuItemLang.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
        this.menuItemLang.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.menuItemLang.Image = LocalizedResources.GetImage35();
        resources.ApplyResources(this.menuItemLang, "menuItemLang");
        this.menuItemLang.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.menuItemLang.Name = "menuItemLang";
        this.menuItemLang.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.menuItemLang.Click += new System.EventHandler(this.switchModeClick);
        // 
        // toolStripLabel7
        // 
        this.toolStripLabel7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.toolStripLabel7.Image = LocalizedResources.GetImage33();
        resources.ApplyResources(this.toolStripLabel7, "toolStripLabel7");
        this.toolStripLabel7.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
        this.toolStripLabel7.Name = "toolStripLabel7";
        this.toolStripLabel7.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
        // 
        // toolStripLabel1
        // 
        this.toolStripLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.toolStripLabel1.Image = LocalizedResources.GetImage33();
        resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
        this.toolStripLabel1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
        this.toolStripLabel1.Name = "toolStripLabel1";
        this.toolStripLabel1.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
        // 
        // MainPanel
        // 
        this.MainPanel.BackColor = System.Drawing.SystemColors.Window;
        this.MainPanel.Controls.Add(this.panel6);
        this.MainPanel.Controls.Add(this.bottomPanel);
        resources.ApplyResources(this.MainPanel, "MainPanel");
        this.MainPanel.Name = "MainPanel";
        // 
        // panel6
        // 
        this.panel6.Controls.Add(this.flowLayoutPanel1);
        resources.ApplyResources(this.panel6, "panel6");
        this.panel6.Name = "panel6";
        // 
        // flowLayoutPanel1
        // 
        this.flowLayoutPanel1.Controls.Add(this.labelSelectCloudStorage);
        this.flowLayoutPanel1.Controls.Add(this.labelSelectDirectory);
        this.flowLayoutPanel1.Controls.Add(this.labelRepositoryName);
        this.flowLayoutPanel1.Controls.Add(this.textBoxRepositoryFolder);
        this.flowLayoutPanel1.Controls.Add(this.panel7);
        this.flowLayoutPanel1.Controls.Add(this.labelSelectDirectoryNote);
        this.flowLayoutPanel1.Controls.Add(this.labelSelectFileNote);
        this.flowLayoutPanel1.Controls.Add(this.panel8);
        this.flowLayoutPanel1.Controls.Add(this.label5);
        resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
        this.flowLayoutPanel1.Name = "flowLayoutPanel1";
        this.flowLayoutPanel1.Resize += new System.EventHandler(this.comboBoxLetterSelectedIndexChanged);
        // 
        // labelSelectCloudStorage
        // 
        resources.ApplyResources(this.labelSelectCloudStorage, "labelSelectCloudStorage");
        this.labelSelectCloudStorage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
        this.labelSelectCloudStorage.Name = "labelSelectCloudStorage";
        // 
        // labelSelectDirectory
        // 
        resources.ApplyResources(this.labelSelectDirectory, "labelSelectDirectory");
        this.labelSelectDirectory.Name = "labelSelectDirectory";
        // 
        // labelRepositoryName
        // 
        resources.ApplyResources(this.labelRepositoryName, "labelRepositoryName");
        this.labelRepositoryName.Name = "labelRepositoryName";
        // 
        // textBoxRepositoryFolder
        // 
        this.textBoxRepositoryFolder.BackColor = System.Drawing.Color.White;
        resources.ApplyResources(this.textBoxRepositoryFolder, "textBoxRepositoryFolder");
        this.textBoxRepositoryFolder.Name = "textBoxRepositoryFolder";
        this.textBoxRepositoryFolder.ReadOnly = true;
        // 
        // panel7
        // 
        this.panel7.Controls.Add(this.buttonSelectCloudStorageDirectory);
        this.panel7.Controls.Add(this.buttonSelectLocationFile);
        resources.ApplyResources(this.panel7, "panel7");
        this.panel7.Name = "panel7";
        // 
        // buttonSelectCloudStorageDirectory
        // 
        resources.ApplyResources(this.buttonSelectCloudStorageDirectory, "buttonSelectCloudStorageDirectory");
        this.buttonSelectCloudStorageDirectory.Name = "buttonSelectCloudStorageDirectory";
        this.buttonSelectCloudStorageDirectory.UseVisualStyleBackColor = true;
        this.buttonSelectCloudStorageDirectory.Click += new System.EventHandler(this.selectExistingStorageClick);
        // 
        // buttonSelectLocationFile
        // 
        resources.ApplyResources(this.buttonSelectLocationFile, "buttonSelectLocationFile");
        this.buttonSelectLocationFile.Name = "buttonSelectLocationFile";
        this.buttonSelectLocationFile.UseVisualStyleBackColor = true;
        this.buttonSelectLocationFile.Click += new System.EventHandler(this.newStorageClick);
        // 
        // labelSelectDirectoryNote
        // 
        resources.ApplyResources(this.labelSelectDirectoryNote, "labelSelectDirectoryNote");
        this.labelSelectDirectoryNote.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(153)))));
        this.labelSelectDirectoryNote.Name = "labelSelectDirectoryNote";
        // 
        // labelSelectFileNote
        // 
        resources.ApplyResources(this.labelSelectFileNote, "labelSelectFileNote");
        this.labelSelectFileNote.Name = "labelSelectFileNote";
        // 
        // panel8
        // 
        this.panel8.Controls.Add(this.labelDriveLetter);
        this.panel8.Controls.Add(this.comboBoxLetters);
        resources.ApplyResources(this.panel8, "panel8");
        this.panel8.Name = "panel8";
        // 
        // labelDriveLetter
        // 
        resources.ApplyResources(this.labelDriveLetter, "labelDriveLetter");
        this.labelDriveLetter.Name = "labelDriveLetter";
        // 
        // comboBoxLetters
        // 
        resources.ApplyResources(this.comboBoxLetters, "comboBoxLetters");
        this.comboBoxLetters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBoxLetters.FormattingEnabled = true;
        this.comboBoxLetters.Name = "comboBoxLetters";
        // 
        // label5
        // 
        this.label5.BackColor = System.Drawing.Color.Transparent;
        resources.ApplyResources(this.label5, "label5");
        this.label5.Name = "label5";
        // 
        // bottomPanel
        // 
        this.bottomPanel.BackColor = System.Drawing.SystemColors.ActiveBorder;
        this.bottomPanel.Controls.Add(this.panel3);
        resources.ApplyResources(this.bottomPanel, "bottomPanel");
        this.bottomPanel.Name = "bottomPanel";
        // 
        // panel3
        // 
        this.panel3.BackColor = System.Drawing.SystemColors.Control;
        this.panel3.Controls.Add(this.btnConfirmChanges);
        this.panel3.Controls.Add(this.checkBoxCheckForUpdates);
        this.panel3.Controls.Add(this.btnClose);
        resources.ApplyResources(this.panel3, "panel3");
        this.panel3.Name = "panel3";
        // 
        // btnConfirmChanges
        // 
        resources.ApplyResources(this.btnConfirmChanges, "btnConfirmChanges");
        this.btnConfirmChanges.Name = "btnConfirmChanges";
        this.btnConfirmChanges.UseVisualStyleBackColor = true;
        this.btnConfirmChanges.Click += new System.EventHandler(this.changeStorage);
        // 
        // btnClose
        // 
        this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        resources.ApplyResources(this.btnClose, "btnClose");
        this.btnClose.Name = "btnClose";
        this.btnClose.UseVisualStyleBackColor = true;
        this.btnClose.Click += new System.EventHandler(this.btnExitClick);
        // 
        // MainPanelRelative
        // 
        this.MainPanelRelative.BackColor = System.Drawing.SystemColors.ControlDarkDark;
        this.MainPanelRelative.Controls.Add(this.MainPanelScrollbar);
        this.MainPanelRelative.Controls.Add(this.MainPanel);
        resources.ApplyResources(this.MainPanelRelative, "MainPanelRelative");
        this.MainPanelRelative.Name = "MainPanelRelative";
        // 
        // MainPanelScrollbar
        // 
        this.MainPanelScrollbar.BackColor = System.Drawing.SystemColors.Control;
        this.MainPanelScrollbar.Controls.Add(this.infoPanel);
        this.MainPanelScrollbar.Controls.Add(this.tableLayoutPanelClassic);
        resources.ApplyResources(this.MainPanelScrollbar, "MainPanelScrollbar");
        this.MainPanelScrollbar.Name = "MainPanelScrollbar";
        // 
        // infoPanel
        // 
        this.infoPanel.BackgroundImage = LocalizedResources.GetImage9();
        resources.ApplyResources(this.infoPanel, "infoPanel");
        this.infoPanel.Controls.Add(this.panel13);
        this.infoPanel.Name = "infoPanel";
        // 
        // panel13
        // 
        this.panel13.BackColor = System.Drawing.Color.Transparent;
        this.panel13.Controls.Add(this.tableLayoutPanel3);
        this.panel13.Controls.Add(this.label5C);
        this.panel13.Controls.Add(this.labelDriveTitle);
        this.panel13.Controls.Add(this.pictureBox3);
        resources.ApplyResources(this.panel13, "panel13");
        this.panel13.Name = "panel13";
        // 
        // label1
        // 
        resources.ApplyResources(this.label1, "label1");
        this.label1.BackColor = System.Drawing.Color.Transparent;
        this.label1.ForeColor = System.Drawing.SystemColors.GrayText;
        this.label1.Name = "label1";
        // 
        // label7
        // 
        resources.ApplyResources(this.label7, "label7");
        this.label7.BackColor = System.Drawing.Color.Transparent;
        this.label7.Name = "label7";
        // 
        // label2
        // 
        resources.ApplyResources(this.label2, "label2");
        this.label2.BackColor = System.Drawing.Color.Transparent;
        this.label2.ForeColor = System.Drawing.SystemColors.GrayText;
        this.label2.Name = "label2";
        // 
        // label4
        // 
        resources.ApplyResources(this.label4, "label4");
        this.label4.BackColor = System.Drawing.Color.Transparent;
        this.label4.Name = "label4";
        // 
        // label12
        // 
        resources.ApplyResources(this.label12, "label12");
        this.label12.BackColor = System.Drawing.Color.Transparent;
        this.label12.ForeColor = System.Drawing.SystemColors.GrayText;
        this.label12.Name = "label12";
        // 
        // label3
        // 
        resources.ApplyResources(this.label3, "label3");
        this.label3.BackColor = System.Drawing.Color.Transparent;
        this.label3.Name = "label3";
        // 
        // label11
        // 
        resources.ApplyResources(this.label11, "label11");
        this.label11.BackColor = System.Drawing.Color.Transparent;
        this.label11.ForeColor = System.Drawing.SystemColors.GrayText;
        this.label11.Name = "label11";
        // 
        // label14
        // 
        resources.ApplyResources(this.label14, "label14");
        this.label14.BackColor = System.Drawing.Color.Transparent;
        this.label14.Name = "label14";
        // 
        // label5C
        // 
        this.label5C.BackColor = System.Drawing.Color.Transparent;
        resources.ApplyResources(this.label5C, "label5C");
        this.label5C.ForeColor = System.Drawing.SystemColors.GrayText;
        this.label5C.Name = "label5C";
        // 
        // labelDriveTitle
        // 
        resources.ApplyResources(this.labelDriveTitle, StringTable.GetString(-231595561));
        this.labelDriveTitle.BackColor = System.Drawing.Color.Transparent;
        this.labelDriveTitle.Name = StringTable.GetString(-231595561);
        // 
        // pictureBox3
        // 
        this.pictureBox3.BackColor = System.Drawing.Color.Transparent;
        resources.ApplyResources(this.pictureBox3, "pictureBox3");
        this.pictureBox3.Name = "pictureBox3";
        this.pictureBox3.TabStop = false;
        // 
        // tableLayoutPanelClassic
        // 
        resources.ApplyResources(this.tableLayoutPanelClassic, "tableLayoutPanelClassic");
        this.tableLayoutPanelClassic.BackColor = System.Drawing.SystemColors.ControlLightLight;
        this.tableLayoutPanelClassic.Controls.Add(this.panel5, 0, 0);
        this.tableLayoutPanelClassic.Controls.Add(this.panelEmpty, 0, 1);
        this.tableLayoutPanelClassic.Name = "tableLayoutPanelClassic";
        this.tableLayoutPanelClassic.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tableLayoutPanelClassic_MouseClick);
        // 
        // panel5
        // 
        this.panel5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(162)))), ((int)(((byte)(206)))));
        this.panel5.Controls.Add(this.panel11);
        resources.ApplyResources(this.panel5, "panel5");
        this.panel5.Name = "panel5";
        // 
        // panel11
        // 
        this.panel11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(222)))), ((int)(((byte)(252)))));
        this.panel11.Controls.Add(this.label13);
        this.panel11.Controls.Add(this.label15);
        this.panel11.Controls.Add(this.pictureBoxEmpty);
        resources.ApplyResources(this.panel11, "panel11");
        this.panel11.Name = "panel11";
        // 
        // label13
        // 
        resources.ApplyResources(this.label13, "label13");
        this.label13.ForeColor = System.Drawing.SystemColors.GrayText;
        this.label13.Name = "label13";
        // 
        // label15
        // 
        resources.ApplyResources(this.label15, "label15");
        this.label15.Name = "label15";
        // 
        // pictureBoxEmpty
        // 
        this.pictureBoxEmpty.BackColor = System.Drawing.Color.Transparent;
        resources.ApplyResources(this.pictureBoxEmpty, "pictureBoxEmpty");
        this.pictureBoxEmpty.Name = "pictureBoxEmpty";
        this.pictureBoxEmpty.TabStop = false;
        // 
        // panelEmpty
        // 
        this.panelEmpty.Controls.Add(this.lblTitle);
        this.panelEmpty.Controls.Add(this.labelEmptyHint);
        this.panelEmpty.Controls.Add(this.pictureBoxNotSet);
        resources.ApplyResources(this.panelEmpty, "panelEmpty");
        this.panelEmpty.Name = "panelEmpty";
        // 
        // lblTitle
        // 
        resources.ApplyResources(this.lblTitle, "lblTitle");
        this.lblTitle.ForeColor = System.Drawing.SystemColors.GrayText;
        this.lblTitle.Name = "lblTitle";
        // 
        // labelEmptyHint
        // 
        resources.ApplyResources(this.labelEmptyHint, StringTable.GetString(-231601644));
        this.labelEmptyHint.Name = StringTable.GetString(-231601644);
        // 
        // pictureBoxNotSet
        // 
        this.pictureBoxNotSet.BackColor = System.Drawing.Color.Transparent;
        resources.ApplyResources(this.pictureBoxNotSet, "pictureBoxNotSet");
        this.pictureBoxNotSet.Name = "pictureBoxNotSet";
        this.pictureBoxNotSet.TabStop = false;
        // 
        // toolStrip1
        // 
        resources.ApplyResources(this.toolStrip1, "toolStrip1");
        this.toolStrip1.BackgroundImage = LocalizedResources.GetImage26();
        this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.btnAdd,
        this.toolStripLabel5,
        this.btnImport,
        this.driveListControlChange,
        this.driveListControlRemove,
        this.toolStripLabel7C,
        this.driveListControlMount,
        this.driveListControlUnmount,
        this.toolStripLabel7,
        this.driveListControlProperties});
        this.toolStrip1.Name = "toolStrip1";
        this.toolStrip1.Stretch = true;
        // 
        // btnAdd
        // 
        this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.btnAdd.Image = LocalizedResources.GetImage29();
        resources.ApplyResources(this.btnAdd, "btnAdd");
        this.btnAdd.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.btnAdd.Name = "btnAdd";
        this.btnAdd.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.btnAdd.Click += new System.EventHandler(this.btnAddClick);
        // 
        // toolStripLabel5
        // 
        this.toolStripLabel5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.toolStripLabel5.Image = LocalizedResources.GetImage33();
        resources.ApplyResources(this.toolStripLabel5, "toolStripLabel5");
        this.toolStripLabel5.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
        this.toolStripLabel5.Name = "toolStripLabel5";
        this.toolStripLabel5.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
        // 
        // btnImport
        // 
        this.btnImport.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.btnImport.Image = LocalizedResources.GetImage1();
        resources.ApplyResources(this.btnImport, StringTable.GetString(-231594555));
        this.btnImport.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.btnImport.Name = StringTable.GetString(-231594555);
        this.btnImport.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.btnImport.Click += new System.EventHandler(this.importClick);
        // 
        // driveListControlChange
        // 
        this.driveListControlChange.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.driveListControlChange.Image = LocalizedResources.GetImage14();
        resources.ApplyResources(this.driveListControlChange, "driveListControlChange");
        this.driveListControlChange.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.driveListControlChange.Name = "driveListControlChange";
        this.driveListControlChange.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.driveListControlChange.Click += new System.EventHandler(this.editDriveClick);
        // 
        // driveListControlRemove
        // 
        this.driveListControlRemove.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.driveListControlRemove.Image = LocalizedResources.GetImage32();
        resources.ApplyResources(this.driveListControlRemove, "driveListControlRemove");
        this.driveListControlRemove.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.driveListControlRemove.Name = "driveListControlRemove";
        this.driveListControlRemove.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.driveListControlRemove.Click += new System.EventHandler(this.btnRemove);
        // 
        // toolStripLabel7C
        // 
        this.toolStripLabel7C.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.toolStripLabel7C.Image = LocalizedResources.GetImage33();
        resources.ApplyResources(this.toolStripLabel7C, "toolStripLabel7C");
        this.toolStripLabel7C.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
        this.toolStripLabel7C.Name = "toolStripLabel7C";
        this.toolStripLabel7C.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
        // 
        // driveListControlMount
        // 
        this.driveListControlMount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.driveListControlMount.Image = LocalizedResources.GetImage28();
        resources.ApplyResources(this.driveListControlMount, "driveListControlMount");
        this.driveListControlMount.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.driveListControlMount.Name = "driveListControlMount";
        this.driveListControlMount.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.driveListControlMount.Click += new System.EventHandler(this.btnMount);
        // 
        // driveListControlUnmount
        // 
        this.driveListControlUnmount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.driveListControlUnmount.Image = LocalizedResources.GetImage41();
        resources.ApplyResources(this.driveListControlUnmount, "driveListControlUnmount");
        this.driveListControlUnmount.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.driveListControlUnmount.Name = "driveListControlUnmount";
        this.driveListControlUnmount.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.driveListControlUnmount.Click += new System.EventHandler(this.btnUnmount);
        // 
        // driveListControlProperties
        // 
        this.driveListControlProperties.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
        this.driveListControlProperties.Image = LocalizedResources.GetImage34();
        resources.ApplyResources(this.driveListControlProperties, "driveListControlProperties");
        this.driveListControlProperties.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
        this.driveListControlProperties.Name = "driveListControlProperties";
        this.driveListControlProperties.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.driveListControlProperties.Click += new System.EventHandler(this.properties);
        // 
        // tableLayoutPanel3
        // 
        resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
        this.tableLayoutPanel3.Controls.Add(this.label1, 0, 0);
        this.tableLayoutPanel3.Controls.Add(this.label14, 3, 1);
        this.tableLayoutPanel3.Controls.Add(this.label11, 2, 1);
        this.tableLayoutPanel3.Controls.Add(this.label4, 1, 1);
        this.tableLayoutPanel3.Controls.Add(this.label2, 0, 1);
        this.tableLayoutPanel3.Controls.Add(this.label7, 1, 0);
        this.tableLayoutPanel3.Controls.Add(this.label12, 2, 0);
        this.tableLayoutPanel3.Controls.Add(this.label3, 3, 0);
        this.tableLayoutPanel3.Name = "tableLayoutPanel3";
        // 
        // MainForm
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.MainPanelRelative);
        this.Controls.Add(this.menuStrip);
        this.Controls.Add(this.toolStrip1);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "MainForm";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.myFormClosing);
        this.Shown += new System.EventHandler(this.myEventShown);
        this.Resize += new System.EventHandler(this.mainFormResizeEnd);
        this.menuStrip.ResumeLayout(false);
        this.menuStrip.PerformLayout();
        this.MainPanel.ResumeLayout(false);
        this.panel6.ResumeLayout(false);
        this.flowLayoutPanel1.ResumeLayout(false);
        this.flowLayoutPanel1.PerformLayout();
        this.panel7.ResumeLayout(false);
        this.panel8.ResumeLayout(false);
        this.panel8.PerformLayout();
        this.bottomPanel.ResumeLayout(false);
        this.panel3.ResumeLayout(false);
        this.panel3.PerformLayout();
        this.MainPanelRelative.ResumeLayout(false);
        this.MainPanelScrollbar.ResumeLayout(false);
        this.infoPanel.ResumeLayout(false);
        this.panel13.ResumeLayout(false);
        this.panel13.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
        this.tableLayoutPanelClassic.ResumeLayout(false);
        this.panel5.ResumeLayout(false);
        this.panel11.ResumeLayout(false);
        this.panel11.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEmpty)).EndInit();
        this.panelEmpty.ResumeLayout(false);
        this.panelEmpty.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNotSet)).EndInit();
        this.toolStrip1.ResumeLayout(false);
        this.toolStrip1.PerformLayout();
        this.tableLayoutPanel3.ResumeLayout(false);
        this.tableLayoutPanel3.PerformLayout();
        this.ResumeLayout(false);
    }

    #endregion

    private sealed partial class ContextMenuContext
    {
        /// <summary>
        /// Form whose handlers the context menu's default item calls.
        /// </summary>
        public MainForm Owner;
        /// <summary>
        /// The control that received the right-click; it may be any child of a row, not the row
        /// itself.
        /// </summary>
        public object ClickedRow;
    }

    private sealed partial class UploadWorker
    {
        /// <summary>
        /// Set before the worker thread starts; the thread and the modal progress form both use
        /// these fields.
        /// </summary>
        public StringBuilder Log;
        public ProgressForm ProgressDialogForm;
        public MainForm Owner;
    }

    /// <summary>
    /// Signature used by RefreshLayout to marshal itself onto the UI thread through Invoke.
    /// </summary>
    private delegate void RefreshLayoutDelegate();
}
