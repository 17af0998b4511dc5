// Stand-in for the platform's log of the symbols (PDB) subsystem: its failures and its information.
namespace JetBrains.Symbols
{
  public interface IPdbSpecificLogger
  {
    void LogFailure(string format, params object[] args);

    void LogInformation(string format, params object[] args);
  }
}
