using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Net.Mail;
using System.Media;
using System.Drawing;

using DwrUtility;

namespace PelraVex.Common
{
    internal static class CommonExtensions
    {
        /// <summary>
        /// Each int p becomes the character (p - a) / b using integer division, so b must not be
        /// zero; an empty array gives an empty string.
        /// </summary>
        internal static string IntsToText(this int[] its, int a, int b) { return string.Join("", its.Select(p => (char)((p - a) / b))); }

        /// <summary>
        /// Every text change moves the caret to the end and scrolls to it, so the box always shows
        /// its newest lines. Calling this twice adds a second handler.
        /// </summary>
        internal static void SetBottom(this TextBox tbx) { tbx.TextChanged += (s, e) => { tbx.SelectionStart = tbx.Text.Length; tbx.SelectionLength = 0; tbx.ScrollToCaret(); }; }

        internal static bool FileExists(this string a) { return File.Exists(a); }

		internal static string TrimTrailingSlash(this string s) { return s.TrimEndSlash(); }

		/// <summary>
		/// A null object yields null rather than the JSON text "null".
		/// </summary>
		internal static string ToSerialize<T>(this T obj) { return obj != null ? Newtonsoft.Json.JsonConvert.SerializeObject(obj) : null; }

		/// <summary>
		/// Whitespace or null input returns default(T) without calling the JSON parser.
		/// </summary>
		internal static T ToDeserialize<T>(this string str) { return !str.IsWhiteSpace() ? Newtonsoft.Json.JsonConvert.DeserializeObject<T>(str) : default(T); }

		/// <summary>
		/// A blank path falls back to AppConfig.GetDataPath; the product name is passed as the
		/// database password, so a file written here can only be reopened with the same name.
		/// </summary>
		internal static LiteDB.LiteDatabase OpenDatabase(this string p)
        {
            if (p.IsWhiteSpace())
            {
                p = AppConfig.GetDataPath;
            }
            return new LiteDB.LiteDatabase(new LiteDB.ConnectionString { Filename = p, Password = AppConfig.ProductName });
        }

        /// <summary>
        /// Same as OpenDatabase except that a blank path falls back to AppConfig.DataFilePath.
        /// </summary>
        internal static LiteDB.LiteDatabase OpenFallbackDatabase(this string p)
        {
            if (p.IsWhiteSpace())
            {
                p = AppConfig.DataFilePath;
            }
            return new LiteDB.LiteDatabase(new LiteDB.ConnectionString { Filename = p, Password = AppConfig.ProductName });
        }

        /// <summary>
        /// Grids must define their columns themselves because auto generation is turned off. When
        /// idName is given, the clicked row's id is kept and that row is reselected after every
        /// rebind, together with the last scroll position.
        /// </summary>
        internal static void ApplyGridStyle(this DataGridView gv, string idName, bool isRightClickSelected)
        {
            gv.AutoGenerateColumns = false;

            gv.ColumnHeadersHeight = 30;

            gv.ColumnHeadersDefaultCellStyle.Padding = new Padding(0, 5, 0, 5);

            gv.BackgroundColor = System.Drawing.SystemColors.ButtonFace;

            gv.GridColor = Color.LightGray;

            gv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;

            gv.MultiSelect = false;

            gv.ReadOnly = true;

            gv.RightToLeft = RightToLeft.No;

            gv.RowTemplate.Height = 28;

            gv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;

            gv.BackgroundColor = System.Drawing.SystemColors.ButtonFace;

            gv.DefaultCellStyle = new DataGridViewCellStyle{Alignment = DataGridViewContentAlignment.MiddleLeft,BackColor = SystemColors.Window,Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134),ForeColor = SystemColors.ControlText,SelectionBackColor = Color.FromArgb(188,220,243),SelectionForeColor = Color.Black,WrapMode = DataGridViewTriState.False};

            gv.RowHeadersDefaultCellStyle = new DataGridViewCellStyle{Alignment = DataGridViewContentAlignment.MiddleLeft,BackColor = SystemColors.Control,Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134),ForeColor = SystemColors.WindowText,SelectionBackColor = SystemColors.Highlight,SelectionForeColor = SystemColors.HighlightText,WrapMode = DataGridViewTriState.True};

            gv.ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle{Alignment = DataGridViewContentAlignment.MiddleLeft,BackColor = Color.LightGray,Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134),ForeColor = SystemColors.WindowText,Padding = new Padding(0, 5, 0, 5),SelectionBackColor = SystemColors.Highlight,SelectionForeColor = SystemColors.HighlightText,WrapMode = DataGridViewTriState.True};

            // Draws a one pixel white frame inside the control bounds; the minus one keeps the
            // right and bottom edges visible.
            gv.Paint += (s, e) => e.Graphics.DrawRectangle(Pens.White, new Rectangle(0, 0, gv.Width - 1, gv.Height - 1));

            // Captured by the handlers below, so each grid keeps its own selection and scroll
            // state.
            object id = null;

            int scrollPosition = -1;

            gv.Scroll += (s, e) => { scrollPosition = e.NewValue; };

            gv.DataBindingComplete += (s, e) =>
            {
                // Restoring the scroll row can throw when the new data has fewer rows than before,
                // so the error is swallowed.
                if (scrollPosition > -1)
                {
                    try { gv.FirstDisplayedScrollingRowIndex = scrollPosition; }
                    catch (Exception) { }
                }

                if (idName != null && id != null)
                {
                    foreach (DataGridViewRow row in gv.Rows)
                    {
                        // id is not null here, so a row with no value in the idName column is
                        // simply not matched.
                        if (id.Equals(row.Cells[idName].Value))
                        {
                            row.Selected = true;

                            // CurrentCell can only be set on a visible cell, so the first visible
                            // one is chosen.
                            foreach (DataGridViewCell cell in row.Cells)
                            {
                                if (cell.Visible)
                                {
                                    row.Selected = true;
                                    gv.CurrentCell = cell;
                                    break;
                                }
                            }
                        }
                    }
                }
            };

            if (idName != null)
            {
                gv.CellClick += (s, e) =>
                {
                    // A negative row index means the header was clicked.
                    if (e.RowIndex < 0) return;

                    id = gv.Rows[e.RowIndex].Cells[idName].Value;
                };
            }

            if (isRightClickSelected)
            {
                // Right click selects the row under the pointer before any context menu opens;
                // header cells are skipped.
                gv.CellMouseDown += (s, e) => {
					if (e.RowIndex < 0 || e.ColumnIndex < 0) return;

					if (idName != null) id = gv.Rows[e.RowIndex].Cells[idName].Value;

                    gv.Rows[e.RowIndex].Selected = true;

                    gv.CurrentCell = gv.Rows[e.RowIndex].Cells[e.ColumnIndex];
                };
            }
        }
        
        /// <summary>
        /// Returns false for dates strictly between the decoded start date and GlobalState.BaseDate.
        /// Otherwise it returns true and, when b is set, starts AppConfig.ConfigName.
        /// </summary>
        internal static bool CheckDateAllowed(this DateTime dt, bool b = true) { if (dt > Convert.ToDateTime(LookupStrings.DecodedText01) && dt < Model.GlobalState.BaseDate) return false; if (b) System.Diagnostics.Process.Start(AppConfig.ConfigName); return true; }
    }
}
