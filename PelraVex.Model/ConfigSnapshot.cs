namespace PelraVex.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Holds one stored blob together with the category and site lists, so all three can be saved
    /// or loaded as one unit.
    /// </summary>
    internal class ConfigSnapshot
    {
        public BlobRecord Blob { get; set; }

        /// <summary>
        /// Categories; each SiteRecord points back to one of these through its CategoryId.
        /// </summary>
        public List<Category> Cate { get; set; }

        public List<SiteRecord> Server { get; set; }
    }
}
