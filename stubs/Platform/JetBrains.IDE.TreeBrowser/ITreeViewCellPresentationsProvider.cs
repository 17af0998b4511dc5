// Stand-in for the platform's provider of how a tree view presents a model node's cells.
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.TreeModels;

namespace JetBrains.IDE.TreeBrowser
{
  public interface ITreeViewCellPresentationsProvider
  {
    IPresentableItem[] GetCellPresentations(TreeModelNode treeModelNode);
  }
}
