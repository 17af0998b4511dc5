// Replacement for the Armature library's builder: the registrations of a scope, by type and token, falling back to
// those of its parent. Building a type takes its registration (or the type itself, for a class that has none),
// creates it through its constructor with the most parameters that can all be given, and keeps a singleton once made.
// Each parameter gets, in this order: a building argument of its type, a value the registration names for it, a
// registration of its type (in this builder or a parent).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Armature.Core;

namespace Armature
{
  public class Builder
  {
    private readonly Builder myParent;
    private readonly Dictionary<(Type, object), Registration> myRegistrations = new Dictionary<(Type, object), Registration>();

    public Builder(Builder parent = null)
    {
      myParent = parent;
    }

    public TreatingTuner<T> Treat<T>(object token = null)
    {
      var registration = new Registration(typeof(T));
      lock (myRegistrations)
        myRegistrations[(typeof(T), token)] = registration;
      return new TreatingTuner<T>(registration);
    }

    public T Build<T>(params object[] arguments) => (T) Build(typeof(T), null, arguments ?? new object[] {null});

    internal object Build(Type type, object token, object[] arguments)
    {
      var registration = Find(type, token);
      if (registration == null)
      {
        if (token != null || type.IsAbstract || type.IsInterface || type.IsPrimitive || type == typeof(string))
          throw new ArmatureException($"Nothing is registered to build {type}{(token == null ? "" : " (" + token + ")")}");
        return Construct(type, null, arguments);
      }
      return registration.Get(this, arguments);
    }

    internal bool CanBuild(Type type, object token)
    {
      if (Find(type, token) != null)
        return true;
      return token == null && type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type);
    }

    internal Registration Find(Type type, object token)
    {
      for (var builder = this; builder != null; builder = builder.myParent)
        lock (builder.myRegistrations)
          if (builder.myRegistrations.TryGetValue((type, token), out var registration))
            return registration;
      return null;
    }

    internal object Construct(Type type, IList<ParameterRule> rules, object[] arguments)
    {
      var errors = new List<string>();
      foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
      {
        var parameters = constructor.GetParameters();
        var values = new object[parameters.Length];
        var usedArguments = new bool[arguments.Length];
        var missing = parameters.FirstOrDefault(parameter => !TryGetValue(parameter, rules, arguments, usedArguments, out values[parameter.Position]));
        if (missing == null)
          return constructor.Invoke(values);
        errors.Add($"{missing.ParameterType.Name} {missing.Name}");
      }
      throw new ArmatureException($"Cannot build {type}: no value for {string.Join(", ", errors)}");
    }

    private bool TryGetValue(ParameterInfo parameter, IList<ParameterRule> rules, object[] arguments, bool[] usedArguments, out object value)
    {
      for (var i = 0; i < arguments.Length; i++)
      {
        if (!usedArguments[i] && arguments[i] != null && parameter.ParameterType.IsInstanceOfType(arguments[i]))
        {
          usedArguments[i] = true;
          value = arguments[i];
          return true;
        }
      }
      var rule = rules?.FirstOrDefault(r => r.Matches(parameter));
      if (rule != null)
      {
        value = rule.HasToken ? Build(parameter.ParameterType, rule.Token, new object[0]) : rule.Value;
        return true;
      }
      if (CanBuild(parameter.ParameterType, null))
      {
        value = Build(parameter.ParameterType, null, new object[0]);
        return true;
      }
      value = null;
      return false;
    }
  }
}
