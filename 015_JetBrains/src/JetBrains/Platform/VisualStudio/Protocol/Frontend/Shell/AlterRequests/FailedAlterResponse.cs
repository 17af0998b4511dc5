/*
 * A response for a failed alter that carries an error message, stored unchecked.
 */
using JetBrains.Application.Alter;
using JetBrains.Application.ComponentModel;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.AlterRequests
{
  [RdType]
  public class FailedAlterResponse : IAlterResponse
  {
    public string ErrorMessage { get; }
    public FailedAlterResponse(string errorMessage)
    {
      ErrorMessage = errorMessage;
    }
  }
}
