// Stand-in for the platform's log of the diagnostics library: messages at a level, formatted when they are given.
namespace JetBrains.Diagnostics
{
  public interface ILog
  {
    void Verbose(string format, params object[] args);
    void Info(string format, params object[] args);
    void Warn(string format, params object[] args);
    void Error(string format, params object[] args);
    void Trace(string format, params object[] args);
  }
}
