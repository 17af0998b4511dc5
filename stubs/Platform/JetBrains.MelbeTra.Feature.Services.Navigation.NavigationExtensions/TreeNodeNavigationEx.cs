// Stand-in for the product's navigation to a node of a code tree: its range in its document.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.NavigationExtensions
{
  public static class TreeNodeNavigationEx
  {
    /// <summary>False where the node is in no document of a project file.</summary>
    public static bool NavigateToNode(this ITreeNode node, bool activate)
    {
      var sourceFile = node.GetSourceFile();
      return sourceFile != null && sourceFile.Navigate(node.GetDocumentRange().TextRange, activate, JetBrains.IDE.TabOptions.Default, null);
    }

    /// <summary>As NavigateToNode.</summary>
    public static bool NavigateToTreeNode(this ITreeNode node, bool activate) => node.NavigateToNode(activate);

    /// <summary>As NavigateToNode, from the window of the context.</summary>
    public static bool NavigateToTreeNode(this ITreeNode node, bool activate, JetBrains.Application.UI.PopupLayout.PopupWindowContextSource windowContext)
    {
      var sourceFile = node.GetSourceFile();
      return sourceFile != null && sourceFile.Navigate(node.GetDocumentRange().TextRange, activate, JetBrains.IDE.TabOptions.Default, windowContext);
    }
  }
}
