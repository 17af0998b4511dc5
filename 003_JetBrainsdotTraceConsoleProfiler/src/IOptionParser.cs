/*
 * Contract for a parse result: the console arguments, a help-and-exit flag and error text.
 */
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;

namespace JetBrains.dotTrace.ConsoleProfiler;

public interface IOptionParser
{
  IConsoleApplicationArgs ConsoleArgs { get; }
  
  bool DisplayHelpAndExit { get; }
  
  string ErrorText { get; }
}
