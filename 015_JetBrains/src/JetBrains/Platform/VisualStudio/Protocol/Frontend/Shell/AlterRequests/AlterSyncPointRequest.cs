/*
 * A request with no data marking a sync point. One shared Instance is exposed, and it logs as
 * "SyncPoint".
 */
using JetBrains.Application.Alter;
using JetBrains.Application.ComponentModel;
using JetBrains.Core;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.AlterRequests
{
  [RdType]
  public class AlterSyncPointRequest : IAlterRequest
  {
    public static readonly AlterSyncPointRequest Instance = new AlterSyncPointRequest();

    public override string ToString() => "SyncPoint";
  }
}
