// Stand-in for IIS's Microsoft.Web.Administration (IIS cannot run here): application pools and their collection.
using System;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public enum ManagedPipelineMode { Integrated = 0, Classic = 1 }

    public sealed class ApplicationPoolCollection : ConfigurationElementCollectionBase<ApplicationPool>
    {
        internal ApplicationPoolCollection(XElement element) : base(element, "add", e => new ApplicationPool(e)) { }

        public new ApplicationPool this[string name] => Find("name", name);

        public ApplicationPool Add(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));
            if (this[name] != null) throw new ArgumentException("An application pool named '" + name + "' already exists.", nameof(name));
            var pool = AddNewElement();
            pool.Set("name", name);
            return pool;
        }
    }

    public sealed class ApplicationPool : ConfigurationElement
    {
        internal ApplicationPool(XElement element) : base(element) { }

        public string Name => Get("name");

        /// <summary>"v4.0" when absent (IIS's default); "" means no managed code.</summary>
        public string ManagedRuntimeVersion { get => Get("managedRuntimeVersion") ?? "v4.0"; set => Set("managedRuntimeVersion", value); }

        public ManagedPipelineMode ManagedPipelineMode
        {
            get => Enum.TryParse(Get("managedPipelineMode"), true, out ManagedPipelineMode mode) && Enum.IsDefined(typeof(ManagedPipelineMode), mode) ? mode : ManagedPipelineMode.Integrated;
            set => Set("managedPipelineMode", value);
        }
    }
}
