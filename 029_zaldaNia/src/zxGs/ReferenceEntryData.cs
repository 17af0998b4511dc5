/*
 * Holds a key and a value together with their declared types, to be handed on as one item.
 */
using System;

namespace zxGs
{
  class ReferenceEntryData
  {
    private readonly Object itemKey;
    private readonly Object itemValue;
    private readonly Type keyType;
    private Type valueType;

    /// <summary>
    /// With a string key, the key type is recorded as string and the value type as Object.
    /// </summary>
    public ReferenceEntryData([Fxfb] string key, [CanBeNull] object value)
        : this(key, typeof(string), value, typeof(Object))
    {
    }

    public ReferenceEntryData([Fxfb] Object key, Type keyType, [CanBeNull] Object value, Type valueType)
    {
      itemKey = key;
      this.keyType = keyType;
      this.valueType = valueType;
      itemValue = value;
    }

    public Object GetValue()
    {
      return itemValue;
    }

    public Type GetValueType()
    {
      return valueType;
    }

    public Object GetKey()
    {
      return itemKey;
    }

    public Type GetKeyType()
    {
      return keyType;
    }
  }
}
