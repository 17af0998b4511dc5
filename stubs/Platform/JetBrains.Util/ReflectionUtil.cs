// Stand-in for the platform's reflection helpers.
using System;
using System.Reflection;

namespace JetBrains.Util
{
  public static class ReflectionUtil
  {
    /// <summary>Calls the type's static generic method of the name (public or not) with the one type argument and the
    /// arguments.</summary>
    public static object InvokeStaticGeneric(Type type, string methodName, Type typeArgument, params object[] arguments) =>
      type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
        .MakeGenericMethod(typeArgument)
        .Invoke(null, arguments);
  }
}
