using System.Drawing;
using System.Windows.Forms;
using PelraVex.Common;

namespace App.MainForm
{
    /// <summary>
    /// The backup and restore window; ImportPanelBinder wires its controls.
    /// </summary>
    class ImportForm : Form
    {
        /// <summary>
        /// The flow breaks after the backup button, the file picker and the restore button, giving
        /// four rows: folder with backup, file with picker, list with restore, then the message
        /// box.
        /// </summary>
        internal TextBox tbxDir = new TextBox { Width = 420 };
        internal Button btnSelDir = new Button { Text = "...", Width = 40 };
        internal Button btnBak = new Button { Text = "备份网站", Width = 120 };
        internal TextBox tbxFile = new TextBox { Width = 420 };
        internal Button btnSelFile = new Button { Text = "...", Width = 40 };
        internal ComboBox cbxList = new ComboBox { Width = 466, DropDownStyle = ComboBoxStyle.DropDownList };
        internal Button btnBack = new Button { Text = "导入网站", Width = 120 };
        internal TextBox tbxMsg = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Size = new Size(600, 220) };

        internal ImportForm()
        {
            Text = "备份/还原";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(640, 360);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(10) };
            panel.Controls.AddRange(new Control[] { tbxDir, btnSelDir, btnBak, tbxFile, btnSelFile, cbxList, btnBack, tbxMsg });
            panel.SetFlowBreak(btnBak, true);
            panel.SetFlowBreak(btnSelFile, true);
            panel.SetFlowBreak(btnBack, true);
            Controls.Add(panel);
            tbxMsg.SetBottom();
            // Events are bound last, once every control exists and sits in the panel.
            ImportPanelBinder.BindEvents(this);
        }
    }
}
