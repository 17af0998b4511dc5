// Stand-in for the annotation that the caller must dispose what a method returns.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Parameter)]
  public sealed class MustDisposeResourceAttribute : Attribute
  {
  }
}
