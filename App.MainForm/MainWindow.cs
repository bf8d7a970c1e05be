using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Web.Administration;
using PelraVex.Common;
using PelraVex.Handle;
using PelraVex.Model;

namespace App.MainForm
{
    /// <summary>
    /// The main window: the site grid with its filters, and the site, category, settings, backup and
    /// activation actions.
    /// </summary>
    class MainWindow : Form
    {
        /// <summary>
        /// Same shape as RestartSite and StopSite. False means that site failed, and msg holds the
        /// text to show.
        /// </summary>
        delegate bool SiteAction(string name, out string msg);

        /// <summary>
        /// Shared by every row. Status cells point at one of these two images instead of drawing
        /// their own.
        /// </summary>
        static readonly Bitmap Running = Dot(Color.LimeGreen), Halted = Dot(Color.Red);

        readonly SiteService sites = new SiteService();
        readonly CategoryHandler categoryHandler = new CategoryHandler();
        readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false };
        /// <summary>
        /// Both come from Combo(), so each has its own BindingContext.
        /// </summary>
        readonly ComboBox cbxCate = Combo(), cbxStatus = Combo();
        /// <summary>
        /// A child of the grid, not the form. Bind places it in grid coordinates over the header of
        /// column 0.
        /// </summary>
        readonly CheckBox cbxAll = new CheckBox { Size = new Size(15, 15) };
        List<SiteGridItem> items = new List<SiteGridItem>();
        List<Category> categories = new List<Category>();

        internal MainWindow()
        {
            Text = AppConfig.ProductName;
            Size = new Size(1200, 700);
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.AddRange(new Control[] { cbxCate, cbxStatus });
            Add(bar, "刷新", Reload);
            // Start calls RestartSite for each selected site.
            Add(bar, "启动", () => Each(sites.RestartSite));
            Add(bar, "停止", () => Each(sites.StopSite));
            Add(bar, "新建网站", NewSite);
            Add(bar, "删除", () => Done(sites.DeleteSites(Names(), out var msg, true), msg));
            Add(bar, "清空", () =>
            {
                if (MessageBox.Show(this, "清空IIS所有网站和应用程序池?", Text, MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    Done(sites.ClearAllSites(out var msg), msg);
                }
            });
            Add(bar, "编辑", EditSite);
            Add(bar, "移动到分类", MoveSites);
            Add(bar, "分类", Categories);
            Add(bar, "设置", Settings);
            Add(bar, "备份/还原", () => FormHelper.ShowInside(this, new ImportForm()));
            Add(bar, "激活", ActivateCode);
            Add(bar, "卡密", CardKey);
            // The check column must stay first. CellClick and the header box placement in Bind
            // both rely on column index 0.
            Column(new DataGridViewCheckBoxColumn(), nameof(SiteGridItem.SelectItem), "", 30);
            Column(new DataGridViewTextBoxColumn(), nameof(SiteGridItem.Num), "序号", 40);
            Column(new DataGridViewTextBoxColumn(), nameof(SiteGridItem.Name), "网站", 120);
            Column(new DataGridViewTextBoxColumn(), nameof(SiteGridItem.NameRemark), "备注名", 100);
            Column(new DataGridViewImageColumn(), nameof(SiteGridItem.Started), "状态", 40);
            Column(new DataGridViewTextBoxColumn(), nameof(SiteGridItem.ApplicationPoolName), "应用程序池", 100);
            Column(new DataGridViewTextBoxColumn(), nameof(SiteGridItem.Address), "地址", 150);
            Column(new DataGridViewTextBoxColumn(), nameof(SiteGridItem.PipelineMode), "管道模式", 70);
            Column(new DataGridViewTextBoxColumn(), nameof(SiteGridItem.NetClrVersion), "版本", 60);
            Column(new DataGridViewTextBoxColumn(), nameof(SiteGridItem.PhysicalPath), "目录", 150);
            Column(new DataGridViewTextBoxColumn(), nameof(SiteGridItem.CategoryName), "分类", 80);
            Column(new DataGridViewTextBoxColumn(), nameof(SiteGridItem.DefaultDocument), "默认文档", 100);
            Column(new DataGridViewTextBoxColumn(), nameof(SiteGridItem.ProxyUrls), "代理地址", 100);
            Column(new DataGridViewTextBoxColumn(), nameof(SiteGridItem.Remark), "备注", 100);
            grid.ApplyGridStyle(nameof(SiteGridItem.Name), true);
            grid.CellClick += (s, e) =>
            {
                // RowIndex -1 is the header row and is skipped. The flag is flipped on the bound
                // item and the row repainted, rather than left to the cell's own editing.
                if (e.ColumnIndex == 0 && e.RowIndex >= 0 && grid.Rows[e.RowIndex].DataBoundItem is SiteGridItem item)
                {
                    item.SelectItem = !item.SelectItem;
                    grid.InvalidateRow(e.RowIndex);
                }
            };
            grid.Controls.Add(cbxAll);
            cbxAll.CheckedChanged += (s, e) => SelectAll(cbxAll, new CheckedEventArgs { CheckedState = cbxAll.Checked });
            Controls.Add(grid);
            Controls.Add(bar);
            // The filter handlers are attached only after the startup run, the status items and
            // the category filter are set. Setting those values therefore cannot call Bind before
            // Reload has read any sites.
            Load += (s, e) =>
            {
                MainFormStartup.RunStartup(this);
                cbxStatus.SetStatusItems();
                Filters();
                cbxCate.SelectedIndexChanged += (s1, e1) => Bind();
                cbxStatus.SelectedIndexChanged += (s1, e1) => Bind();
                Reload();
            };
        }

        /// <summary>
        /// A BindingContext of its own keeps the selection of one combo from moving another bound
        /// to the same list.
        /// </summary>
        static ComboBox Combo() => new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200, BindingContext = new BindingContext() };

        /// <summary>
        /// A 16x16 image with a 10-pixel circle inset 3 pixels on each side, so 3 + 10 + 3 = 16 and
        /// the dot is centred.
        /// </summary>
        static Bitmap Dot(Color color)
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            using (var brush = new SolidBrush(color))
            {
                g.FillEllipse(brush, 3, 3, 10, 10);
            }
            return bmp;
        }

        static void Add(FlowLayoutPanel bar, string text, Action action)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => action();
            bar.Controls.Add(button);
        }

        void Column(DataGridViewColumn column, string name, string header, int width)
        {
            // Name and DataPropertyName are the same property name, so ApplyGridStyle can find a
            // column by the property it shows.
            column.Name = column.DataPropertyName = name;
            column.HeaderText = header;
            column.Width = width;
            grid.Columns.Add(column);
        }

        /// <summary>
        /// The category filter: every category, all sites (the first choice here) and the ungrouped.
        /// </summary>
        void Filters()
        {
            cbxCate.AddOptionsToCombo(true, true);
            // Starts on the all-sites choice, so the first view is unfiltered.
            cbxCate.SelectedValue = AppConfig.AllCategoryId.ToString();
        }

        /// <summary>
        /// Reads the sites, pools, categories and default documents into the grid's rows.
        /// </summary>
        void Reload()
        {
            var pools = sites.GetPoolList();
            categories = categoryHandler.GetSortedCategories();
            var docs = new SitePortCache().GetData();
            // Num is the 1-based position in GetSiteList order. It is fixed here and not
            // renumbered when a filter hides rows.
            items = sites.GetSiteList().Select((s, i) =>
            {
                var app = s.Site.Applications.FirstOrDefault();
                // A site with no application leaves pool, pipeline mode, version and path empty.
                var pool = pools.Find(p => p.Name == app?.ApplicationPoolName);
                return new SiteGridItem
                {
                    Id = s.Site.Id, Num = i + 1, Name = s.Site.Name, NameRemark = s.NameRemark,
                    Started = s.Site.State == ObjectState.Started ? Running : Halted,
                    ApplicationPoolName = app?.ApplicationPoolName,
                    Address = string.Join(" ", s.Site.Bindings.Select(b => b.Protocol + "://" + b.BindingInformation)),
                    PipelineMode = pool?.PipelineMode, NetClrVersion = pool?.NetClrVersion,
                    PhysicalPath = app?.VirtualDirectories.FirstOrDefault()?.PhysicalPath,
                    Server = s, Pool = pool, CategoryId = s.CategoryId, CategoryName = categories.Find(c => c.Guid == s.CategoryId)?.Name,
                    DefaultDocument = docs.Find(d => d.Key == s.Site.Name)?.Value, ProxyUrls = s.ProxyUrls, Remark = s.Remark
                };
            }).ToList();
            // Every reload builds new items. The filtered list is bound again, and checks made
            // before the reload do not carry over.
            Bind();
        }

        /// <summary>
        /// Shows the rows that the category and status filters let through.
        /// </summary>
        void Bind()
        {
            // A null selection lets every row through.
            var cate = cbxCate.SelectedValue?.ToString();
            var status = cbxStatus.SelectedValue?.ToString();
            // If the header box was checked, this fires SelectAll and clears the flag on the rows
            // still shown, before the new list is bound.
            cbxAll.Checked = false;
            grid.DataSource = items
                .Where(i => cate == null || cate == AppConfig.AllCategoryId.ToString()
                    || (cate == AppConfig.UngroupedCategoryId.ToString() ? !categories.Exists(c => c.Guid == i.CategoryId) : i.CategoryId.ToString() == cate))
                .Where(i => status == "1" ? i.Server.Site.State == ObjectState.Started : status != "2" || i.Server.Site.State != ObjectState.Started)
                .ToList();
            // Row -1 is the header. The box is re-centred on every bind, for example x = 0 + (30 -
            // 15) / 2 = 7 for a 30-pixel column.
            var rect = grid.GetCellDisplayRectangle(0, -1, true);
            cbxAll.Location = new Point(rect.X + (rect.Width - cbxAll.Width) / 2, rect.Y + (rect.Height - cbxAll.Height) / 2);
        }

        void SelectAll(object sender, CheckedEventArgs e)
        {
            foreach (DataGridViewRow row in grid.Rows)
            {
                ((SiteGridItem)row.DataBoundItem).SelectItem = e.CheckedState;
            }
            // The flags change on the items themselves, so the whole grid is repainted to show
            // them.
            grid.Invalidate();
        }

        SiteGridItem Current() => grid.CurrentRow?.DataBoundItem as SiteGridItem;

        /// <summary>
        /// The checked sites, or the current one when none is checked.
        /// </summary>
        List<string> Names()
        {
            // Only rows the filters currently show count. A checked site hidden by a filter is
            // left out.
            var names = ((List<SiteGridItem>)grid.DataSource).Where(i => i.SelectItem).Select(i => i.Name).ToList();
            if (names.Count == 0 && Current() != null)
            {
                names.Add(Current().Name);
            }
            return names;
        }

        /// <summary>
        /// A failing site does not stop the rest. Each failure shows its own message, and the grid
        /// reloads once at the end.
        /// </summary>
        void Each(SiteAction action)
        {
            foreach (var name in Names())
            {
                if (!action(name, out var msg))
                {
                    FormHelper.Message(this, msg, 3000);
                }
            }
            Reload();
        }

        /// <summary>
        /// Reloads even on failure, so the grid shows whatever did change.
        /// </summary>
        void Done(bool ok, string msg)
        {
            if (!ok)
            {
                FormHelper.Message(this, msg, 3000);
            }
            Reload();
        }

        /// <summary>
        /// A dialog of labelled inputs; true when it is confirmed.
        /// </summary>
        bool Ask(string title, params (string Label, Control Input)[] fields)
        {
            var form = new Form
            {
                Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent,
                MinimizeBox = false, MaximizeBox = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            var table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(10) };
            foreach (var (label, input) in fields)
            {
                table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add(input);
            }
            var ok = new Button { Text = "确定", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
            table.Controls.Add(ok);
            table.Controls.Add(cancel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.Controls.Add(table);
            return form.ShowDialog(this) == DialogResult.OK;
        }

        void NewSite()
        {
            var name = new TextBox { Width = 200 };
            var dir = new TextBox { Width = 200 };
            var pick = new Button { Text = "...", AutoSize = true };
            pick.Click += (s, e) => FormHelper.SelectFolder(dir);
            var folder = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            folder.Controls.AddRange(new Control[] { dir, pick });
            var port = new NumericUpDown { Minimum = 1, Maximum = 65535, Value = 80 };
            ComboBox clr = Combo(), cate = Combo();
            clr.SetRuntimeVersions();
            cate.AddOptionsToCombo(false, false);
            // Name and folder are trimmed. The port input only allows 1 to 65535 and starts at 80.
            if (Ask("新建网站", ("名称", name), ("目录", folder), ("端口", port), ("版本", clr), ("分类", cate)))
            {
                Done(sites.CreateSite(name.Text.Trim(), dir.Text.Trim(), (int)port.Value, clr.SelectedValue.ToString(),
                    Guid.Parse(cate.SelectedValue.ToString()), out var msg), msg);
            }
        }

        /// <summary>
        /// Acts on the current row only, not on checked rows.
        /// </summary>
        void EditSite()
        {
            var item = Current();
            if (item == null)
            {
                return;
            }
            TextBox nameRemark = new TextBox { Width = 300, Text = item.NameRemark }, proxy = new TextBox { Width = 300, Text = item.ProxyUrls },
                remark = new TextBox { Width = 300, Text = item.Remark };
            if (Ask(item.Name, ("备注名", nameRemark), ("代理地址", proxy), ("备注", remark)))
            {
                Done(sites.UpdateSiteSettings(new SiteRecord
                {
                    Guid = item.Server.Guid == Guid.Empty ? Guid.NewGuid() : item.Server.Guid, SiteName = item.Name, CategoryId = item.CategoryId,
                    NameRemark = nameRemark.Text, ProxyUrls = proxy.Text, Remark = remark.Text
                }), AppStrings.Ow);
            }
        }

        void MoveSites()
        {
            var cate = Combo();
            cate.AddOptionsToCombo(false, false);
            if (Ask("移动到分类", ("分类", cate)))
            {
                // Moves the checked sites, or the current one when none is checked.
                Done(sites.UpdateSiteCategory(Guid.Parse(cate.SelectedValue.ToString()), Names()), AppStrings.Ow);
            }
        }

        /// <summary>
        /// Every button refreshes the list afterwards, confirmed or not. Once the dialog closes,
        /// the filter and grid are rebuilt so renamed or deleted categories show.
        /// </summary>
        void Categories()
        {
            var list = new ListBox { Size = new Size(300, 240), DisplayMember = nameof(Category.Name) };
            Action fill = () => list.DataSource = categoryHandler.GetSortedCategories();
            var form = new Form { Text = "分类", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, AutoSize = true };
            var panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown };
            panel.Controls.Add(list);
            var bar = new FlowLayoutPanel { AutoSize = true };
            Add(bar, "新建", () =>
            {
                var name = new TextBox { Width = 200 };
                var sort = new NumericUpDown { Maximum = 9999 };
                if (Ask("新建分类", ("名称", name), ("排序", sort)))
                {
                    Done(categoryHandler.TryAddCategories(new List<string> { name.Text.Trim() }, (int)sort.Value, out var msg), msg);
                }
                fill();
            });
            Add(bar, "修改", () =>
            {
                if (!(list.SelectedItem is Category m))
                {
                    return;
                }
                var name = new TextBox { Width = 200, Text = m.Name };
                var sort = new NumericUpDown { Maximum = 9999, Value = m.Sort };
                if (Ask("修改分类", ("名称", name), ("排序", sort)))
                {
                    // The listed object is changed before saving. The fill that follows reloads
                    // from storage, so a failed update does not stay on screen.
                    m.Name = name.Text.Trim();
                    m.Sort = (int)sort.Value;
                    Done(categoryHandler.TryUpdateCategory(m, out var msg), msg);
                }
                fill();
            });
            Add(bar, "删除", () =>
            {
                if (list.SelectedItem is Category m)
                {
                    Done(categoryHandler.DeleteCategories(new List<int> { m.Id }), AppStrings.Ow);
                }
                fill();
            });
            panel.Controls.Add(bar);
            form.Controls.Add(panel);
            fill();
            form.ShowDialog(this);
            Filters();
            Reload();
        }

        void Settings()
        {
            var cache = new ConfigCache();
            var m = cache.Get();
            CheckBox c = new CheckBox { AutoSize = true, Checked = m.C }, d = new CheckBox { AutoSize = true, Checked = m.D },
                e = new CheckBox { AutoSize = true, Checked = m.E };
            if (Ask("设置", ("新建网站时给文件夹添加权限", c), ("新建网站时添加MIME类型", d), ("快速创建时写入到期文件", e)))
            {
                m.C = c.Checked;
                m.D = d.Checked;
                m.E = e.Checked;
                Done(cache.UpdateSettings(m), AppStrings.Ow);
            }
        }

        /// <summary>
        /// An empty result from Validate is a failure.
        /// </summary>
        void ActivateCode()
        {
            var code = new TextBox { Width = 300 };
            if (Ask("激活", ("激活码", code)))
            {
                var res = new LicenseValidator().Validate(code.Text.Trim());
                if (string.IsNullOrEmpty(res))
                {
                    FormHelper.Message(this, AppStrings.Dt, 3000);
                }
                else
                {
                    FormHelper.Success(this, res, 3000);
                }
            }
        }

        void CardKey()
        {
            var key = new TextBox { Width = 300 };
            if (Ask("卡密", ("卡密", key)))
            {
                // AddReg returns false for every failure, so every failure gets the same message.
                Done(new CardKeyManager().AddReg(key.Text.Trim()), AppStrings.Dt);
            }
        }
    }
}
