/*
 * Shell-level Rd extension whose Storage dictionary is kept in step with a second dictionary given
 * to Bind. Each add or remove on one side is replayed on the other for as long as the lifetime
 * passed to Bind lasts.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Reflection;
using JetBrains.Rd;
using JetBrains.Rd.Base;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Common
{
  [RdExt, ShellComponent(Instantiation.DemandAnyThreadSupportDispatcher)]
  public class LocalProtocolEmulationInRealOutOfProcessModel : RdShellExtReflectionBindable
  {
    public readonly RdReflectDictionaryEvents<string, IRdBindable> Storage;

    public LocalProtocolEmulationInRealOutOfProcessModel(Lifetime lifetime, IRdShell rd) : base(lifetime, rd)
    {
    }

    public void Bind(Lifetime lifetime, RdReflectDictionaryEvents<string, IRdBindable> storage)
    {
      // One token tags every replayed change. Each handler skips changes that carry it, so a
      // mirrored change is not sent back to the side it came from.
      var token = new StandardPreconditions.ReadonlyToken("OwnChange");

      storage.AddRemove.Advise(lifetime, args =>
      {
        if (args.Cookie != token) Storage.Modify(args.Action, args.Value, token);
      });

      Storage.AddRemove.Advise(lifetime, args =>
      {
        if (args.Cookie != token) storage.Modify(args.Action, args.Value, token);
      });
    }
  }
}
