using System.Drawing;
using System.Windows.Forms;
using PelraVex.Common;

namespace App.MainForm
{
    /// <summary>
    /// Notices that close themselves.
    /// </summary>
    static class Notifier
    {
        /// <summary>
        /// Shows the title and texts for three seconds: style 1 as a warning, any other as a notice.
        /// </summary>
        internal static void Show(string title, string text1, string text2, int style)
        {
            var text = title + "\r\n" + text1 + "\r\n" + text2;
            if (style == 1)
            {
                FormHelper.Message(Form.ActiveForm, text, 3000);
            }
            else
            {
                FormHelper.Success(Form.ActiveForm, text, 3000);
            }
        }
    }

    /// <summary>
    /// A window with a progress bar; marquee when the length of the work is not known.
    /// </summary>
    class ProgressForm : Form
    {
        internal ProgressForm(bool marquee)
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(320, 40);
            Controls.Add(new ProgressBar { Dock = DockStyle.Fill, Style = marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks });
        }
    }
}
