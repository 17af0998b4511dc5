// Stand-in for the protocol framework's mark of a model: a class whose members the reflection activator creates and binds.
using System;

namespace JetBrains.Rd.Reflection
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct)]
  public sealed class RdModelAttribute : Attribute
  {
  }
}
