using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using zaldaNia.jalsaTro.GraphML.Xaml;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Wraps a <see cref="PropertyInfo"/> and allows to get and set it's value.
    /// This class also provides access to <see cref="GraphMLSerializerAttribute"/> information for this property.
    /// </summary>
    /// <seealso cref="GraphMLSerializerAttribute">A property can be annotated with a  <c>GraphMLSerializerAttribute</c>
    /// to specify serialization options.</seealso>
    public class Property
    {
        private readonly PropertyInfo propertyInfo;
        private readonly Type propertyType;
        private readonly Type ownerType;
        private readonly object ownerInstance;
        private bool valueIsSet;
        private object value;
        private string name;
        private readonly bool canRead;
        private readonly bool canWrite;
        private readonly PropertySettings data;

        #region Fields and constructors
        /// <summary>
        /// Gets whether this property can be xml serialized.
        /// </summary>
        public bool CanRead
        {
            get
            {
                return canRead;
            }
        }

        /// <summary>
        /// Gets whether this property can be xml deserialized.
        /// </summary>
        public bool CanWrite
        {
            get
            {
                return canWrite;
            }
        }
        /// <summary>
        /// The owner instance must not be null, since its runtime type is read immediately.
        /// </summary>
        public Property([NotNull]PropertyInfo propertyInfo, [NotNull]object ownerInstance)
        {
            this.propertyInfo = propertyInfo;
            this.ownerInstance = ownerInstance;
            propertyType = propertyInfo.PropertyType;
            ownerType = ownerInstance.GetType();
            name = propertyInfo.Name;

            // Read and write ability is computed per instance; only the remaining settings come
            // from the shared cache.
            canRead = AttributeReader.CanRead(propertyInfo);
            canWrite = AttributeReader.CanWrite(propertyInfo);

            PropertySettings cacheData;
            // The cache is keyed by PropertyInfo, so the first owner instance determines the
            // cached default value and visibility for all later owners of that property. The
            // static dictionary is accessed under a lock.
            lock (cache)
            {
                if (cache.TryGetValue(propertyInfo, out cacheData))
                {
                    data = cacheData;
                    return;
                }
            }

            var graphMLAttribute = GraphMLAttribute.GetAttribute(propertyInfo);
            var s = AttributeReader.GetAttribute<GraphMLSerializerAttribute>(propertyInfo);

            // Compared against the runtime owner type's content property, so the same PropertyInfo
            // may be content for one owner type only; the cache keeps whichever result came first.
            var contentProperty = GraphMLAttribute.GetContentProperty(OwnerType);
            bool isContentProperty = false;

            if (contentProperty != null)
            {
                if (contentProperty.Equals(propertyInfo))
                {
                    isContentProperty = true;
                }
            }

            // Order of precedence: explicit attribute, then content property, then non-collection
            // Visible, then collections depend on whether they can be written back.
            DesignerSerializationVisibility visibility;
            DesignerSerializationVisibilityAttribute p = AttributeReader.GetVisibility(propertyInfo);
            if (p != null)
            {
                visibility = p.Visibility;
            }
            else if (isContentProperty)
            {
                visibility = DesignerSerializationVisibility.Content;
            }
            else if (!XamlMarkupSerializer.IsCollectionType(PropertyType))
            {
                visibility = DesignerSerializationVisibility.Visible;
            }
            else
            {
                // A read-only collection is Hidden because it cannot be assigned on reading.
                visibility = CanWrite ? DesignerSerializationVisibility.Visible : DesignerSerializationVisibility.Hidden;
            }

            bool hasDefaultValue = false;
            object defaultValue = null;

            // Looks for a public static field named after the property with a "Property" suffix,
            // e.g. Width finds WidthProperty, including inherited ones.
            if (ownerInstance is DependencyObject)
            {
                // Try to retrieve the default value via the DependencyProperty
                var field = ownerInstance.GetType().GetField(
                    propertyInfo.Name + "Property", BindingFlags.FlattenHierarchy | BindingFlags.Static | BindingFlags.Public);
                if (field != null && field.FieldType == typeof(DependencyProperty))
                {
                    var fieldValue = field.GetValue(null) as DependencyProperty;
                    if (fieldValue != null)
                    {
                        // Metadata is read for the runtime owner type, so overridden defaults of a
                        // derived type are used.
                        var metadata = fieldValue.GetMetadata(ownerInstance.GetType());
                        if (metadata != null)
                        {
                            hasDefaultValue = true;
                            defaultValue = metadata.DefaultValue;
                        }
                    }
                }
            }

            // DefaultValueAttribute is used only when no dependency property default was found.
            if (!hasDefaultValue)
            {
                DefaultValueAttribute attribute = AttributeReader.GetAttribute<DefaultValueAttribute>(propertyInfo);
                // A default whose type does not fit the property is ignored, so it cannot be
                // compared as a default later.
                if (attribute != null && (attribute.Value == null || propertyType.IsInstanceOfType(attribute.Value)))
                {
                    hasDefaultValue = true;
                    defaultValue = attribute.Value;
                }
            }

            var settings = new PropertySettings();
            settings.SetIsContentProperty(isContentProperty);
            settings.SetSerializationVisibility(visibility);
            settings.SetDefaultValue(defaultValue);
            settings.SetHasDefaultValue(hasDefaultValue);
            settings.SetGraphMLAttribute(graphMLAttribute);
            settings.SetSerializer(s);
            // The constructor that wins a concurrent race overwrites the cache entry; settings are
            // rebuilt in full, so entries stay consistent.
            lock (cache)
            {
                cache[propertyInfo] = data = settings;
            }
        }
        #endregion

        /// <summary>
        /// Returns the serialization visibility.
        /// <para>
        /// An explicit <see cref="DesignerSerializationVisibilityAttribute"/> wins. Otherwise
        /// <see cref="DesignerSerializationVisibility.Content"/> is returned for the content property,
        /// <see cref="DesignerSerializationVisibility.Visible"/> for non-collection properties and writable collections and
        /// <see cref="DesignerSerializationVisibility.Hidden"/> for read-only collections.
        /// </para>
        /// </summary>
        public DesignerSerializationVisibility SerializationVisibility
        {
            get { return data.GetSerializationVisibility(); }
        }

        /// <summary>
        /// Gets the serializer attribute of the property if any.
        /// </summary>
        [CanBeNull]
        public GraphMLSerializerAttribute GraphMLSerializerAttribute
        {
            get { return data.GetSerializer(); }
        }

        /// <summary>
        /// Gets the attribute which denotes how this property will be serialized
        /// </summary>
        [CanBeNull]
        public GraphMLAttribute GraphMLAttribute
        {
            get { return data.GetGraphMLAttribute(); }
        }

        /// <summary>
        /// True, if this property is a content property.
        /// </summary>
        public Boolean IsContentProperty
        {
            get { return data.GetIsContentProperty(); }
        }

        /// <summary>
        /// Gets the propertyInfo.
        /// </summary>
        public PropertyInfo PropertyInfo
        {
            get { return propertyInfo; }
        }

        /// <summary>
        /// Gets the type of this property.
        /// </summary>
        [NotNull]
        public Type PropertyType
        {
            get
            {
                return propertyType;
            }
        }

        /// <summary>
        /// Gets the type of the enclosing object.
        /// </summary>
        [NotNull]
        public Type OwnerType
        {
            get { return ownerType; }
        }

        /// <summary>
        /// Gets the enclosing object.
        /// </summary>
        [NotNull]
        public Object OwnerInstance
        {
            get
            {
                return ownerInstance;
            }
        }

        /// <summary>
        /// Gets the default value of a the propertyInfo
        /// </summary>
        [CanBeNull]
        public Object DefaultValue
        {
            get { return data.GetDefaultValue(); }
        }

        /// <summary>
        /// True, if the property has a default value from its dependency property metadata or a <see cref="DefaultValueAttribute"/>
        /// </summary>
        public bool HasDefaultValue
        {
            get { return data.GetHasDefaultValue(); }
        }

        /// <summary>
        /// Gets or sets the runtime-value of the property.
        /// </summary>
        [CanBeNull]
        public Object Value
        {
            get
            {
                // The getter is read at most once; a later value change on the owner is not seen,
                // and the flag is set only after a successful read, so a failed read is retried.
                if (!valueIsSet)
                {
                    try
                    {
                        value = AttributeReader.Get(propertyInfo, ownerInstance);
                        valueIsSet = true;
                    }
                    catch (Exception t)
                    {
                        throw new Exception("Could not obtain property " + propertyInfo.Name + " from " + ownerInstance, t);
                    }
                }
                return value;
            }
            set
            {
                // Setting only replaces the cached value; the owner instance is not modified.
                this.valueIsSet = true;
                this.value = value;
            }
        }

        /// <summary>
        /// Gets the name of this property.
        /// </summary>
        [NotNull]
        public String Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// The converter is resolved once and stored in the shared settings; String.Empty marks
        /// "looked up, none found", so a failed lookup is not repeated.
        /// </summary>
        internal TypeConverter GetTypeConverter()
        {
            // Reference comparison is used so only the stored marker counts, not any equal string.
            if (ReferenceEquals(data.GetConverter(), String.Empty))
            {
                return null;
            }
            if (data.GetConverter() is TypeConverter)
            {
                return (TypeConverter)data.GetConverter();
            }

            TypeConverter converter = null;
            Type typeConverter = null;
            var attributes = GraphMLAttribute;
            if (attributes != null)
            {
                typeConverter = attributes.CustomTypeConverter;
            }
            if (typeConverter != null)
            {
                // A custom converter type on the GraphML attribute takes precedence over
                // descriptor and type converters.
                converter = TypeActivator.CreateInstance<TypeConverter>(typeConverter);
            }
            if (converter == null)
            {
                // The property descriptor converter honours a TypeConverterAttribute on the
                // property; the type converter is only the last fallback.
                converter = AttributeReader.GetPropertyDescriptor(PropertyInfo).Converter;
                if (converter == null)
                {
                    converter = TypeDescriptor.GetConverter(PropertyType);
                }
            }
            data.SetConverter(converter != null ? (object)converter : String.Empty);
            return converter;
        }

        /// <summary>
        /// Shared by all Property instances and never cleared.
        /// </summary>
        private static readonly Dictionary<PropertyInfo, PropertySettings> cache = new Dictionary<PropertyInfo, PropertySettings>();

        private sealed class PropertySettings
        {
            private DesignerSerializationVisibility designerSerializationVisibility;
            private GraphMLSerializerAttribute graphMLSerializerAttribute;
            private GraphMLAttribute graphMLAttribute;
            private bool hasDefaultValue;
            private object defaultValue;
            private bool isContentProperty;
            /// <summary>
            /// Holds null (not resolved yet), String.Empty (none found) or the TypeConverter.
            /// </summary>
            private object optTypeConverter;

            public DesignerSerializationVisibility GetSerializationVisibility() { return designerSerializationVisibility; }
            public void SetSerializationVisibility(DesignerSerializationVisibility value) { designerSerializationVisibility = value; }

            public GraphMLSerializerAttribute GetSerializer() { return graphMLSerializerAttribute; }
            public void SetSerializer(GraphMLSerializerAttribute value) { graphMLSerializerAttribute = value; }

            public GraphMLAttribute GetGraphMLAttribute() { return graphMLAttribute; }
            public void SetGraphMLAttribute(GraphMLAttribute value) { graphMLAttribute = value; }

            public bool GetHasDefaultValue() { return hasDefaultValue; }
            public void SetHasDefaultValue(bool value) { hasDefaultValue = value; }

            public object GetDefaultValue() { return defaultValue; }
            public void SetDefaultValue(object value) { defaultValue = value; }

            public bool GetIsContentProperty() { return isContentProperty; }
            public void SetIsContentProperty(bool value) { isContentProperty = value; }

            public object GetConverter() { return optTypeConverter; }
            public void SetConverter(object value) { optTypeConverter = value; }
        }
    }
}
