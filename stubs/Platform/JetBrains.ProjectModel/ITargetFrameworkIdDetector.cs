// Stand-in for the platform's detector of target frameworks: it tells the path whose target frameworks changed.
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public interface ITargetFrameworkIdDetector
  {
    ISignal<VirtualFileSystemPath> TargetFrameworkIdsChanged { get; }
  }
}
