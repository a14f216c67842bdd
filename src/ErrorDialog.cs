using System.Drawing;

/// <summary>
/// Shows an error as a MessageForm: heading, body and, when given, a link.
/// </summary>
internal static class ErrorDialog
{
    public static void Show(string heading, string body, string link, Image image, string title)
    {
        MessageForm form = new MessageForm(link);
        form.Text = title;
        form.headingLabel.Text = heading;
        form.bodyLabel.Text = body;
        form.ShowDialog();
    }
}
