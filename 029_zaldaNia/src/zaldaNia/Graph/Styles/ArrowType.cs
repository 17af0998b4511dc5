using System.Reflection;

namespace zaldaNia.jalsaTro.UI.Drawing
{
    /// <summary>
    /// Represents possible arrow heads.
    /// </summary>
    [Obfuscation(ApplyToMembers = false, StripAfterObfuscation = false, Exclude = true)]
    public enum ArrowType
    {
        /// <summary>
        /// A plain triangle arrow.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Default = 1,

        /// <summary>
        /// Simple line arrow.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Simple,

        /// <summary>
        /// A triangle arrow having half the default length.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Short,

        /// <summary>
        /// A diamond arrow.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Diamond,

        /// <summary>
        /// No arrow.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        None,

        /// <summary>
        /// A circle arrow.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Circle,

        /// <summary>
        /// A cross arrow.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Cross,
        
        /// <summary>
        /// A plain triangle arrow.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Triangle,
    }
}
