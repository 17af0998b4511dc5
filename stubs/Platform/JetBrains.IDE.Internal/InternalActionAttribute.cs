// Stand-in for the platform's mark of an action that is shown in internal mode only.
using System;

namespace JetBrains.IDE.Internal
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class InternalActionAttribute : Attribute
  {
  }
}
