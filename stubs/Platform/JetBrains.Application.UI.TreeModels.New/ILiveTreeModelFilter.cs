// Stand-in for the platform's filter of a live tree model: what it depends on, and its verdict on each node.
using System.Collections.Generic;
using JetBrains.Application.UI.BindableLinq.Dependencies;

namespace JetBrains.Application.UI.TreeModels.New
{
  public interface ILiveTreeModelFilter
  {
    IEnumerable<IDependencyDefinition> Dependencies { get; }

    LiveTreeModelFilterMatchResult Matches(ITreeModelNode node);
  }
}
