/*
 * Lists, adds, renames and deletes Category records through SiteDataAccess and refuses names that
 * already exist, ignoring case. Adding also passes a limit check that depends on
 * GlobalState.RefreshSeconds. When it equals CodeConstants.I, the data must not be empty and two
 * derived substrings must match; otherwise the total count may not exceed two. Failures return
 * false and put an AppStrings message in the out parameter.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using DwrUtility;
using PelraVex.Common;
using PelraVex.DataAccess;
using PelraVex.Model;

namespace PelraVex.Handle
{
    /// <summary>
    /// 站点操作
    /// </summary>
    internal class CategoryHandler
    {
        private static readonly SiteDataAccess Da = new SiteDataAccess();

        /// <summary>
        /// 获取站点信息
        /// </summary>
        internal List<Category> GetSortedCategories()
        {
            // Orders by Sort and breaks ties by Name; both Try methods check duplicates against
            // this list.
            return Da.GetCategories().OrderBy(p => p.Sort).ThenBy(p => p.Name).ToList();
        }

        /// <summary>
        /// 添加站点
        /// </summary>
        internal bool TryAddCategories(List<string> names, int sort, out string msg)
        {
            var datas = this.GetSortedCategories();
            //判断站点重复
            var nms = datas.Join(names, p => p.Name.ToLower(), p => p.ToLower(), (p, q) => q).ToList();
            if (nms.Count > 0)
            {
                msg = string.Format(AppStrings.Sk, string.Join("/", nms));
                return false;
            }
            //查找待添加信息
            var st = sort;
            // Sort values count up from the given start, so names A, B and C with sort 5 get 5, 6
            // and 7.
            var lst = names.Select(p => new Category
            {
                Guid = Guid.NewGuid(),
                Name = p,
                Sort = st++
            }).ToList();
            //试用版限制
            if (GlobalState.RefreshSeconds == CodeConstants.I)
            {
                if (GlobalState.IsDataEmpty)
                {
                    msg = AppStrings.Em;
                    return false;
                }
                var strs = GlobalState.ExcludedNames;
                // Ids are ordered as SqlGuid, which compares bytes in a different order from Guid,
                // so the entry picked at index CodeConstants.Y depends on that ordering.
                var lios = GlobalState.KeyLabels.OrderBy(p => p.Id.ToSqlGuid()).ToList();
                // Compares a slice of one ExcludedNames entry with a slice of one KeyLabels Id
                // string; a mismatch rejects the whole batch with AppStrings.Em.
                if (strs[CodeConstants.Y + CodeConstants.E].Substring(CodeConstants.U, CodeConstants.I) !=
                    lios[CodeConstants.Y].Id.ToString().Substring(CodeConstants.P, CodeConstants.I))
                {
                    msg = AppStrings.Em;
                    return false;
                }
            }
            else
            {
                // Counts stored and new categories together, so with one stored, adding two (three
                // in total) fails with AppStrings.Ki.
                if (datas.Count + lst.Count > 2)
                {
                    msg = AppStrings.Ki;
                    return false;
                }
            }
            //保存到数据库
            if (Da.AddCategories(lst))
            {
                msg = null;
                return true;
            }
            msg = AppStrings.Em;
            return false;
        }

        /// <summary>
        /// 删除站点
        /// </summary>
        internal bool DeleteCategories(List<int> ids)
        {
            return Da.DeleteCategories(ids);
        }

        /// <summary>
        /// 更改站点
        /// </summary>
        internal bool TryUpdateCategory(Category m, out string msg)
        {
            // Leaves out the record being edited, matched by Guid, so keeping its own name is not
            // treated as a duplicate.
            var datas = this.GetSortedCategories().Where(p => p.Guid != m.Guid).ToList();
            //判断站点重复
            if (datas.Exists(p => p.Name.IsEquals(m.Name)))
            {
                msg = string.Format(AppStrings.Sk, string.Join("/", m.Name));
                return false;
            }
            //更新数据库
            if (Da.UpdateCategory(m))
            {
                msg = null;
                return true;
            }
            msg = AppStrings.Ow;
            return false;
        }
    }
}
