/*
 * Declares, as internal types, the attributes that the C# compiler recognizes by full name to
 * record nullable annotations and ref safety rules in metadata, so the assembly does not need them
 * from the runtime library.
 */
using System;
using System.Runtime.CompilerServices;

namespace Microsoft.CodeAnalysis {
  /// <summary>
  /// Carries no data; the compiler recognizes it by its full name.
  /// </summary>
  internal sealed class EmbeddedAttribute : Attribute { }
}

namespace System.Runtime.CompilerServices {
  [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
  internal sealed class RefSafetyRulesAttribute : Attribute {
    public readonly int Version;
    public RefSafetyRulesAttribute(int version) { this.Version = version; }
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
  internal sealed class NullableContextAttribute : Attribute {
    public readonly byte Flag;
    public NullableContextAttribute(byte flag) { Flag = flag; }
  }

  /// <summary>
  /// Nullable flag bytes follow the compiler's encoding: 0 oblivious, 1 not annotated, 2 annotated.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
  internal sealed class NullableAttribute : Attribute {
    public readonly byte[] NullableFlags;
    /// <summary>
    /// A single flag is wrapped in a one-element array, so readers handle both constructors through
    /// the same NullableFlags field.
    /// </summary>
    public NullableAttribute(byte flag) { NullableFlags = new byte[] { flag }; }
    /// <summary>
    /// Stores the caller's array reference as given.
    /// </summary>
    public NullableAttribute(byte[] flags) { NullableFlags = flags; }
  }
}
