// Stand-in for the platform's registration of a value under a type.
using System;

namespace JetBrains.Application.Components
{
  /// <summary>The value stands for its type.</summary>
  public sealed class TypeRegistration : IValueRegistration
  {
    public TypeRegistration(Type type)
    {
      Type = type;
    }

    public Type Type { get; }
  }
}
