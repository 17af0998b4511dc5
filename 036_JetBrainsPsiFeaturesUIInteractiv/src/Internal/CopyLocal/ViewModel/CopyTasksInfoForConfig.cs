/*
 * Pairs one cache entry's CopyTasksInfo, which may be null, with the platform and configuration
 * parsed from its key; it serves as the configuration node, parent of that entry's file nodes.
 */
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel
{
  internal class CopyTasksInfoForConfig
  {
    public CopyTasksInfoForConfig(string platform, string configuration, CopyTasksInfo copyTasksInfo)
    {
      this.Platform = platform;
      this.Configuration = configuration;
      this.CopyTasksInfo = copyTasksInfo;
    }

    public string Platform { get; }

    public string Configuration { get; }

    public CopyTasksInfo CopyTasksInfo { get; }
  }
}
