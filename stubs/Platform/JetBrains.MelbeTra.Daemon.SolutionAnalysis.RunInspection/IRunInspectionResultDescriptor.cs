// Stand-in for the product's descriptor of the results of an inspection run: the browser's descriptor, and the issues
// whose ranges follow the edits of their files.
using JetBrains.IDE.TreeBrowser;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection
{
  public interface IRunInspectionResultDescriptor
  {
    TreeModelBrowserDescriptorBase Descriptor { get; }

    OneToListMap<SourceFilePtr, IssuePointer> IssuesToUpdate { get; }
  }
}
