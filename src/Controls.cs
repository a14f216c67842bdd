using System.Drawing;
using System.Windows.Forms;

namespace RenteVia.Controls
{
    /// <summary>
    /// Tells whether a typed password is the right one.
    /// </summary>
    public delegate bool CheckPass(string password);

    /// <summary>
    /// A new password typed twice.
    /// </summary>
    public sealed class PasswordSetter : UserControl
    {
        private readonly TextBox newTextBox;
        private readonly TextBox repeatTextBox;

        public PasswordSetter()
        {
            newTextBox = PasswordRows.Add(this, 0, "newPasswordLabel");
            repeatTextBox = PasswordRows.Add(this, 1, "repeatPasswordLabel");
            Size = new Size(370, 56);
        }

        public string NewPassword
        {
            get { return newTextBox.Text; }
            set
            {
                newTextBox.Text = value;
                repeatTextBox.Text = value;
            }
        }

        public bool ShowPassword
        {
            set
            {
                newTextBox.UseSystemPasswordChar = !value;
                repeatTextBox.UseSystemPasswordChar = !value;
            }
        }

        public new bool Validated
        {
            get { return Error.Length == 0; }
        }

        /// <summary>
        /// Why the typed password cannot be taken, or an empty string when it can.
        /// </summary>
        public string Error
        {
            get { return PasswordRows.Error(newTextBox.Text, repeatTextBox.Text); }
        }
    }

    /// <summary>
    /// The old password, checked through Check, and a new password typed twice.
    /// </summary>
    public sealed class PasswordChanger : UserControl
    {
        public CheckPass Check;

        private readonly TextBox oldTextBox;
        private readonly TextBox newTextBox;
        private readonly TextBox repeatTextBox;

        public PasswordChanger()
        {
            oldTextBox = PasswordRows.Add(this, 0, "oldPasswordLabel");
            newTextBox = PasswordRows.Add(this, 1, "newPasswordLabel");
            repeatTextBox = PasswordRows.Add(this, 2, "repeatPasswordLabel");
            Size = new Size(370, 84);
        }

        public string NewPassword
        {
            get { return newTextBox.Text; }
        }

        /// <summary>
        /// Why the change cannot be made, or an empty string when it can. The old password is
        /// checked only once the new one is acceptable.
        /// </summary>
        public string Error
        {
            get
            {
                string error = PasswordRows.Error(newTextBox.Text, repeatTextBox.Text);
                if (error.Length == 0 && !Check(oldTextBox.Text))
                {
                    return "oldPasswordWrong";
                }
                return error;
            }
        }
    }

    internal static class PasswordRows
    {
        /// <summary>
        /// Adds a caption and a password box as row <paramref name="row"/> of the control.
        /// </summary>
        public static TextBox Add(Control owner, int row, string caption)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(0, row * 28 + 6);
            label.Text = caption;

            TextBox textBox = new TextBox();
            textBox.Location = new Point(150, row * 28 + 3);
            textBox.Size = new Size(220, 20);
            textBox.UseSystemPasswordChar = true;
            textBox.TabIndex = row;

            owner.Controls.Add(label);
            owner.Controls.Add(textBox);
            return textBox;
        }

        public static string Error(string password, string repeated)
        {
            if (password.Length == 0)
            {
                return "passwordEmpty";
            }
            if (password != repeated)
            {
                return "passwordsDiffer";
            }
            return string.Empty;
        }
    }
}
