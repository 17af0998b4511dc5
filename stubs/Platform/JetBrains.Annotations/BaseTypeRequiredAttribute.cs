// Stand-in for the platform's code annotation that an attribute may only mark a type derived from the one given; it
// has no effect.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class BaseTypeRequiredAttribute : Attribute
  {
    public BaseTypeRequiredAttribute(Type baseType)
    {
      BaseType = baseType;
    }

    public Type BaseType { get; }
  }
}
