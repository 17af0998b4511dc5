using System;

namespace zxGs
{
    /// <summary>
    /// Marks a collection whose items are never <see langword="null"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
    public sealed class ItemNotNullAttribute : Attribute
    {
    }
} /* End of File */
