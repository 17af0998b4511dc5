/*
 * Declares a sealed attribute without members that may be placed on methods, parameters,
 * properties, delegates and fields, with its usage marked inherited.
 */
using System;

namespace qAP9
{
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Parameter |
                                  System.AttributeTargets.Property | System.AttributeTargets.Delegate |
                                  System.AttributeTargets.Field, Inherited = true)]
    public sealed class VhpD : System.Attribute
    {
    }
}
