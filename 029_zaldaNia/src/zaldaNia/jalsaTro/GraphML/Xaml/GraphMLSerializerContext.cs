/*
 * Holds a shared static table that maps types to value serializers and is filled once by the
 * static constructor. GetValueSerializerFor answers a type lookup in four stages: an exact key,
 * then the most specific registered base type or interface, then a fresh generic array serializer
 * for arrays of primitives or enums, and otherwise null. The PropertyInfo and PropertyDescriptor
 * overloads reduce to the type lookup. The context properties can be set only from inside the
 * assembly. The ITypeDescriptorContext change hooks always allow a change and then run ResetState,
 * which does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Converters;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Converters;
using zaldaNia.Canvas.Geometry.Structs;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace zaldaNia.jalsaTro.GraphML.Xaml
{
  public partial class GraphMLSerializerContext : IValueSerializerContext
  {
    /// <summary>
    /// Runs once per AppDomain, before first use, so all instances share these entries. Type is
    /// registered next to MemberInfo, its base class, so a Type argument hits the exact entry and
    /// never falls back to the MemberInfo serializer.
    /// </summary>
    static GraphMLSerializerContext() {
      valueSerializers = new Dictionary<Type, ValueSerializer>();
      valueSerializers[typeof (Brush)] = (ValueSerializer) new BrushValueSerializer();
      valueSerializers[typeof (PointD)] = (ValueSerializer) new PointDValueSerializer();
      valueSerializers[typeof (RectD)] = (ValueSerializer) new RectDValueSerializer();
      valueSerializers[typeof (SizeD)] = (ValueSerializer) new SizeDValueSerializer();
      valueSerializers[typeof (Pen)] = (ValueSerializer) new PenValueSerializer();
      valueSerializers[typeof (Color)] = (ValueSerializer) new ColorValueSerializer();
      valueSerializers[typeof (System.Windows.Media.Matrix)] = (ValueSerializer) new MatrixValueSerializer();
      valueSerializers[typeof (MemberInfo)] = (ValueSerializer) new MemberInfoValueSerializer();
      valueSerializers[typeof (Type)] = (ValueSerializer) new TypeValueSerializer();
      valueSerializers[typeof (List<Double>)] = (ValueSerializer) new DoubleCollectionValueSerializer();
      valueSerializers[typeof (Color[])] = (ValueSerializer) new ArrayValueSerializer<Color>();
      valueSerializers[typeof (ImageSource)] = (ValueSerializer) new ImageSourceValueSerializer();
    }
    protected GraphMLSerializerContext() {

    }

    public bool SupportsSerialization() {
      return true;
    }

    public void ResetState() {

    }

    /// <summary>
    /// Changes are always permitted, because SupportsSerialization returns true.
    /// </summary>
    bool ITypeDescriptorContext.OnComponentChanging() {
      return SupportsSerialization();
    }

    void ITypeDescriptorContext.OnComponentChanged() {
      ResetState();
    }

    public IContainer Container {
      get {
        return this.container;
      }
      internal set {
        this.container = value;
      }
    }

    public object Instance {
      get {
        return instance;
      }
      internal set {
        instance = value;
      }
    }

    public PropertyDescriptor PropertyDescriptor {
      get {
        return propertyDescriptor;
      }
      internal set {
        propertyDescriptor = value;
      }
    }

    /// <summary>
    /// Looks up an exact type match first, then the most specific registered base type or
    /// interface that the type can be assigned to. Returns null when nothing applies.
    /// </summary>
    public virtual ValueSerializer GetValueSerializerFor(Type type) {
      ValueSerializer converterInstance;      
      // Fast path: registered keys such as Color[] or List<Double> return here without the scan
      // below.
      if (valueSerializers.TryGetValue(type, out converterInstance)) {
        return converterInstance;
      }
      Type best = null;
      foreach (KeyValuePair<Type, ValueSerializer> pair in valueSerializers) {
        Type matching = (Type) pair.Key;
        // Keeps the most derived match: for a RuntimeType argument, MemberInfo may be found first,
        // then Type replaces it because MemberInfo is assignable from Type. Two unrelated matches
        // (neither assignable from the other) leave whichever the dictionary enumerated first.
        if (matching.IsAssignableFrom(type) && (best == null || best.IsAssignableFrom(matching))) {
          best = matching;
        }
      }
      if (best != null) {
        return valueSerializers[best];
      }
      // Reached only when no registered type fits. For example, double[] gets a new
      // ArrayValueSerializer<double> on each call, while string[] gets null because string is
      // neither primitive nor an enum.
      if (type.IsArray) {
        Type elementType = type.GetElementType();
        if (elementType.IsPrimitive || elementType.IsEnum) {
          return (ValueSerializer) Activator.CreateInstance(typeof (ArrayValueSerializer<>).MakeGenericType(new Type[]{elementType}));
        }
      }
      return null;
    }

    /// <summary>
    /// Takes only the declared property type into account, so a property typed as object gets no
    /// serializer even if its runtime value has one.
    /// </summary>
    public virtual ValueSerializer GetValueSerializerFor(PropertyInfo descriptor) {
      return this.GetValueSerializerFor(descriptor.PropertyType);
    }

    public ValueSerializer GetValueSerializerFor(PropertyDescriptor descriptor) {
      return this.GetValueSerializerFor(descriptor.PropertyType);
    }

    /// <summary>
    /// No services are offered, so callers asking for any service get null.
    /// </summary>
    public virtual object GetService(Type serviceType) {
      return null;
    }
  }
}
