// Stand-in for the IDE's manager of the lists of results (a host, not rebuilt).
using JetBrains.Application;

namespace JetBrains.IDE.ResultList
{
  [ShellComponent]
  public class ResultListManager
  {
    /// <summary>The list of results that navigation goes through now; null when none is.</summary>
    public JetBrains.Application.ResultList.IResultListHandler CurrentResultList { get; private set; }

    /// <summary>The list becomes the current one while the lifetime lasts.</summary>
    public void PublishResultList(JetBrains.Lifetimes.LifetimeDefinition lifetime, JetBrains.Application.ResultList.IResultListHandler resultList)
    {
      CurrentResultList = resultList;
      lifetime.Lifetime.OnTermination(() =>
      {
        if (CurrentResultList == resultList)
          CurrentResultList = null;
      });
    }
  }
}
