namespace PelraVex.Model
{
    using Microsoft.Web.Administration;
    using System;
    using System.Drawing;

    /// <summary>
    /// One row of the site grid. It joins stored site data with live IIS pool and site details.
    /// </summary>
    internal class SiteGridItem
    {
        /// <summary>
        /// Long id, unlike the int Id used on SiteRecord and Category.
        /// </summary>
        public long Id { get; set; }

        public bool SelectItem { get; set; }

        public int Num { get; set; }

        public string Name { get; set; }

        public string NameRemark { get; set; }

        /// <summary>
        /// Status icon as a Bitmap. It is disposable, so whoever replaces rows owns disposing it.
        /// </summary>
        public Bitmap Started { get; set; }
        /// <summary>
        /// IIS application pool name
        /// </summary>
        public string ApplicationPoolName { get; set; }
        /// <summary>
        /// IIS web site address
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// IIS application pool pipeline mode
        /// </summary>
        public string PipelineMode { get; set; }
        /// <summary>
        /// IIS application pool version
        /// </summary>
        public string NetClrVersion { get; set; }
        /// <summary>
        /// IIS application local path
        /// </summary>
        public string PhysicalPath { get; set; }

        /// <summary>
        /// Source record behind the row, including the live IIS Site object.
        /// </summary>
        public ManagedSite Server { get; set; }
        /// <summary>
        /// IIS application pool
        /// </summary>
        public AppPoolItem Pool { get; set; }
        /// <summary>
        /// 固定IIS分类名称
        /// </summary>
        public string CategoryName { get; set; }

        public Guid CategoryId { get; set; }
        /// <summary>
        /// 默认文档
        /// </summary>
        public string DefaultDocument { get; set; }
        /// <summary>
        /// 需要代理的URL列表
        /// </summary>
        public string ProxyUrls { get; set; }

        public string Remark { get; set; }
    }
}
