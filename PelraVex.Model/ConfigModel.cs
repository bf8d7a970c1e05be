namespace PelraVex.Model
{
    /// <summary>
    /// Program settings, kept as the single record of the config data file.
    /// </summary>
    internal class ConfigModel : IKeyed
    {
        public int Id { get; set; }

        /// <summary>
        /// Give everyone rights on a new site's folder.
        /// </summary>
        public bool C { get; set; }

        /// <summary>
        /// Add the MIME types to a new site.
        /// </summary>
        public bool D { get; set; }

        /// <summary>
        /// Write the expiry file on a quick create.
        /// </summary>
        public bool E { get; set; }
    }
}
