using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Web.Administration;
using DwrUtility;
using PelraVex.Common;
using PelraVex.DataAccess;
using PelraVex.Model;

namespace PelraVex.Handle
{
    /// <summary>
    /// 端口数据
    /// </summary>
    internal class SitePortCache : CacheList<KeyValue>
    {
        internal SitePortCache() : base(AppStrings.Nu) { }

        public override List<KeyValue> GetData()
        {
            using var serverManager = new ServerManager();
            var siteNames = serverManager.Sites.Select(p => p.Name).OrderBy(p => p).ToList();
            var list = new List<KeyValue>();
            foreach (var siteName in siteNames)
            {
                try
                {
                    var ports = ((ConfigurationElement)serverManager.GetWebConfiguration(siteName).GetSection(AppStrings.Ee))
                        .GetChildElement(AppStrings.Pd).GetCollection()
                        .Select(elt => elt.Attributes[AppStrings.Sj].Value?.ToString()).ToList();
                    var portGs = string.Join(";", ports);
                    list.Add(new KeyValue { Key = siteName, Value = portGs });
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            return list;
        }
    }
}
