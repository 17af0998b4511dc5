// Stand-in for the protocol framework's reflection activator: makes a model's members (properties, signals, sets,
// lists, maps) where its fields or auto-properties hold none, gives them readers and writers of their values, and
// lists them by name for binding. A class that implements an interface marked [RdRpc] gets a call for each method of
// it: a proxy (made by the proxy generator) starts the calls, the class itself answers them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Rd.Base;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Tasks;

namespace JetBrains.Rd.Reflection
{
  public class ReflectionRdActivator
  {
    private static readonly Dictionary<Type, MethodInfo[]> ourRpcMethods = new Dictionary<Type, MethodInfo[]>();
    private readonly ProxyGenerator myProxyGenerator;

    public ReflectionRdActivator(ReflectionSerializers serializers, ProxyGenerator proxyGenerator)
    {
      Serializers = serializers;
      myProxyGenerator = proxyGenerator;
      serializers.Activator = this;
    }

    public ReflectionSerializers Serializers { get; }

    /// <summary>The name both sides bind a top-level entity under: its [RdRpc] interface's, else its class's.</summary>
    public static string GetTypeName(Type type) => (type.GetTypeInfo().GetRpcInterface() ?? type).FullName;

    public T Activate<T>() => (T) Activate(typeof(T));

    /// <summary>A new model of the class, or a proxy of the [RdRpc] interface, with its members made.</summary>
    public object Activate(Type type)
    {
      var instance = type.IsInterface ? System.Activator.CreateInstance(myProxyGenerator.CreateType(type)) : System.Activator.CreateInstance(type, true);
      return ReflectionInit(instance);
    }

    /// <summary>Makes the members of the model once; returns it.</summary>
    public object ReflectionInit(object instance)
    {
      var model = instance as RdReflectionBindableBase ?? throw new ArgumentException(instance.GetType().FullName + " is no reflection-bound model", nameof(instance));
      if (model.BindableMembers != null)
        return instance;
      var members = new List<KeyValuePair<string, IRdBindable>>();
      foreach (var field in FieldsOf(instance.GetType()))
      {
        var value = field.GetValue(instance);
        if (value == null && IsReactive(field.FieldType))
        {
          value = CreateMember(field.FieldType);
          field.SetValue(instance, value);
        }
        if (value is RdReactiveBase reactive)
          reactive.UseSerializers(Serializers);
        if (value is RdReflectionBindableBase nested)
          ReflectionInit(nested);
        if (value is IRdBindable member)
          members.Add(new KeyValuePair<string, IRdBindable>(MemberName(field), member));
      }
      var rpc = instance.GetType().GetTypeInfo().GetRpcInterface();
      if (rpc != null && model is RdExtReflectionBindableBase ext)
      {
        var methods = RpcMethods(rpc);
        var calls = new RdCall<object[], object>[methods.Length];
        for (var i = 0; i < methods.Length; i++)
        {
          calls[i] = CreateCall(methods[i]);
          if (!(instance is IProxyTypeMarker))
            calls[i].SetHandler(Answer(instance, methods[i]));
          members.Add(new KeyValuePair<string, IRdBindable>(RpcName(methods, i), calls[i]));
        }
        ext.RpcCalls = calls;
        ext.RpcMethods = methods;
      }
      model.BindableMembers = members;
      return instance;
    }

    /// <summary>Interfaces of the protocol's members, and the classes of its reactive entities.</summary>
    internal static bool IsReactive(Type type)
    {
      if (typeof(RdReactiveBase).IsAssignableFrom(type))
        return true;
      if (!type.IsInterface || !type.IsGenericType)
        return false;
      var definition = type.GetGenericTypeDefinition();
      return definition == typeof(IViewableProperty<>) || definition == typeof(ISignal<>) || definition == typeof(IViewableSet<>) ||
             definition == typeof(IViewableList<>) || definition == typeof(IViewableMap<,>);
    }

    /// <summary>A member of the type (its implementation for an interface), with the readers and writers of its values.</summary>
    internal object CreateMember(Type type)
    {
      if (type.IsInterface)
      {
        var definition = type.GetGenericTypeDefinition();
        var implementation = definition == typeof(IViewableProperty<>) ? typeof(RdProperty<>)
          : definition == typeof(ISignal<>) ? typeof(RdSignal<>)
          : definition == typeof(IViewableSet<>) ? typeof(RdSet<>)
          : definition == typeof(IViewableList<>) ? typeof(RdList<>)
          : typeof(RdMap<,>);
        type = implementation.MakeGenericType(type.GetGenericArguments());
      }
      var member = (RdReactiveBase) System.Activator.CreateInstance(type, true);
      member.UseSerializers(Serializers);
      return member;
    }

    /// <summary>The methods of the [RdRpc] interface and of those it extends, in a fixed order.</summary>
    internal static MethodInfo[] RpcMethods(Type rpc)
    {
      lock (ourRpcMethods)
      {
        if (!ourRpcMethods.TryGetValue(rpc, out var methods))
          ourRpcMethods[rpc] = methods = new[] {rpc}.Concat(rpc.GetInterfaces()).SelectMany(i => i.GetMethods()).Where(method => !method.IsSpecialName).ToArray();
        return methods;
      }
    }

    /// <summary>The method's name; overloads add their index.</summary>
    private static string RpcName(MethodInfo[] methods, int index)
    {
      var name = methods[index].Name;
      return methods.Count(method => method.Name == name) > 1 ? name + "_" + index : name;
    }

    /// <summary>The type of what the call answers with; null for a method that returns nothing (or a plain Task).</summary>
    internal static Type ResultType(Type returnType)
    {
      if (returnType == typeof(void) || returnType == typeof(Task))
        return null;
      return returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(Task<>) ? returnType.GetGenericArguments()[0] : returnType;
    }

    /// <summary>A call whose request is the method's arguments, lifetimes left out.</summary>
    private RdCall<object[], object> CreateCall(MethodInfo method)
    {
      var parameters = method.GetParameters().Select(parameter => parameter.ParameterType).ToArray();
      var resultType = ResultType(method.ReturnType);
      return new RdCall<object[], object>(
        (ctx, reader) =>
        {
          var arguments = new object[parameters.Length];
          for (var i = 0; i < parameters.Length; i++)
            if (parameters[i] != typeof(Lifetime))
              arguments[i] = Serializers.GetOrRegisterSerializerPair(parameters[i]).ReadObject(ctx, reader);
          return arguments;
        },
        (ctx, writer, arguments) =>
        {
          for (var i = 0; i < parameters.Length; i++)
            if (parameters[i] != typeof(Lifetime))
              Serializers.GetOrRegisterSerializerPair(parameters[i]).WriteObject(ctx, writer, arguments[i]);
        },
        (ctx, reader) => resultType == null ? null : Serializers.GetOrRegisterSerializerPair(resultType).ReadObject(ctx, reader),
        (ctx, writer, result) =>
        {
          if (resultType != null)
            Serializers.GetOrRegisterSerializerPair(resultType).WriteObject(ctx, writer, result);
        });
    }

    /// <summary>Runs the method on the instance, with the binding's lifetime for its lifetime parameters; a task it
    /// returns is waited for.</summary>
    private static Func<Lifetime, object[], Task<object>> Answer(object instance, MethodInfo method) => (lifetime, arguments) =>
    {
      var parameters = method.GetParameters();
      for (var i = 0; i < parameters.Length; i++)
        if (parameters[i].ParameterType == typeof(Lifetime))
          arguments[i] = lifetime;
      object result;
      try
      {
        result = method.Invoke(instance, arguments);
      }
      catch (TargetInvocationException exception)
      {
        return Task.FromException<object>(exception.InnerException);
      }
      if (!(result is Task task))
        return Task.FromResult(result);
      var resultType = ResultType(method.ReturnType);
      return task.ContinueWith(done =>
      {
        done.GetAwaiter().GetResult();
        return resultType == null ? null : typeof(Task<>).MakeGenericType(resultType).GetProperty("Result").GetValue(done);
      }, TaskContinuationOptions.ExecuteSynchronously);
    };

    /// <summary>The name of the member that a field holds: an auto-property's name for its backing field.</summary>
    private static string MemberName(FieldInfo field)
    {
      var name = field.Name;
      if (name.StartsWith("<"))
        name = name.Substring(1, name.IndexOf('>') - 1);
      return name.Substring(name.LastIndexOf('.') + 1);
    }

    /// <summary>The instance fields of the model's own classes, from the topmost down.</summary>
    private static IEnumerable<FieldInfo> FieldsOf(Type type)
    {
      var chain = new List<Type>();
      for (var current = type; current != null && current.Assembly != typeof(ReflectionRdActivator).Assembly; current = current.BaseType)
        chain.Insert(0, current);
      return chain.SelectMany(current => current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
    }
  }
}
