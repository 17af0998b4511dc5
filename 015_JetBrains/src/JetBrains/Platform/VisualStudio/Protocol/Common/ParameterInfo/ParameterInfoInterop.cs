/*
 * Shell Rd extension with one boolean IsActive property. The constructor binds the extension to
 * the protocol through rd.InitBind for the given lifetime.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Rd.Impl;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.ParameterInfo
{
  [ShellComponent(Instantiation.DemandAnyThreadSupportDispatcher), RdExt]
  public class ParameterInfoInterop : RdExtReflectionBindableBase
  {
    public RdProperty<bool> IsActive { get; }

    public ParameterInfoInterop(Lifetime lifetime, RdShell rd)
    {
      rd.InitBind(this, lifetime);
    }
  }
}
