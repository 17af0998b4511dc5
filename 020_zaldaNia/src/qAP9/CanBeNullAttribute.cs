namespace qAP9
{
    /// <summary>
    /// This attribute is used to indicate that the value can be <c>null</c>.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Parameter |
                                  System.AttributeTargets.Property | System.AttributeTargets.Delegate |
                                  System.AttributeTargets.Field, Inherited = true)]
    public sealed class CanBeNullAttribute : System.Attribute
    {
    }
}
