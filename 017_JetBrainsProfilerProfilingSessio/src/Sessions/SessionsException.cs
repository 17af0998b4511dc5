/*
 * Exceptions for failures when starting a session; both concrete types derive from one abstract
 * base, so a single catch of the base handles either.
 */
using System;

#nullable enable

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  public abstract class SessionStartProfilingException : Exception
  {
    protected SessionStartProfilingException()
    {
    }
  }

  public class SessionNoWritePermissionsException : SessionStartProfilingException
  {
  }

  public class SessionDirectoryDoesNotExistException : SessionStartProfilingException
  {
  }
}
