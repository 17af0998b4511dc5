/*
 * Exception type whose presence in a task's exception tree sets
 * TaskResult.HasRequireCaptureTracesExceptions.
 */
using System;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon
{
  public class RequireCaptureTracesException : Exception
  {
  }
}
