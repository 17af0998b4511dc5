using System;

namespace JetBrains.dotCover.Interactive.Core
{
  /// <summary>
  /// The text that tells the user of a failure: the message of what failed first, through any aggregates.
  /// </summary>
  public static class ErrorsProcessingHelper
  {
    public static string GetErrorMessageByException(Exception exception)
    {
      return exception.GetBaseException().Message;
    }
  }
}
