// Replacement for the Armature library's registration of a type: how it is made (an instance, a class to create,
// another registration to take, a function), the values of its parameters, and whether it is made once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Armature.Core
{
  internal sealed class Registration
  {
    private readonly object myLock = new object();
    private bool myHasValue;
    private object myValue;

    public Registration(Type type)
    {
      Type = type;
      Implementation = type;
    }

    public Type Type { get; }

    public Type Implementation { get; set; }

    /// <summary>Building goes on with the implementation's own registration, when it has one; else the implementation is
    /// created with this registration's parameter values.</summary>
    public bool Redirect { get; set; }

    /// <summary>Makes the value from what the function gets for a type: a value of the rules, else what the builder builds.</summary>
    public Func<Func<Type, object>, object> Factory { get; set; }

    public List<ParameterRule> Rules { get; } = new List<ParameterRule>();

    public bool IsSingleton { get; set; }

    public void SetInstance(object instance)
    {
      myValue = instance;
      myHasValue = true;
      IsSingleton = true;
    }

    public object Get(Builder builder, object[] arguments)
    {
      if (!IsSingleton)
        return Make(builder, arguments);
      lock (myLock)
      {
        if (!myHasValue)
        {
          myValue = Make(builder, arguments);
          myHasValue = true;
        }
        return myValue;
      }
    }

    private object Make(Builder builder, object[] arguments)
    {
      if (Factory != null)
        return Factory(type => Rules.FirstOrDefault(rule => rule.Matches(type)) is ParameterRule rule
          ? rule.HasToken ? builder.Build(type, rule.Token, new object[0]) : rule.Value
          : builder.Build(type, null, new object[0]));
      if (Redirect && Implementation != Type && builder.Find(Implementation, null) != null)
        return builder.Build(Implementation, null, arguments);
      return builder.Construct(Implementation, Rules, arguments);
    }
  }
}
