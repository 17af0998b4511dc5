// Stand-in for the platform's log of the symbols (PDB) subsystem: failures as warnings and information as information
// records of the symbols category.
using JetBrains.Util;

namespace JetBrains.Symbols
{
  public class DefaultPdbSpecificLogger : IPdbSpecificLogger
  {
    private static readonly ILogger ourLogger = JetBrains.Util.Logging.Logger.GetLogger(typeof(DefaultPdbSpecificLogger));

    public virtual void LogFailure(string format, params object[] args) => ourLogger.Log(LoggingLevel.WARN, string.Format(format, args));

    public virtual void LogInformation(string format, params object[] args) => ourLogger.Log(LoggingLevel.INFO, string.Format(format, args));
  }
}
