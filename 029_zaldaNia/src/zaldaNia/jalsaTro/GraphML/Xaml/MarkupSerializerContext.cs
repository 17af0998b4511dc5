using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Converters;
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
	/// <summary>
	/// Supplies value serializers for markup output by type lookup in one shared table, and carries
	/// the container, instance and property descriptor of the value being written.
	/// </summary>
	public class MarkupSerializerContext: IValueSerializerContext
	{
		/// <summary>
		/// Filled once by the static constructor and only read afterwards; shared by every context
		/// instance.
		/// </summary>
		private static Dictionary<Type, ValueSerializer> serializers;

		private IContainer container;

		private object instance;

		private PropertyDescriptor propertyDescriptor;

		static MarkupSerializerContext()
		{
			serializers = new Dictionary<Type, ValueSerializer>();
			serializers[typeof(Brush)] = new BrushValueSerializer();
			serializers[typeof(PointD)] = new ConverterValueSerializer(new PointDConverter());
			serializers[typeof(RectD)] = new RectDValueSerializer();
			serializers[typeof(SizeD)] = new ConverterValueSerializer(new SizeDConverter());
			serializers[typeof(Pen)] = new PenValueSerializer();
			serializers[typeof(Color)] = new ColorValueSerializer();
			serializers[typeof(Matrix)] = new MatrixValueSerializer();
			serializers[typeof(System.Reflection.MemberInfo)] = new MemberInfoValueSerializer();
			serializers[typeof(System.Type)] = new TypeNameResolver();
			serializers[typeof(List<double>)] = new DoubleCollectionValueSerializer();
			serializers[typeof(Color[])] = new ArrayValueSerializer<Color>();
			serializers[typeof(ImageSource)] = new ImageSourceValueSerializer();
		}

		/// <summary>
		/// Only subclasses can create a context; the state properties are then set through their
		/// internal setters.
		/// </summary>
		protected MarkupSerializerContext()
		{
		}

		public bool IsComponentChangeAllowed()
		{
			return true;
		}

		/// <summary>
		/// Routes the interface call to IsComponentChangeAllowed, which returns true, so no change
		/// is vetoed.
		/// </summary>
		bool ITypeDescriptorContext.OnComponentChanging()
		{
			return IsComponentChangeAllowed();
		}

		public void OnComponentChanged()
		{
		}

		public IContainer Container
		{
			get { return container; }
			internal set { container = value; }
		}

		public object Instance
		{
			get { return instance; }
			internal set { instance = value; }
		}

		public PropertyDescriptor PropertyDescriptor
		{
			get { return propertyDescriptor; }
			internal set { propertyDescriptor = value; }
		}

		public virtual ValueSerializer GetValueSerializerFor(Type type)
		{
			ValueSerializer rh;
			// An exact key match returns first, so a listed type such as Pen never scans the
			// table.
			if (serializers.TryGetValue(type, out rh))
			{
				return rh;
			}

			// Fallback for subclasses and implementers. The most specific assignable key wins,
			// so a runtime type object gets the Type converter rather than the MemberInfo one.
			Type bestKey = null;
			foreach (KeyValuePair<Type, ValueSerializer> pair in serializers)
			{
				Type key = pair.Key;
				// Key order does not matter: for a runtime Type object, if Type is seen first,
				// MemberInfo is rejected because Type is not assignable from it; if MemberInfo is
				// seen first, Type replaces it.
				if (key.IsAssignableFrom(type) && (bestKey == null || bestKey.IsAssignableFrom(key)))
				{
					bestKey = key;
				}
			}
			if (bestKey != null)
			{
				return serializers[bestKey];
			}

			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				// Reached only when no key matched; int[] gets a fresh ArrayValueSerializer<int>
				// built by reflection on each call, while string[] falls to null because string is
				// not primitive.
				if (elementType.IsPrimitive || elementType.IsEnum)
				{
					return (ValueSerializer)Activator.CreateInstance(typeof (ArrayValueSerializer<>).MakeGenericType(new Type[]
					{
						elementType
					}));
				}
			}

			return null;
		}

		public virtual ValueSerializer GetValueSerializerFor(PropertyInfo descriptor)
		{
			// Uses only the declared property type, so a subclass override of the Type overload
			// also governs property lookups.
			return GetValueSerializerFor(descriptor.PropertyType);
		}

		public ValueSerializer GetValueSerializerFor(PropertyDescriptor descriptor)
		{
			return GetValueSerializerFor(descriptor.PropertyType);
		}

		/// <summary>
		/// Returns an object that is a service of a provider in the context.
		/// </summary>
		/// <param name="serviceType">The service requested from the context provider.</param>
		/// <returns>
		/// Returns an object that embodies the requested service.
		/// </returns>
		public virtual object GetService(Type serviceType)
		{
			// Offers no services unless a subclass overrides it.
			return null;
		}
	}
}
