using System;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML
{
  /// <summary>
  /// An entry of a dictionary or of the shared data: a value written under a key (its
  /// <c>x:Key</c>).
  /// </summary>
  public sealed class ReferenceEntryData
  {
    private readonly object key;
    private readonly Type keyType;
    private readonly object value;
    private readonly Type valueType;

    public ReferenceEntryData([NotNull] object key, [NotNull] Type keyType, [CanBeNull] object value, [NotNull] Type valueType)
    {
      this.key = key;
      this.keyType = keyType;
      this.value = value;
      this.valueType = valueType;
    }

    public object GetKey()
    {
      return key;
    }

    /// <summary>The type the key is written as.</summary>
    public Type GetValueType()
    {
      return keyType;
    }

    public object GetValue()
    {
      return value;
    }

    /// <summary>The declared type of the value, which it is serialized as.</summary>
    public Type GetSourceType()
    {
      return valueType;
    }
  }
}
