/*
 * Defines internal nullable-annotation and ref-safety attributes in
 * System.Runtime.CompilerServices. NullableAttribute stores flags as a byte array,
 * NullableContextAttribute stores one flag for a scope, and RefSafetyRulesAttribute stores an int
 * version on a module. Each allows one instance per target and is not inherited.
 */
namespace System.Runtime.CompilerServices
{
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event | System.AttributeTargets.Parameter | System.AttributeTargets.ReturnValue | System.AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : System.Attribute
    {
        public readonly byte[] NullableFlags;

        /// <summary>
        /// The single-byte form wraps b in a one-element array, so b = 1 gives NullableFlags = { 1
        /// }.
        /// </summary>
        public NullableAttribute(byte b) => NullableFlags = new byte[] { b };

        /// <summary>
        /// Stores the caller's array as given, so a null argument leaves NullableFlags null.
        /// </summary>
        public NullableAttribute(byte[] b) => NullableFlags = b;
    }

    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Method | System.AttributeTargets.Interface | System.AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : System.Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte b)
        {
            Flag = b;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : System.Attribute
    {
        /// <summary>
        /// Set once through the constructor; readonly keeps it fixed afterwards.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int b) => this.Version = b;
    }
}
