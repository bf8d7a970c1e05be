/*
 * Pairs an IIS Site with an ApplicationPool object.
 */
namespace PelraVex.Model
{
    using Microsoft.Web.Administration;

    internal class SiteBinding
    {
        public ApplicationPool Pool { get; set; }

        public Site Site { get; set; }
    }
}
