// Stand-in for the product's cache of the information of the issues that a tree shows.
using System.Collections.Generic;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  public interface IIssueInfoCache
  {
    IIssueInfo GetInfo(IIssueOccurrence occurrence);

    /// <summary>The information of each issue in the cache.</summary>
    ICollection<IIssueInfo> GetAll();
  }
}
