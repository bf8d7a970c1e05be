// Stand-in for IIS's Microsoft.Web.Administration (IIS cannot run here): the generic configuration element, attribute, section and collection wrappers over the XML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public class ConfigurationElement
    {
        internal readonly XElement Element;

        internal ConfigurationElement(XElement element) { Element = element ?? throw new ArgumentNullException(nameof(element)); }

        public ConfigurationAttributeCollection Attributes => new ConfigurationAttributeCollection(Element);

        /// <summary>
        /// Any attribute name is accepted here, and an absent one reads as null. IIS checks names
        /// against the schema, throws on an unknown one and reads an absent one as its schema
        /// default.
        /// </summary>
        public object this[string attributeName]
        {
            get => Attributes[attributeName].Value;
            set => Attributes[attributeName].Value = value;
        }

        public ConfigurationElementSchema Schema => new ConfigurationElementSchema(Element.Name.LocalName);

        public ConfigurationElement GetChildElement(string elementName) => new ConfigurationElement(Child(Element, elementName));

        public ConfigurationElementCollection GetCollection() => new ConfigurationElementCollection(Element);

        public override bool Equals(object obj) => obj is ConfigurationElement other && other.Element == Element;

        public override int GetHashCode() => Element.GetHashCode();

        internal string Get(string name) => (string)this[name];

        internal void Set(string name, object value) => this[name] = value;

        internal static XElement Child(XElement parent, string name)
        {
            var child = parent.Element(name);
            if (child == null) parent.Add(child = new XElement(name));
            return child;
        }
    }

    public class ConfigurationSection : ConfigurationElement
    {
        internal ConfigurationSection(XElement element) : base(element) { }
    }

    public sealed class ConfigurationElementSchema
    {
        internal ConfigurationElementSchema(string name) { Name = name; }
        public string Name { get; }
    }

    public sealed class ConfigurationAttributeCollection
    {
        private readonly XElement element;
        internal ConfigurationAttributeCollection(XElement element) { this.element = element; }
        public ConfigurationAttribute this[string name] => new ConfigurationAttribute(element, name);
    }

    public sealed class ConfigurationAttribute
    {
        private readonly XElement element;
        internal ConfigurationAttribute(XElement element, string name) { this.element = element; Name = name; }

        public string Name { get; }

        public object Value
        {
            get => element.Attribute(Name)?.Value;
            set => element.SetAttributeValue(Name, value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }

    public abstract class ConfigurationElementCollectionBase<T> : ConfigurationElement, IEnumerable<T> where T : ConfigurationElement
    {
        private readonly string itemName;          // null: every child element is an item
        private readonly Func<XElement, T> wrap;

        internal ConfigurationElementCollectionBase(XElement element, string itemName, Func<XElement, T> wrap) : base(element)
        {
            this.itemName = itemName;
            this.wrap = wrap;
        }

        private List<XElement> Items() => (itemName == null ? Element.Elements() : Element.Elements(itemName)).ToList();

        public int Count => Items().Count;

        public bool AllowsAdd => true;

        public void Remove(T element)
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            if (element.Element.Parent != Element) throw new ArgumentException("The element is not in this collection.", nameof(element));
            element.Element.Remove();
        }

        public void Clear()
        {
            foreach (var item in Items()) item.Remove();
        }

        /// <summary>Appends a new child element (named elementName, or the collection's item name) and returns it wrapped.</summary>
        protected T AddNewElement(string elementName = null)
        {
            var child = new XElement(elementName ?? itemName ?? throw new ArgumentNullException(nameof(elementName)));
            Element.Add(child);
            return wrap(child);
        }

        internal T Find(string attribute, string value) =>
            Items().Where(e => string.Equals((string)e.Attribute(attribute), value, StringComparison.OrdinalIgnoreCase))
                   .Select(wrap).FirstOrDefault();

        public IEnumerator<T> GetEnumerator() => Items().Select(wrap).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationElementCollection : ConfigurationElementCollectionBase<ConfigurationElement>
    {
        internal ConfigurationElementCollection(XElement element) : base(element, null, e => new ConfigurationElement(e)) { }

        public ConfigurationElement CreateElement(string elementName) => new ConfigurationElement(new XElement(elementName));

        public void Add(ConfigurationElement element)
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            if (element.Element.Parent != null) element.Element.Remove();   // else XLinq would add a copy
            Element.Add(element.Element);
        }
    }
}
