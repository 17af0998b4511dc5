/*
 * Memberless marker attribute flagging a method, property, field, parameter or delegate whose
 * value may be null.
 */
using System;

namespace zaldaNia.Support.Annotations
{
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
  public sealed class CanBeNullAttribute : Attribute
  {
  }
}
