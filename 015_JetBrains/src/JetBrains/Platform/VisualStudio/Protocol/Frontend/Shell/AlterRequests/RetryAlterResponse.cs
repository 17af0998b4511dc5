/*
 * A response with no data, exposed through one shared Instance typed as IAlterResponse.
 */
using JetBrains.Application.Alter;
using JetBrains.Application.ComponentModel;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.AlterRequests
{
  [RdType]
  public class RetryAlterResponse : IAlterResponse
  {
    public static IAlterResponse Instance = new RetryAlterResponse();
  }
}
