/*
 * Builds a tree grid panel for the rename items held by a `BulkRenameChangeDescriptor`. Each row
 * gets a checkbox and a second "New Name" column. The row presenter is created from the
 * descriptor's `FileInfos`, so the panel only works with that descriptor type. Shell services
 * (action bar, change manager, result lists, window hooks, threading) are resolved from
 * `Shell.Instance` rather than passed in. Node navigation is switched off. Both the panel's
 * lifetime and the lifetime given to the descriptor can end the descriptor's lifetime.
 */
using JetBrains.Application.UI.Controls.BulbMenu.Anchors;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.DataFlow;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.PsiFeatures.UIInteractive.Core.Tree.TreePsiBrowser;
using JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.CommonControls;
using JetBrains.MelbeTra.Refactorings.Rename.Fixes;
using JetBrains.UI.Controls.TreeGrid;
using JetBrains.UI.Extensions;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.ActionsRevised;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.IDE;
using JetBrains.IDE.TreeBrowser;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.UI.Icons;
using JetBrains.Util;
using JetBrains.Application.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    internal class BulkRenameElementsPanel : TreeGridBrowserPanelPsi
    {
        public BulkRenameElementsPanel(Lifetime lifetime, TreeModelBrowserDescriptor descriptor, IUIApplication environment) 
            : base(lifetime, descriptor, environment, JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<IActionBarManager>(), JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<JetBrains.Application.changes.ChangeManager>(), JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<JetBrains.IDE.ResultList.ResultListManager>(), JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<JetBrains.Application.Interop.NativeHook.IWindowsHookManager>())
        {
            // Ending the panel's lifetime also terminates the descriptor's lifetime, so the
            // descriptor does not outlive its view.
            lifetime.AddAction(() => descriptor.LifetimeDefinition.Terminate());
            
            var renamedColumn = new TreeGridColumnDefinition() { Header = "New Name" };
            myTreeGridPresentableView.ColumnsDefinitions.Add(renamedColumn);
            // A star width of 100 makes this column share the remaining space in proportion with
            // any other star-sized columns.
            renamedColumn.Width = new System.Windows.GridLength(100, System.Windows.GridUnitType.Star);
            // Each cell is created on demand by the delegate as a new `SecondColumnTextBlock`,
            // which is given the view's action invocator.
            renamedColumn.CellTemplate = new DataTemplateDelegate(() => new SecondColumnTextBlock(myTreeGridPresentableView.ActionInvocator));

            // Turning on checkboxes is what raises the checked-state events that the hosting
            // window listens to.
            myTreeGridPresentableView.IsCheckable = true;
            myTreeGridPresentableView.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

            this.MinHeight = 300;
            this.MinWidth = 300;
            
            ForceSystemThemeHack.Apply(lifetime, JetBrains.MelbeTra.Resources.Shell.Shell.Instance.GetComponent<JetBrains.Application.Threading.IThreading>(), this);
        }

        protected override StructuredPresenter<TreeModelNode, IPresentableItem> GetStructuredPresenter()
        {
            // `Controller` is cast directly, so the panel must be built with a
            // `BulkRenameChangeDescriptor`; any other descriptor throws `InvalidCastException`
            // here.
            return new BulkRenamePresenter(((BulkRenameChangeDescriptor)Controller).FileInfos);
        }
        /// <summary>
        /// Returns false for every node, so activating a row performs no navigation.
        /// </summary>
        protected override bool Navigate(TreeModelNode node, bool transferFocus, TabOptions options = TabOptions.Default)
        {
            return false;
        }
    }
}
