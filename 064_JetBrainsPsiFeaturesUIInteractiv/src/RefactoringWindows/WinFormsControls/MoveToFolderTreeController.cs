/*
 * Sets up the move-to-folder tree so every node starts expanded and quick search matches nothing,
 * and jumps to the declaration behind an activated node. Navigate passes its work to the shell's
 * reentrancy guard, which may run it now or later; that work takes a read lock, asserts documents
 * are committed, then resolves the node's declaration pointer.
 */
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.Windows;
using TreeModelViewNavigateEventArgs = JetBrains.UI.TreeView.TreeModelView.TreeModelViewNavigateEventArgs;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.NavigationExtensions;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Refactorings.Move.MoveToFolder;
using JetBrains.MelbeTra.Refactorings.Move.MoveToFolder.Impl;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  public class MoveToFolderTreeController : TreeViewController
  {
    private readonly MoveToFolderWorkflow myWorkflow;

    public MoveToFolderTreeController(MoveToFolderWorkflow workflow)
    {
      myWorkflow = workflow;
    }

    /// <summary>
    /// Returning true expands every node when the tree is first built.
    /// </summary>
    public override bool ExpandNodeInitially(TreeModelNode modelNode)
    {
      return true;
    }

    /// <summary>
    /// Always false, so typed text never selects nodes.
    /// </summary>
    public override bool QuickSearchMatches(TreeModelNode modelNode, string quickSearchText)
    {
      return false;
    }

    public void Navigate(object sender, TreeModelViewNavigateEventArgs e)
    {
      Shell.Instance.Invocator.ReentrancyGuard.ExecuteOrQueue(
        "MemberListTreeControl.DoubleClick", () =>
          {
            using (ReadLockCookie.Create())
            {
              myWorkflow.Solution.GetPsiServices().Files.AssertAllDocumentAreCommitted();
              // Nodes whose data is not a declaration item are ignored.
              var dataValue = e.ViewNode.ToModel().DataValue as MoveToFolderHierarchyDeclarationItem;
              if (dataValue != null)
              {
                // The pointer may resolve to null, in which case nothing is navigated.
                IDeclaration oldDeclaration = dataValue.Pointer.GetTreeNode();
                if (oldDeclaration != null)
                  ((ITreeNode) oldDeclaration).NavigateToTreeNode(true);
              }
            }
          });
      // Set outside the action, so the event counts as handled even when the action is deferred or
      // finds nothing.
      e.Handled = true;
    }
  }
}
