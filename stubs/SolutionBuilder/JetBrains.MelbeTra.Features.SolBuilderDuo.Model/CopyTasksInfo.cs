// Stand-in for the incremental builder's record of a project's copy tasks in one configuration: the copy task's
// properties and what each copy did.
using System.Collections.Generic;
using JetBrains.Platform.MsBuildHost.Models;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Model
{
  public class CopyTasksInfo
  {
    public CopyTasksInfo(RdCopyTaskGlobalProperties copyTaskGlobalProperties, IList<RdCopyTaskResult> copyTaskResults)
    {
      CopyTaskGlobalProperties = copyTaskGlobalProperties;
      CopyTaskResults = copyTaskResults;
    }

    public RdCopyTaskGlobalProperties CopyTaskGlobalProperties { get; }

    public IList<RdCopyTaskResult> CopyTaskResults { get; }
  }
}
