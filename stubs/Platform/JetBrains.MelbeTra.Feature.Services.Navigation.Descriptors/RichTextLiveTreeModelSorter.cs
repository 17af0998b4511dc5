// Stand-in for the product's order of a rich text live tree's nodes: by their text, ignoring case; nodes of no text are
// equal.
using System;
using System.Collections.Generic;
using JetBrains.Application.UI.BindableLinq.Dependencies;
using JetBrains.Application.UI.TreeModels.New;
using JetBrains.MelbeTra.Feature.Services.Tree;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors
{
  public sealed class RichTextLiveTreeModelSorter : ILiveTreeModelComparer
  {
    /// <summary>The order by text, which depends on nothing that changes.</summary>
    public static readonly RichTextLiveTreeModelSorter DefaultNoDependency = new RichTextLiveTreeModelSorter();

    public int Compare(ITreeModelNode x, ITreeModelNode y) =>
      string.Compare(Text(x), Text(y), StringComparison.OrdinalIgnoreCase);

    private static string Text(ITreeModelNode node) => (node as RichTextLiveTreeNode)?.ViewModel.RichText.Value?.Text;

    public IEnumerable<IDependencyDefinition> Dependencies => new IDependencyDefinition[0];
  }
}
