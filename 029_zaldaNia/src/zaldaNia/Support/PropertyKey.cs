using zaldaNia.Support.Annotations;

namespace zaldaNia.Support
{
  /// <summary>
  /// This is a generic type safe properties class. It is the recommended way to flag objects with well defined properties in jalsaTro.
  /// </summary>
  /// <typeparam name="T">The value type of the new property descriptor</typeparam>
  public sealed class PropertyKey<T>
  {
    private readonly string name;
    private readonly T defaultValue;
    private readonly int hashCode;

    /// <summary>
    /// The default value is default(T), so false for bool and null for reference types.
    /// </summary>
    public PropertyKey([NotNull] string name)
      : this(name, default(T))
    {
    }

    public PropertyKey([NotNull] string name, T defaultValue)
    {
      this.name = name;
      this.defaultValue = defaultValue;
      // Example: a name hash of 2 gives 2*1337 = 2674, which is then XORed with the type hash;
      // overflow wraps without an error in an unchecked context.
      hashCode = this.name.GetHashCode()*1337 ^ typeof (T).GetHashCode();
    }

    [NotNull]
    public string Name
    {
      get
      {
        return name;
      }
    }

    public T DefaultValue
    {
      get
      {
        return defaultValue;
      }
    }

    /// <summary>
    /// Equality compares only the name, so two keys with the same name but different default values
    /// are equal and share a hash code.
    /// </summary>
    public bool Equals(PropertyKey<T> other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return Equals(other.name, name);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != typeof (PropertyKey<T>)) return false;
      return Equals((PropertyKey<T>) obj);
    }

    public override int GetHashCode()
    {
      return hashCode;
    }

    public override string ToString()
    {
      return name;
    }
  }
}
