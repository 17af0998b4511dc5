// Stand-in for the code annotations' mark of a delegate parameter that is called before the method returns.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class InstantHandleAttribute : Attribute
  {
  }
}
