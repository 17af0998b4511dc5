/*
 * Code-behind for a tree grid of the problems in a pull-parameter session, with their calls and
 * fixes. The constructor takes each root problem node's presentation into Usages, loads the XAML,
 * then listens for items added to the AllItems grid's selection. A selected fix or problem node
 * moves the editor to its tree node under a read lock and collapses one element of the view. Space
 * toggles the check state of the focused call or signature-change fix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.MelbeTra.Feature.Services.Navigation.NavigationExtensions;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Refactorings.Common;
using JetBrains.MelbeTra.Refactorings.PushPullTool;
using JetBrains.MelbeTra.Refactorings.PushPullTool.Fixes;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Controls.TreeGrid;
using JetBrains.UI.Extensions;
namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
  public partial class PullParameterTreeGridView : UserControl
  {
    public PullParameterTreeGridView(PullParameterSession session)
    {
      // One presentation per root item, in the session's order.
      this.Usages = new List<ProblemNodePresentation>(session.RootItems.Select<ProblemNode, ProblemNodePresentation>(item => item.Presentation));
      // AllItems exists only after this, so the selection subscription must follow it.
      this.InitializeComponent();
      (this.FindName("AllItems") as TreeGridView).SelectedItems.Added += new Action<object>(this.OnSelectedItemAdded);
    }

    public List<ProblemNodePresentation> Usages
    {
      get;
      set;
    }

    private void OnFixSelected(object sender, RoutedEventArgs e)
    {
      TreeGridView treeGridView = this.FindName("AllItems") as TreeGridView;
    }

    private TreeViewItem FindNext(TreeViewItem selectedTreeViewItem)
    {
      TreeViewItem treeViewParent = WindowsPresentaionTreeHelper.FindVisualAncestor<TreeViewItem>((DependencyObject) selectedTreeViewItem);
      if (treeViewParent == null)
      {
        TreeView parentTreeView = WindowsPresentaionTreeHelper.FindVisualAncestor<TreeView>((DependencyObject) selectedTreeViewItem);
        return null;
      }
      return null;
    }

    private void OnSelectedItemAdded(object item)
    {
      switch (item)
      {
        case FixPresentation _:
          // A fix navigates to its call and hides the Expander button, stopping if none is found.
          this.Navigate((item as FixPresentation).CallPresentation);
          if (!(this.FindName("Expander") is Button expander))
            return;
          expander.Visibility = Visibility.Collapsed;
          break;
        case ProblemNodePresentation nodePresentation:
          // A problem node navigates to itself and hides ItemsPanelBorder instead.
          this.Navigate(nodePresentation);
          if (!(this.FindName("ItemsPanelBorder") is Border border))
            return;
          border.Visibility = Visibility.Collapsed;
          break;
      }
    }

    private void Navigate(ProblemNodePresentation callPresentation)
    {
      // A missing or invalidated tree node is skipped instead of navigated to.
      ReadLockCookie.GuardedExecute(() =>
      {
        ITreeNode treeNode = callPresentation.ProblemNode.TreeNode;
        if (treeNode == null || !treeNode.IsValid())
          return;
        treeNode.NavigateToTreeNode(false, (PopupWindowContextSource) null);
      });
    }

    private void OnSelected(object sender, RoutedEventArgs e)
    {
      // Stores the original source in the tree's Tag and expands and focuses it when it is a
      // TreeViewItem; nothing happens if AllItems is not a TreeView.
      if (!(this.FindName("AllItems") is TreeView name))
        return;
      name.Tag = e.OriginalSource;
      if (e.OriginalSource is TreeViewItem originalSource)
      {
        originalSource.IsExpanded = true;
        originalSource.Focus();
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    public void OnPropertyChanged(string propertyName)
    {
      // Read into a local so a handler removed after the null check cannot make the call fail.
      PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
      if (propertyChanged == null)
        return;
      propertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    private void OnTreeGridPreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key != Key.Space)
        return;
      object focusedItem = ((TreeGridView) sender).FocusedItem;
      switch (focusedItem)
      {
        case CallPresentation _:
          ((CallPresentation) focusedItem).IsChecked = !((CallPresentation) focusedItem).IsChecked;
          break;
        case ChangeSignatureFixPresentation _:
          ((FixPresentation) focusedItem).IsChecked = !((FixPresentation) focusedItem).IsChecked;
          break;
      }
      // Set even when nothing was toggled, so later handlers that skip handled events ignore
      // Space.
      e.Handled = true;
    }
  }
}
