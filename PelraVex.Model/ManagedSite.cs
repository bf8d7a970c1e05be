/*
 * Adds an IIS Site object to the fields inherited from SiteRecord.
 */
namespace PelraVex.Model
{
    using Microsoft.Web.Administration;

    internal class ManagedSite : SiteRecord
    {
        public Site Site { get; set; }
    }
}
