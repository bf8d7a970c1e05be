using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using DwrUtility;
using Microsoft.Web.Administration;
using PelraVex.Handle;
using PelraVex.Model;

namespace PelraVex.Common
{
    /// <summary>
    /// Messages, pickers and the site backup.
    /// </summary>
    internal static class FormHelper
    {
        /// <summary>
        /// A warning that closes itself after ms milliseconds.
        /// </summary>
        internal static void Message(Form owner, string text, int ms) => Show(owner, text, Color.Firebrick, ms);

        /// <summary>
        /// A success message that closes itself after ms milliseconds.
        /// </summary>
        internal static void Success(Form owner, string text, int ms) => Show(owner, text, Color.SeaGreen, ms);

        private static void Show(Form owner, string text, Color color, int ms)
        {
            var tip = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, TopMost = true, StartPosition = FormStartPosition.Manual, BackColor = color };
            var label = new Label { Text = text, AutoSize = true, ForeColor = Color.White, BackColor = color, Padding = new Padding(16), MaximumSize = new Size(480, 0) };
            tip.Controls.Add(label);
            tip.ClientSize = label.PreferredSize;
            var area = owner?.Bounds ?? Screen.PrimaryScreen.WorkingArea;
            tip.Load += (s, e) => tip.Location = new Point(area.X + (area.Width - tip.Width) / 2, area.Y + (area.Height - tip.Height) / 2);
            tip.Show();
            Task.Delay(ms).ContinueWith(t => tip.BeginInvoke(new Action(tip.Close)));
        }

        /// <summary>
        /// Picks a folder into the text box.
        /// </summary>
        internal static void SelectFolder(TextBox tbx)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = tbx.Text })
            {
                if (dialog.ShowDialog(tbx.FindForm()) == DialogResult.OK)
                {
                    tbx.Text = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Picks a file into the text box.
        /// </summary>
        internal static void SelectFile(TextBox tbx, string dir, string title, string filter, string fileName)
        {
            using (var dialog = new OpenFileDialog { InitialDirectory = dir, Title = title, Filter = filter, FileName = fileName })
            {
                if (dialog.ShowDialog(tbx.FindForm()) == DialogResult.OK)
                {
                    tbx.Text = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Opens a form over another, inside it.
        /// </summary>
        internal static void ShowInside(Form owner, Form form)
        {
            form.TopLevel = false;
            owner.Controls.Add(form);
            form.Location = new Point(Math.Max((owner.ClientSize.Width - form.Width) / 2, 0), Math.Max((owner.ClientSize.Height - form.Height) / 2, 0));
            form.Show();
            form.BringToFront();
        }

        /// <summary>
        /// Backs up the sites: the IIS pools and sites as XML and an IIS configuration backup go into
        /// the data file, which is then copied into dir as file.
        /// </summary>
        internal static bool BackupSites(string dir, out string error, out string file)
        {
            file = null;
            if (!BackupManager.CreateBackup(out var name, out error))
            {
                return false;
            }
            var zip = Path.Combine(Path.GetTempPath(), name);
            try
            {
                if (!ZipHelper.Compression(BackupManager.BackupDir(name), zip, out error))
                {
                    return false;
                }
                var sm = new ServerManager();
                var model = new BlobRecord
                {
                    Guid = Guid.NewGuid(),
                    CreatedAt = DateTime.Now,
                    Header = CompressHelper.Compress(Encoding.UTF8.GetBytes(BackupManager.Pools(sm))),
                    Body = CompressHelper.Compress(Encoding.UTF8.GetBytes(BackupManager.Sites(sm))),
                    ContentType = "application/zip",
                    FileName = name,
                    Checksum = File.ReadAllBytes(zip)
                };
                if (!new SiteService().ValidateAndUpdateBinding(model))
                {
                    error = AppStrings.Em;
                    return false;
                }
                file = Path.Combine(dir, name + Path.GetFileName(AppConfig.GetDataPath));
                using (var db = AppConfig.GetDataPath.OpenDatabase())
                {
                    // Folds LiteDB's log into the data file, so that the copy holds everything.
                    db.Checkpoint();
                }
                File.Copy(AppConfig.GetDataPath, file, true);
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
            finally
            {
                FileHelper.DeleteFile(zip, true);
                BackupManager.DeleteBackup(name, out _);
            }
        }

        /// <summary>
        /// Checks the file chosen for a restore.
        /// </summary>
        internal static bool CheckRestoreFile(string file, out string error)
        {
            error = file.IsWhiteSpace() || !File.Exists(file) ? Strings.Ur : null;
            return error == null;
        }
    }
}
