// Replacement for the Armature library's value of the constructor parameters it matches: a value, or what the builder
// builds for a token.
using System;
using System.Reflection;

namespace Armature.Core
{
  public sealed class ParameterRule
  {
    private readonly Func<Type, string, bool> myMatches;

    internal ParameterRule(Func<Type, string, bool> matches)
    {
      myMatches = matches;
    }

    internal object Value { get; private set; }

    internal object Token { get; private set; }

    internal bool HasToken { get; private set; }

    internal bool Matches(ParameterInfo parameter) => myMatches(parameter.ParameterType, parameter.Name);

    /// <summary>Whether the rule gives a value of the type, whatever the parameter's name.</summary>
    internal bool Matches(Type type) => myMatches(type, null);

    public ParameterRule UseValue(object value)
    {
      Value = value;
      return this;
    }

    /// <summary>The value is what the builder builds of the parameter's type for the token.</summary>
    public ParameterRule UseToken(object token)
    {
      Token = token;
      HasToken = true;
      return this;
    }

    /// <summary>A plain value for the parameters that it fits.</summary>
    internal static ParameterRule For(object value) =>
      new ParameterRule((type, name) => value == null ? !type.IsValueType : type.IsInstanceOfType(value)) {Value = value};
  }
}
