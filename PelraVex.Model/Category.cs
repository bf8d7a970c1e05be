namespace PelraVex.Model
{
    using System;

    /// <summary>
    /// Site grouping. Sort sets the display order, and Guid is the value that SiteRecord.CategoryId refers
    /// to.
    /// </summary>
    internal class Category : IKeyed
    {

        public int Id { get; set; }

        public Guid Guid { get; set; }

        /// <summary>
        /// Checkbox state for a grid row, kept on the model itself.
        /// </summary>
        public bool SelectItem { get; set; }
        public string Name { get; set; }

        public int Sort { get; set; }
    }
}
