/*
 * Lazily filled caches of reflection results for serialization, keyed by Type. They hold one
 * TypeSerializationInfo per type, lists of Property wrappers for public non-indexed instance
 * properties and for declared public static properties and fields, and name-to-Property maps. Each
 * lookup checks its dictionary and reflects only on a miss, storing the result so that later calls
 * for the same type get the same object back. The name maps are built from the property lists, and
 * TypeSerializationInfo resolves its content property through GetProperty of the cache that
 * created it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.GraphML;

namespace zxGs {
	/// <summary>
	/// Diverse caches for reflection operations.
	/// </summary>
	internal class ReflectionCache {
		#region Type information cache

		readonly IDictionary<Type, TypeSerializationInfo> typeInfos = new Dictionary<Type, TypeSerializationInfo>();

		/// <summary>
		/// On a miss, the constructor reads the type's attributes and may create serializer
		/// instances; that work happens once per type, and the same object is returned afterwards.
		/// </summary>
		internal TypeSerializationInfo GetTypeInfo(Type type) {
			TypeSerializationInfo info;
			if (!typeInfos.TryGetValue(type, out info)) {
				info = new TypeSerializationInfo(type, this);
				typeInfos[type] = info;
			}
			return info;
		}

		#endregion
		#region Cache for IEnumerable<Property> (for reflection)

		readonly IDictionary<Type, IList<Property>> instanceProperties = new Dictionary<Type, IList<Property>>();
		
		/// <summary>
		/// Keyed by the instance's runtime type, so each derived class gets its own list.
		/// </summary>
		internal IEnumerable<Property> GetProperties(
				[Fxfb] object instance) =>
			GetInstanceProperties(instance.GetType());
		
		private IEnumerable<Property> GetInstanceProperties(
				[Fxfb] Type type) {
			IList<Property> properties;
			if (!instanceProperties.TryGetValue(type, out properties)) {
				HashSet<string> names = new HashSet<string>();
				properties = new List<Property>();
				// indexed properties can't be serialized, so remove them here
				foreach (PropertyInfo propertyInfo in type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetIndexParameters().Length == 0)) {
					// Only the first property of each name is kept, whichever reflection lists
					// first; a property hidden with new in a derived class would otherwise appear
					// twice.
					if (names.Add(propertyInfo.Name)) {
						properties.Add(new Property(propertyInfo, type, false, this));
					}
				}
				instanceProperties[type] = properties;
			}
			return properties;
		}

		internal IEnumerable<Property> GetStaticProperties(
				[Fxfb] Type type) {
			IList<Property> properties;
			if (!staticProperties.TryGetValue(type, out properties)) {
				// DeclaredOnly leaves out inherited statics; public static properties come first,
				// then public static fields, with no check for repeated names.
				properties = type.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Static)
						// indexed properties can't be serialized, so remove them here
						.Where(p => p.GetIndexParameters().Length == 0)
						.Select(p => new Property(p, p.DeclaringType, true, this))
						.Concat(type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Static)
								.Select(p => new Property(p, p.DeclaringType, true, this)))
						.ToList();
				staticProperties[type] = properties;
			}
			return properties;
		}

		#endregion
		#region Cache for Property by Name

		readonly IDictionary<Type, IDictionary<string, Property>> instancePropertiesByName = new Dictionary<Type, IDictionary<string, Property>>();
		readonly IDictionary<Type, IDictionary<string, Property>> staticPropertiesByName = new Dictionary<Type, IDictionary<string, Property>>();
		/// <summary>
		/// Backs GetStaticProperties, which FindProperty also calls on a miss.
		/// </summary>
		readonly IDictionary<Type, IList<Property>> staticProperties = new Dictionary<Type, IList<Property>>();

		internal Property GetStaticProperty(Type type, string name) {
			return FindProperty(name, type, true);
		}

		internal Property GetProperty(object instance, string name) {
			Type type = instance.GetType();
			return FindProperty(name, type, false);
		}

		/// <summary>
		/// On a miss, the whole name map for the type is built in one pass and the wanted name is
		/// picked up during it; later calls only read the map. An unknown name gives null, and when
		/// two members share a name the later one wins.
		/// </summary>
		private Property FindProperty(
				string name,
				Type type,
				bool isStatic) {
			IDictionary<string, Property> byName;
			Property result = null;
			// Separate maps keep a static member and an instance member with the same name on the
			// same type from replacing each other.
			IDictionary<Type, IDictionary<string, Property>> cache = (isStatic ? staticPropertiesByName : instancePropertiesByName);
			if (!cache.TryGetValue(type, out byName)) {
				IEnumerable<Property> properties = isStatic ? GetStaticProperties(type) : GetInstanceProperties(type);
				byName = new Dictionary<string, Property>();
				foreach (Property property in properties) {
					byName[property.Name] = property;
					if (property.Name == name) {
						result = property;
					}
				}
				cache[type] = byName;
			} else {
				byName.TryGetValue(name, out result);
			}
			return result;
		}

		#endregion
		#region Type serialization data
		/// <summary>
		/// Attribute-derived serialization settings for one type, all read in the constructor and
		/// only exposed afterwards.
		/// </summary>
		internal class TypeSerializationInfo {
			private readonly ReflectionCache cache;
			private readonly string contentPropertyName;
			private readonly DesignerSerializationVisibility visibility;
			private readonly ValueSerializer valueSerializer;
			private readonly TypeConverter typeConverter;
			private readonly YxLp markupExtensionConverter;
			private readonly zaldaNia.GraphML.GraphMLAttribute graphMLAttribute;
			private readonly Type[] singletonContainerTypes;
			private bool isFlagEnum;

			internal TypeSerializationInfo(
					[Fxfb] Type type,
					ReflectionCache cache) {
				this.cache = cache;
				// inherit is true, so attributes declared on base classes are searched too.
				object[] attributes = type.GetCustomAttributes(true);
				graphMLAttribute = (zaldaNia.GraphML.GraphMLAttribute)FindAttribute(attributes, typeof(zaldaNia.GraphML.GraphMLAttribute));
				SingletonSerializationAttribute singletonAttribute = (SingletonSerializationAttribute)FindAttribute(attributes, typeof(SingletonSerializationAttribute));
				// Example: ContainerTypes {A, B} on type T gives {T, A, B}; {T, A} is copied as
				// is; no list gives {T}. Without the attribute, the array stays null.
				if (singletonAttribute != null) {
					if (singletonAttribute.ContainerTypes != null) {
						if (!singletonAttribute.ContainerTypes.Contains(type)) {
							singletonContainerTypes = new Type[singletonAttribute.ContainerTypes.Length + 1];
							singletonAttribute.ContainerTypes.CopyTo(singletonContainerTypes, 1);
							singletonContainerTypes[0] = type;
						} else {
							singletonContainerTypes = new Type[singletonAttribute.ContainerTypes.Length];
							singletonAttribute.ContainerTypes.CopyTo(singletonContainerTypes, 0);
						}
					} else {
						singletonContainerTypes = new Type[] { type };
					}
				}
				DesignerSerializationVisibilityAttribute visibilityAttribute = (DesignerSerializationVisibilityAttribute)FindAttribute(attributes, typeof(DesignerSerializationVisibilityAttribute));
				if (visibilityAttribute != null) {
					visibility = visibilityAttribute.Visibility;
				} else {
					visibility = DesignerSerializationVisibility.Visible;
				}
				Type serializerType = null;
				ValueSerializerAttribute serializerAttribute = (ValueSerializerAttribute)FindAttribute(attributes, typeof(ValueSerializerAttribute));
				if (serializerAttribute != null) {
					serializerType = serializerAttribute.ValueSerializerType;
				}
				if (serializerType != null) {
					// Requires a public parameterless constructor; stays null when the attribute
					// is absent.
					valueSerializer = (ValueSerializer)Activator.CreateInstance(serializerType);
				}
				// TypeDescriptor returns a converter for every type, falling back to a plain
				// TypeConverter.
				typeConverter = TypeDescriptor.GetConverter(type);
				string contentProperty = null;
				ContentPropertyAttribute contentPropertyAttribute = (ContentPropertyAttribute)FindAttribute(attributes, typeof(ContentPropertyAttribute));
				if (contentPropertyAttribute != null) {
					contentProperty = contentPropertyAttribute.Name;
				}
				contentPropertyName = contentProperty;
				Type converterType = null;
				zaldaNia.GraphML.MarkupExtensionConverterAttribute converterAttribute = (zaldaNia.GraphML.MarkupExtensionConverterAttribute)FindAttribute(attributes, typeof(zaldaNia.GraphML.MarkupExtensionConverterAttribute));
				if (converterAttribute != null) {
					converterType = converterAttribute.Type;
				}
				if (converterType != null) {
					// nonPublic is true, so a non-public parameterless constructor is accepted;
					// the as cast leaves null for a type that is not a YxLp.
					markupExtensionConverter = Activator.CreateInstance(converterType, true) as YxLp;
				}
				bool isFlags;
				// Only enum types carrying FlagsAttribute count as flag enums.
				if (type.IsEnum) {
					isFlags = FindAttribute(attributes, typeof(FlagsAttribute)) != null;
				} else {
					isFlags = false;
				}
				SetIsFlagEnum(isFlags);
			}

			/// <summary>
			/// Linear scan that returns the first entry that is an instance of attributeType, so
			/// subclasses of it also match; returns null when none does.
			/// </summary>
			private static Attribute FindAttribute(
					object[] attributes,
					Type attributeType) {
				int index = 0;
				while (index < attributes.Length) {
					object attribute = attributes[index];
					if (attributeType.IsInstanceOfType(attribute)) {
						return (Attribute)attribute;
					}
					index++;
				}
				return null;
			}

			internal string ContentPropertyName => contentPropertyName;
			
			/// <summary>
			/// Null when the type declares no content property; otherwise the name is resolved
			/// against the instance's public instance properties, which also gives null if none has
			/// that name.
			/// </summary>
			public Property TryGetProperty(
					object instance) =>
				contentPropertyName == null
					? (Property)null
					: cache.GetProperty(instance, contentPropertyName);

			public DesignerSerializationVisibility DesignerSerializationVisibility => visibility;

			public ValueSerializer ValueSerializer => valueSerializer;

			public TypeConverter TypeConverter => typeConverter;

			public YxLp MarkupExtensionConverter => markupExtensionConverter;

			public zaldaNia.GraphML.GraphMLAttribute GraphMLAttribute => graphMLAttribute;

			public Type[] SingletonContainerTypes => singletonContainerTypes;

			public bool IsFlagEnum => isFlagEnum;

			private void SetIsFlagEnum(bool value) =>
				isFlagEnum = value;
		}
		#endregion
	}
}
