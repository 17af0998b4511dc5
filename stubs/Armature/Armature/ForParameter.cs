// Replacement for the Armature library's choice of the constructor parameters that a registration gives a value.
using System;
using Armature.Core;

namespace Armature
{
  public static class ForParameter
  {
    /// <summary>The parameters of the type.</summary>
    public static ParameterRule OfType<T>() => new ParameterRule((type, name) => type == typeof(T));

    /// <summary>The parameter of the name.</summary>
    public static ParameterRule Named(string name) => new ParameterRule((type, parameterName) => parameterName == name);
  }
}
