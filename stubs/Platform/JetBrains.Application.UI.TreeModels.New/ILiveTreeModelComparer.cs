// Stand-in for the platform's order of a live tree model's nodes, and what it depends on.
using System.Collections.Generic;
using JetBrains.Application.UI.BindableLinq.Dependencies;

namespace JetBrains.Application.UI.TreeModels.New
{
  public interface ILiveTreeModelComparer : IComparer<ITreeModelNode>
  {
    IEnumerable<IDependencyDefinition> Dependencies { get; }
  }
}
