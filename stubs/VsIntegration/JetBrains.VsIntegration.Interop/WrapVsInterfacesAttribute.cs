// Stand-in for the IDE integration's mark of a class that wraps or exposes Visual Studio's interfaces, by which the
// host finds it.
using System;

namespace JetBrains.VsIntegration.Interop
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class WrapVsInterfacesAttribute : Attribute
  {
  }
}
