// Stand-in for the product's cache of the issues' information: one for each issue asked for, until the cache is reset
// (when the tree is made again).
using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  public class IssueInfoCache : IIssueInfoCache
  {
    private readonly Dictionary<IIssue, IIssueInfo> myInfos = new Dictionary<IIssue, IIssueInfo>();

    public IIssueInfo GetInfo(IIssueOccurrence occurrence)
    {
      lock (myInfos)
      {
        if (!myInfos.TryGetValue(occurrence.Issue, out var info))
          myInfos[occurrence.Issue] = info = new IssueInfo(occurrence.Issue);
        return info;
      }
    }

    public ICollection<IIssueInfo> GetAll()
    {
      lock (myInfos)
        return myInfos.Values.ToList();
    }

    /// <summary>Forgets the issues.</summary>
    public void Reset()
    {
      lock (myInfos)
        myInfos.Clear();
    }
  }
}
