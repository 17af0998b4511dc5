/*
 * Declares an internal attribute for modules, allowed once per module and not inherited, that
 * carries an integer Version.
 */
using System;

namespace System.Runtime.CompilerServices
{
#pragma warning disable


    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute : global::System.Attribute
    {
        /// <summary>
        /// Set once by the constructor and read-only afterwards.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int version)
        {
            this.Version = version;
        }
    }
}
