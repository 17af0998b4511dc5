// Stand-in for the platform's component that gives the settings engine its logger: by default the logger of the
// settings category; a replacement gives another one through GetLoggerCore.
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.Settings.Logging
{
  public class SettingsLogging : ISettingsLogger
  {
    public SettingsLogging(Lifetime lifetime, ILogger logger, IThreading threading, ProductConfigurations configurations)
    {
    }

    /// <summary>The logger that the settings engine reports to.</summary>
    public IExceptionThrowingLogger Logger => GetLoggerCore();

    protected virtual IExceptionThrowingLogger GetLoggerCore() =>
      new DelegatingExceptionThrowingLogger(JetBrains.Util.Logging.Logger.GetLogger(typeof(SettingsLogging)));
  }
}
