/*
 * Declares a second sealed attribute without members, with the same targets and inheritance
 * setting as VhpD.
 */
using System;

namespace qAP9
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter |
                    AttributeTargets.Property | AttributeTargets.Delegate |
                    AttributeTargets.Field, Inherited = true)]
    public sealed class Vhpa : Attribute { }
}
