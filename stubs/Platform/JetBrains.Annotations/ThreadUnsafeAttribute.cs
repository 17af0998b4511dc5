// Stand-in for the platform's mark of a class whose instances are to be used from one thread only.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ThreadUnsafeAttribute : Attribute
  {
  }
}
