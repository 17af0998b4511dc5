// Stand-in for the protocol framework's base of reflection-bound models: the members that the reflection activator
// made get their ids from the model's id and their names, and are bound below the model.
using System;
using System.Collections.Generic;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;
using JetBrains.Rd.Base;

namespace JetBrains.Rd.Reflection
{
  public abstract class RdReflectionBindableBase : RdBindableBase
  {
    /// <summary>Null until the reflection activator has made the members.</summary>
    internal List<KeyValuePair<string, IRdBindable>> BindableMembers { get; set; }

    private List<KeyValuePair<string, IRdBindable>> Members =>
      BindableMembers ?? throw new InvalidOperationException(GetType().FullName + " is bound before the reflection activator made its members");

    public override void Identify(IIdentities ids, RdId id)
    {
      base.Identify(ids, id);
      foreach (var member in Members)
        member.Value.Identify(ids, id.Mix(member.Key));
    }

    protected override void Init(Lifetime lifetime)
    {
      foreach (var member in Members)
        member.Value.Bind(lifetime, this, member.Key);
    }
  }
}
