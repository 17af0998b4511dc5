/*
 * Type test that requires all four attribute flags (public, nested public, sealed and
 * beforefieldinit) to be set, and the type to be nested.
 */
using System;
using System.Reflection;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon
{
  public static class TypeEx
  {
    public static bool IsClosureForLambdaCallingStaticMethodsOnly(this Type type)
    {
      const TypeAttributes closureAttributes = TypeAttributes.Public | TypeAttributes.NestedPublic | TypeAttributes.Sealed | TypeAttributes.BeforeFieldInit;
      return (type.Attributes & closureAttributes) == closureAttributes && type.IsNested;
    }
  }
}
