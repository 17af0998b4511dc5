/*
 * Declares three internal sealed attributes in System.Runtime.CompilerServices that hold nullable
 * annotation flags and a ref safety rules version as public readonly fields. Warning 1591 for
 * missing XML docs is disabled here.
 */
using System;

#pragma warning disable 1591
namespace System.Runtime.CompilerServices
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
  internal sealed class NullableAttribute : Attribute
  {
    public readonly byte[] NullableFlags;

    /// <summary>
    /// A single flag is wrapped in a one-element array, so both constructors fill NullableFlags the
    /// same way.
    /// </summary>
    public NullableAttribute(byte d) {
      this.NullableFlags = new byte[] {d};
    }

    /// <summary>
    /// The array is stored as given, not copied.
    /// </summary>
    public NullableAttribute(byte[] d) {
      this.NullableFlags = d;
    }
  }
}

namespace System.Runtime.CompilerServices
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
  internal sealed class NullableContextAttribute : Attribute
  {
    public readonly byte Flag;

    public NullableContextAttribute(byte d) {
      this.Flag = d;
    }
  }
}

namespace System.Runtime.CompilerServices
{
  [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
  internal sealed class RefSafetyRulesAttribute : Attribute
  {
    /// <summary>
    /// This attribute may appear only on modules, once per module.
    /// </summary>
    public readonly int Version;

    public RefSafetyRulesAttribute(int d) {
      this.Version = d;
    }
  }
}
