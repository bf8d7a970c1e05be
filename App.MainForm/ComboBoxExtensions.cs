/*
 * Extension methods that fill WinForms ComboBoxes with text and value pairs, either from fixed
 * lists or from stored categories. Every list goes through Set, which wraps each dictionary entry
 * in a ComboItem and binds DisplayText as the shown text and RealValue as the value. Callers then
 * pick the starting entry by setting SelectedValue to one of the string values. AddOptionsToCombo
 * merges its fixed entries with categories read through one shared CategoryHandler.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using PelraVex.Handle;
using PelraVex.Model;
using PelraVex.Common;
using DwrUtility;

namespace App.MainForm
{
    //ComboBox加载控件
    static class ComboBoxExtensions
    {
        /// <summary>
        /// Fills a category list from Category records. The keys are display texts, so a category name
        /// that equals one of the fixed entries is left out.
        /// </summary>
        internal static void AddOptionsToCombo(this ComboBox cb, bool includeAll, bool includeUngrouped, string defaultText = "默认")
        {
            List<Category> all = BizCate.GetSortedCategories();
            // Dictionary.Add throws on a repeated key, so defaultText must differ from the
            // ungrouped text and from AppConfig.Cn whenever those entries are added; only category
            // names are guarded with ContainsKey.
            Dictionary<string, string> dict = new Dictionary<string, string>() { { defaultText, AppConfig.DefaultCategoryId.ToString() }
            };
            if (includeUngrouped)
            {
                dict.Add("所有未分组", AppConfig.UngroupedCategoryId.ToString());
            }
            if (includeAll)
            {
                dict.Add(AppConfig.Cn, AppConfig.AllCategoryId.ToString());
            }

            foreach (Category p in all)
            {
                // A second category with the same name is dropped here too, so only the first one
                // in sorted order keeps its Guid as the value.
                if (!dict.ContainsKey(p.Name))
                {
                    dict.Add(p.Name, p.Guid.ToString());
                }
            }
            // BindDictionary selects "0" first. The next line then overrides that with
            // AppConfig.DefaultCategoryId.
            cb.BindDictionary(dict);
            cb.SelectedValue = AppConfig.DefaultCategoryId.ToString();
        }

        /// <summary>
        /// Status filter values run from "0" to "2", and "0" is the entry selected at start.
        /// </summary>
        internal static void SetStatusItems(this ComboBox cb)
        {
            var dict = new Dictionary<string, string>() { { "全部", "0" },
                                                          { "运行", "1" },
                                                          { "停止", "2" },
            };
            cb.BindDictionary(dict);
            cb.SelectedValue = "0";
        }

        /// <summary>
        /// ImportPanelBinder reads these values as numbers: "0" counts as no choice, 2, 3 and 4 get
        /// their own handling, and 1 goes straight to the plain merge.
        /// </summary>
        internal static void SetRestoreStrategies(this ComboBox cb)
        {
            var dict = new Dictionary<string, string>() { { "请选择", "0" },
                                                          { "遇到网站重名冲突时：终止并回滚数据", "1" },
                                                          { "遇到网站重名冲突时：跳过现有重名并继续执行  (现有的网站不会被删除，如果重名以现有的网站为准)", "2" },
                                                          { "遇到网站重名冲突时：覆盖现有重名并继续执行  (现有的网站不会被删除，如果重名以导入的网站为准)", "3" },
                                                          { "遇到网站重名冲突时：清空IIS所有数据继续执行 (应用于服务器之间迁移)", "4" },
            };
            cb.BindDictionary(dict);
            cb.SelectedValue = "0";
        }

        /// <summary>
        /// Binds through Set and then tries to select the entry whose value is "0"; callers whose
        /// lists use other values set SelectedValue again afterwards.
        /// </summary>
        internal static void BindDictionary(this ComboBox cb, Dictionary<string, string> dict)
        {
            Set(cb, dict);
            cb.SelectedValue = "0";
        }

        internal static void SetRuntimeVersions(this ComboBox cb)
        {
            // The first entry's value is the empty string, and that is the value selected below
            // rather than "0".
            var dict = new Dictionary<string, string>() { { "无托管代码", "" },
                                                          { ".NET CLR 版本 v4.0.30319", "v4.0" },
                                                          { ".NET CLR 版本 v2.0.50727", "v2.0" },
            };
            Set(cb, dict);
            cb.SelectedValue = "";
        }

        /// <summary>
        /// WinForms binding resolves DisplayMember and ValueMember by property name on each
        /// ComboItem, so these strings must match ComboItem's members, and SelectedValue is the
        /// RealValue string.
        /// </summary>
        private static void Set(ComboBox cb, Dictionary<string, string> dict)
        {
            var ls = new ArrayList();
            foreach (KeyValuePair<string, string> p in dict)
            {
                ls.Add(new ComboItem(p.Key, p.Value));
            }

            //添加一项显示文本
            cb.DisplayMember = "DisplayText";
            //添加一项真实值，用于取值
            cb.ValueMember = "RealValue";
            //添加到下拉列表中
            cb.DataSource = ls;
        }

        /// <summary>
        /// One handler instance is shared by every AddOptionsToCombo call.
        /// </summary>
        static readonly CategoryHandler BizCate = new CategoryHandler();
    }
}
