using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using zaldaNia.Utils;

namespace zaldaNia.GraphML
{
	/// <summary>
	/// Provides property configuration data.
	/// </summary>
	public class Property
	{
		/// <summary>
		/// Holds the member this instance describes; it is either a PropertyInfo or a FieldInfo,
		/// and GetValue and SetValue branch on that.
		/// </summary>
		private readonly MemberInfo memberInfo;
		private readonly Type type;
		private readonly Type declaringType;
		private readonly bool hasGetter;
		private readonly bool hasSetter;
		private readonly bool isStaticProperty;
		private readonly IAttributeLookup attributeLookup;
		private readonly DesignerSerializationVisibility desSerVisibility;
		private readonly ValueSerializer? valueSerializer;
		private readonly IMarkupExtensionConverter? markupExtensionSerializer;
		private readonly TypeConverter? typeConverter;
		private readonly bool isContentProperty;
		private readonly GraphMLAttribute? graphMLAttribute;
		private readonly object? defaultValue;
		private readonly bool hasDefaultValue;

		// Prefetches the attributes from the member info.
		internal Property(MemberInfo info, Type ownerType, bool isStatic, IAttributeLookup attributeLookup)
		{
			var propInfo = info as PropertyInfo;
			var fieldInfo = info as FieldInfo;

			// Anything that is not a PropertyInfo is treated as a field, so a MemberInfo of any
			// other kind fails at the null-forgiving dereference below.
			IsProperty = propInfo != null;
			memberInfo = info;
			type = propInfo != null ? propInfo.PropertyType : fieldInfo!.FieldType;
			declaringType = ownerType;

			isStaticProperty = isStatic;
			this.attributeLookup = attributeLookup;
			// A field always counts as readable, while a property needs a public getter. A
			// property with only a non-public getter reports CanRead as false.
			hasGetter = propInfo == null || propInfo.GetGetMethod() != null;
			// Fields always report CanWrite as false, even though SetValue will still assign them
			// through reflection.
			hasSetter = propInfo != null ? propInfo.GetSetMethod() != null : false;
			object[] attributes = info.GetCustomAttributes(true);
			// This must be set before CheckContentProperty runs, because that method compares
			// against Name, and Name reads graphMLAttribute and caches the result.
			graphMLAttribute = (GraphMLAttribute?)GetAttribute(attributes, typeof(GraphMLAttribute));
			isContentProperty = CheckContentProperty(ownerType);

			// An explicit DesignerSerializationVisibilityAttribute wins. Without one, the content
			// property is serialized as Content. A collection or dictionary type is Visible when
			// it has a setter and Hidden when it is read-only. Everything else is Visible.
			desSerVisibility = ((DesignerSerializationVisibilityAttribute?)GetAttribute(attributes, typeof(DesignerSerializationVisibilityAttribute)))?.Visibility
				?? (isContentProperty ? DesignerSerializationVisibility.Content
				: Property.IsContentType(type) ? (hasSetter ? DesignerSerializationVisibility.Visible : DesignerSerializationVisibility.Hidden)
				: DesignerSerializationVisibility.Visible);

			var defAttr = GetAttribute(attributes, typeof(DefaultValueAttribute)) as DefaultValueAttribute;
			ValueSerializer? valueSerializer = null;
			Type? valueSerializerAttributeType = null;
			var vsAttribute = (ValueSerializerAttribute?)GetAttribute(attributes, typeof(ValueSerializerAttribute));
            
			if (vsAttribute != null)
			    valueSerializerAttributeType = vsAttribute.ValueSerializerType;
			if (valueSerializerAttributeType != null)
			    valueSerializer = (ValueSerializer?)(Activator.CreateInstance(valueSerializerAttributeType));
			this.valueSerializer = valueSerializer;

			IMarkupExtensionConverter? markupExtensionSerializer = null;
			Type? markupExtensionSerializerAttributeType = null;
			var meCAttr = (MarkupExtensionConverterAttribute?)GetAttribute(attributes, typeof (MarkupExtensionConverterAttribute));
			if (meCAttr != null)
				markupExtensionSerializerAttributeType = meCAttr.Type;
			if (markupExtensionSerializerAttributeType != null)
				markupExtensionSerializer = Activator.CreateInstance(markupExtensionSerializerAttributeType, true) as IMarkupExtensionConverter;
			this.markupExtensionSerializer = markupExtensionSerializer;

			TypeConverter? typeConverter = null;
			Type? typeConverterType = null;
			var tcAttr = (TypeConverterAttribute?)GetAttribute(attributes, typeof(TypeConverterAttribute));
			if (tcAttr != null)
				typeConverterType = Type.GetType(tcAttr.ConverterTypeName);
			if (typeConverterType != null)
				typeConverter = Activator.CreateInstance(typeConverterType, true) as TypeConverter;
			this.typeConverter = typeConverter;

			// if this is an DependencyPropery the actual Property may be defined in the DependencyProperty's metadata
			if (typeof(DependencyObject).IsAssignableFrom(ownerType))
			{
				// find the property field
				var propField = ownerType.GetField(info.Name + "Property", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
				// The lookup follows the WPF naming rule: a member named Width is backed by a
				// public static field named WidthProperty.
				if (propField != null && propField.FieldType == typeof(DependencyProperty))
				{
					var dependencyProperty = propField.GetValue(null) as DependencyProperty;
					if (dependencyProperty != null)
					{
						// The metadata is taken for ownerType, so overrides registered for a
						// derived owner take effect. Any default found here counts as present even
						// when it is null.
						var metaData = dependencyProperty.GetMetadata(ownerType);
						if (metaData != null)
						{
							hasDefaultValue = true;
							defaultValue = metaData.DefaultValue;
						}
					}
				}
			}

			// A DefaultValueAttribute is only consulted when no dependency-property default was
			// found. It is accepted when its value is null or fits the member type; otherwise the
			// member has no default.
			if (!hasDefaultValue)
			{
				if(defAttr != null)
					if (defAttr.Value == null || type.IsInstanceOfType(defAttr.Value))
					{
						hasDefaultValue = true; 
						defaultValue = defAttr.Value;
					} else
						defaultValue = null;
				else
					defaultValue = null;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the property is static.
		/// </summary>
		public bool IsStatic => isStaticProperty;

		/// <summary>
		/// Gets the designer serialization visibility attribute.
		/// </summary>
		public DesignerSerializationVisibility DesignerSerializationVisibility => desSerVisibility;

		/// <summary>
		/// Gets the value serializer or null.
		/// </summary>
		public ValueSerializer? ValueSerializer => valueSerializer;

		/// <summary>
		/// Gets the markup extension serializer or null.
		/// </summary>
		public IMarkupExtensionConverter? MarkupExtensionConverter => markupExtensionSerializer;

		/// <summary>
		/// Gets the type converter or null if the property has inherited the type converter from it's <see cref="Type"/> type.
		/// </summary>
		public TypeConverter? TypeConverter => typeConverter;

		/// <summary>
		/// Gets the GraphML attribute or null.
		/// </summary>
		public GraphMLAttribute? GraphMLAttribute => graphMLAttribute;

		/// <summary>
		/// Returns whether the property is the content property of its declaring type.
		/// </summary>
		public bool IsContentProperty => isContentProperty;

		// returns whether this non-static property is named as the content property of the owner type.
		private bool CheckContentProperty(Type ownerType)
		{
			// Name is evaluated here during construction and cached. Static members never count as
			// the content property, even if their name matches.
			string? contentPropertyName = attributeLookup.GetContentProperty(ownerType).Name;
			return !isStaticProperty && contentPropertyName != null && contentPropertyName == Name;
		}

		public bool IsProperty { get; }

		internal MemberInfo MemberInfo => memberInfo;

		/// <summary>
		/// Gets the value type.
		/// </summary>
		public Type Type => type;

		/// <summary>
		/// Gets the type in which this property is declared.
		/// </summary>
		public Type DeclaringType => declaringType;

		/// <summary>
		/// Gets the default value or null.
		/// </summary>
		public object? DefaultValue => defaultValue;

		/// <summary>
		/// Gets a value indicating whether the property has a default value.
		/// </summary>
		public bool HasDefaultValue => hasDefaultValue;

		/// <summary>
		/// Returns the value of this property from the owner.
		/// </summary>
		/// <param name="ownerInstance">Owner instance.</param>
		/// <returns>Value.</returns>
		/// <exception cref="InvalidOperationException">Could not obtain the value of this property from the specified owner.</exception>
		public object? GetValue(object? ownerInstance)
		{
			var prop = memberInfo as PropertyInfo;
			var field = memberInfo as FieldInfo;
			try
			{
				// A failing getter, a wrong owner type, or a null owner for an instance member is
				// wrapped in an InvalidOperationException.
				return prop != null ? prop.GetValue(ownerInstance, null) : field!.GetValue(ownerInstance);
			}
			catch (Exception e)
			{
				throw new InvalidOperationException("Could not obtain property " + memberInfo.Name + " from " + ownerInstance, e);
			}
		}

		/// <summary>
		/// Sets a value for this property in the specified owner.
		/// </summary>
		/// <param name="ownerInstance">Owner instance.</param>
		/// <param name="value">Value to set.</param>
		/// <exception cref="InvalidOperationException">If no owner instance was specified for a non-static property.</exception>
		public void SetValue(object? ownerInstance, object? value)
		{
			// Only the missing-owner case is checked up front. Other reflection failures propagate
			// unwrapped, unlike in GetValue.
			if (!isStaticProperty && ownerInstance == null)
				throw new InvalidOperationException("Trying to set a value of an instance without an owner instance");
			var prop = memberInfo as PropertyInfo;
			var field = memberInfo as FieldInfo;

			if (prop != null)
				prop.SetValue(ownerInstance, value, null);
			else
				field!.SetValue(ownerInstance, value);
		}

		/// <summary>
		/// The name is filled on first access and kept from then on. The attribute it is derived
		/// from is readonly, so the value never changes.
		/// </summary>
		private string? nameCache;

		/// <summary>
		/// Gets the name of the attribute or property as defined by <see cref="GraphML.GraphMLAttribute"/>.
		/// </summary>
		public string Name =>
			nameCache ??= (graphMLAttribute == null || graphMLAttribute.Name == null) ? memberInfo.Name : graphMLAttribute.Name;

		internal bool IsAttached => false;

		/// <summary>
		/// Returns whether the property can be read.
		/// </summary>
		public bool CanRead => hasGetter;

		/// <summary>
		/// Returns whether the property can be set.
		/// </summary>
		public bool CanWrite => hasSetter;

		//returns the first attribute matching a specific type. Note that this does not handle enumerables.
		private static Attribute? GetAttribute(object[] list, Type type)
		{
			// The first match in attribute order wins, and subclasses of the requested attribute
			// type also match.
			foreach (var next in list)
				if (type.IsInstanceOfType(next))
					return (Attribute)next;
			return null;
		}

		//returns whether the property is a collection or
		//whether the property type is a "All" attribute which has
		//a list of arbitrary key-value pairs.
		internal static bool IsContentType(Type type)
		{
			// Non-generic IList or IDictionary, or a generic ICollection<>, IList<>, or
			// IDictionary<,>, all qualify. Strings and plain IEnumerable types do not.
			return (typeof (IList).IsAssignableFrom(type) || type.FindGenericInterface(typeof (ICollection<>)) != null || type.FindGenericInterface(typeof (IList<>)) != null
			        || typeof (IDictionary).IsAssignableFrom(type) || type.FindGenericInterface(typeof(IDictionary<,>)) != null);
		}
	}
}
