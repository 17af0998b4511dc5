/*
 * Creates a bound proxy of type T through RdShell for the given lifetime and registers it in a
 * component container. Any exception is logged and not rethrown, so the caller receives no failure
 * signal.
 */
using System;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.OopCommon
{
  public class PublishComponent
  {
    private static readonly ILogger ourLog = Logger.GetLogger<PublishComponent>();

    public static void InjectProxyToContainer<T>(Lifetime lifetime,
      RdShell rd, IComponentContainer container) where T : class
    {
      try
      {
        // RdObjectRegistry will publish everything on bind.
        var value = rd.ActivateBindProxy<T>(lifetime);
        ((ComponentContainer)container).Register(value);

        ourLog.Trace("{0} publishing of {1} to {2}", "Successful", typeof(T).Name, container);
      }
      catch (Exception e)
      {
        ourLog.Verbose("{0} publishing of {1} to {2}", "Failed", typeof(T).Name, container);
        Logger.LogException(
          string.Format("Activation of component {0} failed. ",
            typeof(T).ToString(true, true)), e);
      }
    }
  }
}
