#pragma warning disable 1591 // Missing XML comment for publicly visible type or member '{0}'
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using xaml = zaldaNia.jalsaTro.GraphML.Xaml;

namespace zaldaNia.jalsaTro.GraphML.Writer {
    /// <summary>
    /// An attribute that defines how the <see cref="XamlSerializer"/> handles
    /// different aspects of (de-)serializing an element. This includes custom
    /// element names, namespaces, whether or not to write an enclosing tag
    /// when writing an attribute of the parent element, etc.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public class GraphMLAttribute : Attribute {
        /// <summary>
        /// Caches keyed by type and by member; a null value is stored too, so a type without the
        /// attribute is looked up by reflection only once.
        /// </summary>
        internal static readonly Dictionary<Type, GraphMLAttribute> graphMLAttributes = new Dictionary<Type, GraphMLAttribute>();
        internal static readonly Dictionary<System.Reflection.MemberInfo, GraphMLAttribute> graphMLInfoAttributes = new Dictionary<System.Reflection.MemberInfo, GraphMLAttribute>();
        /// <summary>
        /// Optional name to serialize this type / property with. If <see langword="null" />
        /// the type's name is used for the XML name.
        /// </summary>
        [CanBeNull]
        public string Name { get; set; }
        /// <summary>
        /// Optional xml namespace for this type / property.
        /// </summary>
        [CanBeNull]
        public string XmlNamespace { get; set; }

        /// <summary>
        /// Defaults to true, so only an explicit false suppresses the enclosing tag.
        /// </summary>
        private bool writeEnclosingTag = true;
        /// <summary>
        /// Whether or not to write the enclosing tag when encountering this 
        /// type while writing an attribute value.
        /// </summary>
        public bool WriteEnclosingTag { get { return writeEnclosingTag; } set { writeEnclosingTag = value; } }

        private xaml.XamlAttributeWriteMode writeAsAttribute;
        /// <summary>
        /// Whether this type is serialized as an attribute value or as an element.
        /// </summary>
        public xaml.XamlAttributeWriteMode WriteAsAttribute { get { return writeAsAttribute; } set { writeAsAttribute = value; } }

        /// <summary>
        /// Defaults to true; an element is skipped only when this is set to false.
        /// </summary>
        private bool serializable = true;
        /// <summary>
        /// Whether the element should generally be serialized or not.
        /// </summary>
        public bool Serializable { get { return serializable; } set { serializable = value; } }

        /// <summary>
        /// Optionally specifies a class that is able to convert object instances to strings.
        /// </summary>
        [CanBeNull]
        public Type CustomTypeConverter { get; set; }

        private xaml.GraphMLSharingMode shareable;
        /// <summary>
        /// Whether instances of this property type are shared for multiple GraphML writer roots.
        /// </summary>
        public xaml.GraphMLSharingMode Shareable {
            get { return shareable; }
            set { shareable = value; }
        }

        internal static GraphMLAttribute GetAttribute(Type type) {
            GraphMLAttribute attr;
            // The caches are plain dictionaries without locking, so concurrent first lookups from
            // several threads are not guarded.
            if(!graphMLAttributes.TryGetValue(type, out attr)) {
                // Passing true includes attributes inherited from base types; when several are
                // found, only the first is used.
                var attrs = type.GetCustomAttributes(typeof (GraphMLAttribute), true);
                attr = attrs.Length > 0 ? attrs[0] as GraphMLAttribute : null;
                graphMLAttributes[type] = attr;
            }
            return attr;
        }
        internal static GraphMLAttribute GetAttribute(System.Reflection.PropertyInfo desc) {
            GraphMLAttribute attr;
            if(!graphMLInfoAttributes.TryGetValue(desc, out attr)) {
                // The same lookup as for types, applied to properties and cached in the
                // member-keyed dictionary.
                var attrs = desc.GetCustomAttributes(typeof (GraphMLAttribute), true);
                attr = attrs.Length > 0 ? attrs[0] as GraphMLAttribute : null;
                graphMLInfoAttributes[desc] = attr;
            }
            return attr;
        }
        private static readonly Dictionary<Type, PropertyInfo> contentPropertyCache = new Dictionary<Type, PropertyInfo>();
        internal static PropertyInfo GetContentProperty(Type type) {
            PropertyInfo result;
            if (!contentPropertyCache.TryGetValue(type, out result)) {
                var cpas = type.GetCustomAttributes(typeof(ContentPropertyAttribute), true);
                var cpa = cpas.Length > 0 ? cpas[0] as ContentPropertyAttribute : null;
                // When there is no ContentPropertyAttribute, or it names no property, the result
                // stays null and that null is cached.
                if (cpa != null && cpa.Name != null) {
                    var properties = type.GetProperties();
                    // A named property that does not exist among the public properties also gives
                    // null rather than an error.
                    result = properties.FirstOrDefault(p => p.Name == cpa.Name);
                }
                contentPropertyCache[type] = result;
            }
            return result;
        }
    }
}
#pragma warning restore 1591 // Missing XML comment for publicly visible type or member '{0}'
