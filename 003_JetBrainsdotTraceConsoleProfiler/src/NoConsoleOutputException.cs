/*
 * Exception thrown once a failure's details have already been logged.
 */
using System;

namespace JetBrains.dotTrace.ConsoleProfiler
{
  internal class NoConsoleOutputException : Exception
  {
    public NoConsoleOutputException()
    {
    }
  }
}
