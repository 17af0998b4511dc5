using System;
using JetBrains.Annotations;
using Obfuscation = System.Reflection.ObfuscationAttribute;

namespace zaldaNia.GraphML
{
  /// <summary>
  /// Metadata definition that instructs the parser to use or register a singleton instance as the value for this
  /// object definition.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  [AttributeUsage(AttributeTargets.Class)]
  public class SingletonSerializationAttribute : Attribute
  {
    /// <summary>
    /// Types whose static members hold the singleton instances; null when unset.
    /// </summary>
    private Type[] _containerTypes;
    [CanBeNull]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Type[] ContainerTypes
    {
      get
      {
        return this._containerTypes;
      }
      set
      {
        this._containerTypes = value;
      }
    }
  }
}
