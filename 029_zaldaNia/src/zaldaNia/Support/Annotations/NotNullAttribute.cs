using System;
namespace zaldaNia.Support.Annotations
{
  /// <summary>
  /// Indicates that the marked parameter, field or property value should never be null.
  /// </summary>
  [AttributeUsage(
    AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field,
    AllowMultiple = false, Inherited = true)]
  public sealed class NotNullAttribute : Attribute 
  {
  }
}
