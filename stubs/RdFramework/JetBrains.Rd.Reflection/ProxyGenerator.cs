// Stand-in for the protocol framework's proxy generator: for an interface marked [RdRpc], a class (made once, at run
// time) that implements it as a protocol extension: its properties read fields that the reflection activator fills
// with the protocol's members, its methods start the calls that the other side answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace JetBrains.Rd.Reflection
{
  public class ProxyGenerator
  {
    private static readonly Dictionary<Type, Type> ourProxies = new Dictionary<Type, Type>();
    private static ModuleBuilder ourModule;

    public Type CreateType<T>() => CreateType(typeof(T));

    public Type CreateType(Type rpcInterface)
    {
      if (!rpcInterface.IsInterface || !rpcInterface.IsDefined(typeof(RdRpcAttribute), false))
        throw new ArgumentException(rpcInterface.FullName + " is no interface marked [RdRpc]", nameof(rpcInterface));
      lock (ourProxies)
      {
        if (!ourProxies.TryGetValue(rpcInterface, out var proxy))
          ourProxies[rpcInterface] = proxy = Build(rpcInterface);
        return proxy;
      }
    }

    private static Type Build(Type rpcInterface)
    {
      if (ourModule == null)
        ourModule = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("RdProxies"), AssemblyBuilderAccess.Run).DefineDynamicModule("RdProxies");
      var type = ourModule.DefineType(rpcInterface.FullName + "_Proxy", TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.Class,
        typeof(RdExtReflectionBindableBase), new[] {rpcInterface, typeof(IProxyTypeMarker)});
      type.DefineDefaultConstructor(MethodAttributes.Public);
      const MethodAttributes implementation = MethodAttributes.Private | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot;

      foreach (var property in new[] {rpcInterface}.Concat(rpcInterface.GetInterfaces()).SelectMany(i => i.GetProperties()))
      {
        var field = type.DefineField(property.Name, property.PropertyType, FieldAttributes.Private);
        var getter = type.DefineMethod(property.DeclaringType.FullName + ".get_" + property.Name, implementation | MethodAttributes.SpecialName, property.PropertyType, Type.EmptyTypes);
        var il = getter.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldfld, field);
        il.Emit(OpCodes.Ret);
        type.DefineMethodOverride(getter, property.GetMethod);
      }

      var invoke = typeof(RdExtReflectionBindableBase).GetMethod("InvokeRpc", BindingFlags.NonPublic | BindingFlags.Instance);
      var methods = ReflectionRdActivator.RpcMethods(rpcInterface);
      for (var index = 0; index < methods.Length; index++)
      {
        var method = methods[index];
        var parameters = method.GetParameters().Select(parameter => parameter.ParameterType).ToArray();
        var body = type.DefineMethod(method.DeclaringType.FullName + "." + method.Name, implementation, method.ReturnType, parameters);
        var il = body.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldc_I4, index);
        il.Emit(OpCodes.Ldc_I4, parameters.Length);
        il.Emit(OpCodes.Newarr, typeof(object));
        for (var i = 0; i < parameters.Length; i++)
        {
          il.Emit(OpCodes.Dup);
          il.Emit(OpCodes.Ldc_I4, i);
          il.Emit(OpCodes.Ldarg, i + 1);
          if (parameters[i].IsValueType)
            il.Emit(OpCodes.Box, parameters[i]);
          il.Emit(OpCodes.Stelem_Ref);
        }
        il.Emit(OpCodes.Call, invoke);
        if (method.ReturnType == typeof(void))
          il.Emit(OpCodes.Pop);
        else
          il.Emit(OpCodes.Unbox_Any, method.ReturnType);
        il.Emit(OpCodes.Ret);
        type.DefineMethodOverride(body, method);
      }
      return type.CreateType();
    }
  }
}
