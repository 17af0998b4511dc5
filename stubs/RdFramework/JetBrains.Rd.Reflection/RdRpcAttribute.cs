// Stand-in for the protocol framework's mark of an interface that one side implements and the other calls through a proxy.
using System;

namespace JetBrains.Rd.Reflection
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct)]
  public sealed class RdRpcAttribute : Attribute
  {
  }
}
