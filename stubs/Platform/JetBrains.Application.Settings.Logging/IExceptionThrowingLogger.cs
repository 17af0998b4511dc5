// Stand-in for the platform's logger of the settings engine, to which the engine reports what goes wrong in settings.
using JetBrains.Util;

namespace JetBrains.Application.Settings.Logging
{
  public interface IExceptionThrowingLogger : ILogger
  {
  }
}
