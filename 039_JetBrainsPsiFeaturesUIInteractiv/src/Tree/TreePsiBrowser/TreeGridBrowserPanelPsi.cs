using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.changes;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.UI.Extensions;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tree.TreePsiBrowser
{
  /// <summary>
  /// The panel of a tree browser of the solution's code: a row for the browser's bars over the tree grid of its
  /// descriptor; the tree is shown again with each change of the solution.
  /// </summary>
  public class TreeGridBrowserPanelPsi : Grid
  {
    public TreeGridBrowserPanelPsi(Lifetime lifetime, TreeModelBrowserDescriptorBase descriptor, IUIApplication environment,
      IActionBarManager actionBarManager, ChangeManager changeManager, ResultListManager resultListManager,
      IWindowsHookManager windowsHookManager)
    {
      RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
      RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Star)});
      for (var column = 0; column < 4; column++)
        ColumnDefinitions.Add(new ColumnDefinition {Width = column == 0 ? GridLength.Auto : new GridLength(1, GridUnitType.Star)});
      myDescriptor = descriptor;
      var panel = new TreeGridBrowserPanel(lifetime, descriptor, environment, actionBarManager, resultListManager,
        windowsHookManager, null);
      myTreeGridPresentableView = panel.PresentableView;
      myTreeGridPresentableView.Presenter = GetStructuredPresenter();
      myTreeGridPresentableView.NodeCheckedStateChanged += (sender, args) => CheckedStateChanged?.Invoke(this, args);
      Children.Add(panel.InGrid(1, 0, columnSpan: 4));
      changeManager.Changed2.Advise(lifetime, args => descriptor.RequestUpdate(UpdateKind.Structure, false));
    }

    private readonly TreeModelBrowserDescriptorBase myDescriptor;

    /// <summary>The tree grid of the descriptor's model.</summary>
    protected readonly JetBrains.Application.UI.Controls.TreeGrid.TreeGridPresentableView myTreeGridPresentableView;

    /// <summary>The descriptor of what the panel shows.</summary>
    public TreeModelBrowserDescriptorBase Controller => myDescriptor;

    /// <summary>The presenter of the tree grid's nodes: the descriptor's.</summary>
    protected virtual JetBrains.Application.UI.Controls.Utils.StructuredPresenter<JetBrains.Application.UI.TreeModels.TreeModelNode, JetBrains.Application.UI.Controls.Utils.IPresentableItem> GetStructuredPresenter() =>
      myDescriptor.Presenter;

    /// <summary>Goes to the node's element, as the descriptor does; false when it does not.</summary>
    protected virtual bool Navigate(JetBrains.Application.UI.TreeModels.TreeModelNode node, bool transferFocus,
      JetBrains.IDE.TabOptions options = JetBrains.IDE.TabOptions.Default) =>
      myDescriptor.Navigate(node, null, transferFocus, options);

    /// <summary>The descriptor's model that the tree grid shows.</summary>
    public JetBrains.Application.UI.TreeModels.TreeModel Model => myTreeGridPresentableView.Model ?? myDescriptor.Model;

    /// <summary>Whether the tree grid's nodes have check boxes.</summary>
    public bool IsCheckable
    {
      get => myTreeGridPresentableView.IsCheckable;
      set => myTreeGridPresentableView.IsCheckable = value;
    }

    /// <summary>Fires with the node whose checked state changed.</summary>
    public event NodeCheckedStateChangedEventHandler CheckedStateChanged;

    public void SetCheckedState(JetBrains.Application.UI.TreeModels.TreeModelNode node, bool? state) =>
      myTreeGridPresentableView.SetCheckedState(node, state);
  }
}
