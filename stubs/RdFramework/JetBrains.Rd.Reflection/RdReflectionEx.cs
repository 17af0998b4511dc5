// Stand-in for the protocol framework's reflection helpers of protocol classes.
using System;
using System.Linq;
using System.Reflection;

namespace JetBrains.Rd.Reflection
{
  public static class RdReflectionEx
  {
    /// <summary>The interface marked [RdRpc] that the type is or implements; null for none.</summary>
    public static Type GetRpcInterface(this TypeInfo type)
    {
      if (type.IsInterface && type.IsDefined(typeof(RdRpcAttribute), false))
        return type;
      return type.GetInterfaces().FirstOrDefault(i => i.IsDefined(typeof(RdRpcAttribute), false));
    }
  }
}
