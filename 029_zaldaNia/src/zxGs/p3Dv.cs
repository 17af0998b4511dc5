using System;

namespace zxGs
{
  /// <summary>
  /// An immutable key/value pair, except that valueType is not readonly, with explicit types for
  /// the writer.
  /// </summary>
  class p3Dv
  {
    private readonly Object itemKey;
    private readonly Object itemValue;
    private readonly Type keyType;
    private Type valueType;

    /// <summary>
    /// A string key with an object value, typed as string and Object.
    /// </summary>
    public p3Dv([Fxfb] string key, [CanBeNull] object value)
        : this(key, typeof(string), value, typeof(Object))
    {
    }

    public p3Dv([Fxfb] Object key, Type keyType, [CanBeNull] Object value, Type valueType)
    {
      itemKey = key;
      this.keyType = keyType;
      this.valueType = valueType;
      itemValue = value;
    }

    public Object a()
    {
      return itemValue;
    }

    public Type b()
    {
      return valueType;
    }

    public Object c()
    {
      return itemKey;
    }

    public Type d()
    {
      return keyType;
    }
  }
}
