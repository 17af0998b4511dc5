// Stand-in for the command-line mapper's error: the command line does not fit the options.
using System;

namespace JetBrains.Util.CommandLineMapper
{
  public class CommandLineException : Exception
  {
    public CommandLineException(string message) : base(message)
    {
    }

    /// <summary>How much of the command line the options fitted before the error: of two errors, the one that fitted more is shown.</summary>
    internal int Score { get; set; }
  }
}
