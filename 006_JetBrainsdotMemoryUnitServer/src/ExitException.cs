/*
 * Carries output text and a process exit code; the text is stored in Output and is not passed to
 * the base Exception message.
 */
using System;

namespace JetBrains.dotMemoryUnit.Server
{
  public class ExitException : Exception
  {
    public readonly string Output;
    public readonly int ExitCode;

    public ExitException(string output, int exitCode)
    {
      Output = output;
      ExitCode = exitCode;
    }
  }
}
