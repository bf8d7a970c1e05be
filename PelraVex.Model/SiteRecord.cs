/*
 * Site entry keyed by an int Id and a Guid, carrying its name, name remark, proxy URL text, remark
 * and a CategoryId Guid; ManagedSite extends it.
 */
namespace PelraVex.Model
{
    using System;

    internal class SiteRecord : IKeyed
    {
        public int Id { get; set; }

        public Guid Guid { get; set; }

        public string SiteName { get; set; }

        public string NameRemark { get; set; }

        public string ProxyUrls { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        public Guid CategoryId { get; set; }
    }
}
