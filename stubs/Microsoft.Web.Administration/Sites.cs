// Stand-in for IIS's Microsoft.Web.Administration (IIS cannot run here): sites, applications, virtual directories, bindings and their collections.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public enum ObjectState { Starting = 0, Started = 1, Stopping = 2, Stopped = 3, Unknown = 4 }

    public sealed class SiteCollection : ConfigurationElementCollectionBase<Site>
    {
        internal SiteCollection(XElement element) : base(element, "site", e => new Site(e)) { }

        public new Site this[string name] => Find("name", name);

        public Site Add(string name, string physicalPath, int port) =>
            Add(name, "http", "*:" + port.ToString(CultureInfo.InvariantCulture) + ":", physicalPath);

        public Site Add(string name, string bindingProtocol, string bindingInformation, string physicalPath)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));
            if (this[name] != null) throw new ArgumentException("A site named '" + name + "' already exists.", nameof(name));
            long id = this.Select(s => s.Id).DefaultIfEmpty(0).Max() + 1;
            var site = AddNewElement();
            site.Name = name;
            site.Id = id;
            site.Applications.Add("/", physicalPath);
            site.Bindings.Add(bindingInformation, bindingProtocol);
            return site;
        }
    }

    public sealed class Site : ConfigurationElement
    {
        internal Site(XElement element) : base(element) { }

        public string Name { get => Get("name"); set => Set("name", value); }

        public long Id
        {
            get => long.TryParse(Get("id"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) ? id : 0;
            set => Set("id", value);
        }

        /// <summary>
        /// Derived from serverAutoStart in this stub; in IIS, State reports the site's runtime
        /// state from the running server.
        /// </summary>
        public ObjectState State
        {
            get
            {
                var v = Get("serverAutoStart");
                if (v == null || v.Equals("true", StringComparison.OrdinalIgnoreCase)) return ObjectState.Started;
                return v.Equals("false", StringComparison.OrdinalIgnoreCase) ? ObjectState.Stopped : ObjectState.Unknown;
            }
        }

        /// <summary>
        /// These only set serverAutoStart, in memory and on disk at once; in IIS, Start and Stop
        /// start or stop the running site.
        /// </summary>
        public ObjectState Start() => SetAutoStart("true");

        public ObjectState Stop() => SetAutoStart("false");

        private ObjectState SetAutoStart(string value)
        {
            Set("serverAutoStart", value);
            ServerManager.WriteAutoStart(Id, value);
            return State;
        }

        public ApplicationCollection Applications => new ApplicationCollection(Element);

        public BindingCollection Bindings => new BindingCollection(Child(Element, "bindings"));
    }

    public sealed class ApplicationCollection : ConfigurationElementCollectionBase<Application>
    {
        internal ApplicationCollection(XElement element) : base(element, "application", e => new Application(e)) { }

        public Application Add(string path, string physicalPath)
        {
            var app = AddNewElement();
            app.Path = path;
            app.VirtualDirectories.Add("/", physicalPath);
            return app;
        }
    }

    public sealed class Application : ConfigurationElement
    {
        internal Application(XElement element) : base(element) { }

        public string Path { get => Get("path"); set => Set("path", value); }

        public string ApplicationPoolName { get => Get("applicationPool"); set => Set("applicationPool", value); }

        public VirtualDirectoryCollection VirtualDirectories => new VirtualDirectoryCollection(Element);
    }

    public sealed class VirtualDirectoryCollection : ConfigurationElementCollectionBase<VirtualDirectory>
    {
        internal VirtualDirectoryCollection(XElement element) : base(element, "virtualDirectory", e => new VirtualDirectory(e)) { }

        public VirtualDirectory Add(string path, string physicalPath)
        {
            var dir = AddNewElement();
            dir.Path = path;
            dir.PhysicalPath = physicalPath;
            return dir;
        }
    }

    public sealed class VirtualDirectory : ConfigurationElement
    {
        internal VirtualDirectory(XElement element) : base(element) { }

        public string Path { get => Get("path"); set => Set("path", value); }

        public string PhysicalPath { get => Get("physicalPath"); set => Set("physicalPath", value); }
    }

    public sealed class BindingCollection : ConfigurationElementCollectionBase<Binding>
    {
        internal BindingCollection(XElement element) : base(element, "binding", e => new Binding(e)) { }

        public Binding Add(string bindingInformation, string bindingProtocol)
        {
            var binding = AddNewElement();
            binding.Protocol = bindingProtocol;
            binding.BindingInformation = bindingInformation;
            return binding;
        }
    }

    public sealed class Binding : ConfigurationElement
    {
        internal Binding(XElement element) : base(element) { }

        public string Protocol { get => Get("protocol"); set => Set("protocol", value); }

        public string BindingInformation { get => Get("bindingInformation"); set => Set("bindingInformation", value); }

        /// <summary>"ip:port:host" for http/https; "*" or empty ip is any address; null otherwise or when it does not parse.</summary>
        public IPEndPoint EndPoint
        {
            get
            {
                var protocol = Protocol ?? "";
                if (!protocol.Equals("http", StringComparison.OrdinalIgnoreCase) && !protocol.Equals("https", StringComparison.OrdinalIgnoreCase))
                    return null;
                var info = BindingInformation ?? "";
                int hostColon = info.LastIndexOf(':');
                int portColon = hostColon > 0 ? info.LastIndexOf(':', hostColon - 1) : -1;
                if (portColon < 0) return null;
                var ip = info.Substring(0, portColon).Trim('[', ']');
                var port = info.Substring(portColon + 1, hostColon - portColon - 1);
                if (!int.TryParse(port, NumberStyles.None, CultureInfo.InvariantCulture, out var p) || p > IPEndPoint.MaxPort) return null;
                IPAddress address;
                if (ip == "" || ip == "*") address = IPAddress.Any;
                else if (!IPAddress.TryParse(ip, out address)) return null;
                return new IPEndPoint(address, p);
            }
        }
    }
}
