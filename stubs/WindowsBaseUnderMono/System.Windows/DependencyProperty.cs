// Stand-in for WPF's dependency property (WindowsBase; test-only WPF under Mono, see the project): a property's name,
// type, owner and metadata, which a type may override for itself and its subtypes.
using System.Collections.Generic;

namespace System.Windows
{
  public sealed class DependencyProperty
  {
    public static readonly object UnsetValue = new object();

    private readonly Dictionary<Type, PropertyMetadata> myOverrides = new Dictionary<Type, PropertyMetadata>();
    private readonly PropertyMetadata myDefaultMetadata;

    private DependencyProperty(string name, Type propertyType, PropertyMetadata metadata, ValidateValueCallback validateValueCallback)
    {
      Name = name;
      ValidateValueCallback = validateValueCallback;
      myDefaultMetadata = metadata ?? new PropertyMetadata();
      if (myDefaultMetadata.DefaultValue == null && propertyType.IsValueType)
        myDefaultMetadata.DefaultValue = Activator.CreateInstance(propertyType);
    }

    public string Name { get; }

    /// <summary>The check that a value set on the property must pass.</summary>
    internal ValidateValueCallback ValidateValueCallback { get; }

    public static DependencyProperty Register(string name, Type propertyType, Type ownerType) =>
      Register(name, propertyType, ownerType, null, null);

    public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) =>
      Register(name, propertyType, ownerType, typeMetadata, null);

    public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata,
      ValidateValueCallback validateValueCallback) => new DependencyProperty(name, propertyType, typeMetadata, validateValueCallback);

    public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType) =>
      Register(name, propertyType, ownerType, null, null);

    public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata) =>
      Register(name, propertyType, ownerType, defaultMetadata, null);

    public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata,
      ValidateValueCallback validateValueCallback) => Register(name, propertyType, ownerType, defaultMetadata, validateValueCallback);

    public static DependencyPropertyKey RegisterReadOnly(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) =>
      new DependencyPropertyKey(Register(name, propertyType, ownerType, typeMetadata, null));

    public static DependencyPropertyKey RegisterReadOnly(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata,
      ValidateValueCallback validateValueCallback) => new DependencyPropertyKey(Register(name, propertyType, ownerType, typeMetadata, validateValueCallback));

    public void OverrideMetadata(Type forType, PropertyMetadata typeMetadata)
    {
      if (typeMetadata.DefaultValue == null)
        typeMetadata.DefaultValue = myDefaultMetadata.DefaultValue;
      myOverrides[forType] = typeMetadata;
    }

    /// <summary>The metadata that the type or its nearest base overrides, else the property's own.</summary>
    public PropertyMetadata GetMetadata(Type forType)
    {
      for (Type type = forType; type != null; type = type.BaseType)
        if (myOverrides.TryGetValue(type, out PropertyMetadata metadata))
          return metadata;
      return myDefaultMetadata;
    }
  }
}
