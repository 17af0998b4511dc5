/*
 * Code-behind for a WPF tree of refactoring problem nodes and their fixes, plus two presentation
 * classes for type-reference problems. When the selection changes, the editor goes to the selected
 * node's source under a read lock, the new item is highlighted and the highlight on the previous
 * item is cleared. OnSelected stores the selected item's container in the tree's Tag, and
 * OnFixSelected later reads it to move the selection to the next top-level item. Space toggles the
 * check state of the selected node or fix. A focus handler and a scroll handler together restore
 * the horizontal scroll offset after focus moves the tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.NavigationExtensions;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Refactorings.Common;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.Util;
using Key = System.Windows.Input.Key;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows
{
    public partial class PullToolView : UserControl
    {
        /// <summary>
        /// Registered with type IEnumerable and a null default. The Usages wrapper casts the stored
        /// value to IEnumerable&lt;ProblemNodePresentation&gt;, so anything bound here must be such
        /// a sequence or null.
        /// </summary>
        public static readonly DependencyProperty UsagesProperty =
            DependencyProperty.Register("Usages", typeof(IEnumerable), typeof(PullToolView), new FrameworkPropertyMetadata(null));

        [Bindable(true)]
        public IEnumerable<ProblemNodePresentation> Usages
        {
            get { return (IEnumerable<ProblemNodePresentation>)GetValue(UsagesProperty); }
            set { SetValue(UsagesProperty, value); }
        }

        public PullToolView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the selection to the top-level item after the one whose container OnSelected
        /// stored in Tag, found by the container's DataContext. For example, stored index 2 of 5
        /// selects index 3. The last item selects nothing. An item not among the top-level Items
        /// gives IndexOf -1, so index 0, the first item, is selected.
        /// </summary>
        private void OnFixSelected(object sender, RoutedEventArgs e)
        {
            var treeview = FindName("AllItems") as TreeView;
            if (treeview == null)
                return;

            var tvItem = treeview.Tag as TreeViewItem;
            if (tvItem == null)
                return;

            if (treeview != null)
            {
                var index = treeview.Items.IndexOf(tvItem.DataContext);
                index++;
                if (index < treeview.Items.Count && index >= 0)
                {
                    var presentation = treeview.Items.GetItemAt(index) as ProblemNodePresentation;
                    if (presentation != null)
                        presentation.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Selecting a problem node goes to its source, highlights it and collapses
        /// ItemsPanelBorder if it exists. Selecting a fix highlights its owning call and collapses
        /// the Expander button. The old selection's highlight is cleared last, after the new one
        /// has been set.
        /// </summary>
        private void SelectedChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var treeView = sender as TreeView;
            if (treeView == null)
                return;
            var selectedItem = treeView.SelectedItem;
            var fix = selectedItem as FixPresentation;
            if (fix == null)
            {
                var node = treeView.SelectedItem as ProblemNodePresentation;
                var item = treeView.ItemContainerGenerator.ContainerFromItem(node); // Hack to enable activation of ItemPanelTemplate

                if (node != null)
                {
                    Navigate(node);
                    node.IsHiglighted = true;
                }
                
                if(FindName("ItemsPanelBorder") is Border borderItemsPanel)
                    borderItemsPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Skips navigation when the owning call is already highlighted, for example when
                // moving from the call node down to one of its fixes.
                if (!fix.CallPresentation.IsHiglighted)
                {
                    Navigate(fix.CallPresentation);
                    fix.CallPresentation.IsHiglighted = true;
                }
                if (FindName("Expander") is Button expanderButon)
                        expanderButon.Visibility = Visibility.Collapsed;
            }
            if (e.OldValue is ProblemNodePresentation oldNode)
                oldNode.IsHiglighted = false;
            if (e.OldValue is FixPresentation oldFix)
                oldFix.CallPresentation.IsHiglighted = false;
        }

        /// <summary>
        /// Space toggles IsChecked on a selected node, but only if it is Enabled, or on a selected
        /// fix, and then marks the key handled. Other keys and a disabled node pass through
        /// unhandled. The cast requires the sender to be a TreeView.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Space)
            {
                return;
            }
            var treeView = (TreeView)sender;
            var selectedItem = treeView.SelectedItem;
            var node = selectedItem as ProblemNodePresentation;
            if (node != null)
            {
                if (!node.Enabled)
                    return;
                node.IsChecked = !node.IsChecked;
            }
            else
            {
                var fix = selectedItem as FixPresentation;
                if (fix != null)
                    fix.IsChecked = !fix.IsChecked;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Runs through the reentrancy guard, which executes now or queues the work, and inside a
        /// read lock because it reads the syntax tree. A missing or invalid node is not visited.
        /// Instead it gets "Node is invalid" text and an error flag, and it is disabled, which also
        /// makes Space ignore it.
        /// </summary>
        private void Navigate(ProblemNodePresentation callPresentation)
        {
            Shell.Instance.GetComponent<IThreading>().ReentrancyGuard.ExecuteOrQueue(
            "GuardedExecute", () =>
                ReadLockCookie.Execute(() =>
                {
                    var node = callPresentation.ProblemNode.TreeNode;
                    if (node != null && node.IsValid())
                    {
                        node.NavigateToNode(false);
                    }
                    else
                    {
                        callPresentation.AdditionalText = "Node is invalid";
                        callPresentation.HasError = true;
                        callPresentation.Enabled = false;
                    }
                }));
        }

        /// <summary>
        /// Stores the raising container in the tree's Tag so that OnFixSelected can later find the
        /// current item.
        /// </summary>
        private void OnSelected(object sender, RoutedEventArgs e)
        {
            var treeview = FindName("AllItems") as TreeView;
            if (treeview == null)
                return;

            treeview.Tag = e.OriginalSource;

            // ensure that selected item becomes focused pretty quick
            var tvItem = e.OriginalSource as TreeViewItem;
            tvItem?.Focus();
        }

        // we need to receive this event from RequestBringIntoView event that is not bubbling, so we define handler
        // on TreeViewItem template
        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Finds the tree's ScrollViewer on the first focus, caches it and subscribes only
            // once. Each focus then arms myResetScroll and saves the current horizontal offset.
            if (myTreeView == null)
            {
                if (FindName("AllItems") is TreeView treeView)
                    myTreeView = treeView.FindVisualDescendant<ScrollViewer>();
                if (myTreeView != null)
                    myTreeView.ScrollChanged += TreeViewScrollViewerScrollChanged;
            }

            if (myTreeView != null)
            {
                myResetScroll = true;
                myScrollPosition = myTreeView.HorizontalOffset;
            }
        }

        /// <summary>
        /// Only the first scroll change after a focus is reverted, and only its horizontal part.
        /// Bringing an item into view can still scroll vertically, and later user scrolling is left
        /// alone because the flag is cleared.
        /// </summary>
        private void TreeViewScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (myResetScroll)
            {
                myTreeView.ScrollToHorizontalOffset(myScrollPosition);
            }

            myResetScroll = false;
        }

        private bool myResetScroll;
        private double myScrollPosition;
        /// <summary>
        /// Holds the tree's ScrollViewer, not the TreeView.
        /// </summary>
        private ScrollViewer myTreeView;
    }

    /// <summary>
    /// Shows a type reference as its source text plus type-argument placeholder: "List&lt;...&gt;"
    /// when unchecked. When checked it shows the type parameter name from its
    /// AddTypeFixPresentation.
    /// </summary>
    internal class TypeReferencePresentation : ProblemNodePresentation
    {
        public TypeReferencePresentation(ProblemNode owner)
            : base(owner)
        {
            // Captured once at construction from the tree node's text; for node text "List" the
            // initial display is "List<...>".
            myDeclaredElementName = owner.TreeNode.GetText();
            TypeReferenceText = myDeclaredElementName + "<...>";
        }

        /// <summary>
        /// Checked with TypeParameterName T gives "List&lt; T&gt;" and additional text " :"
        /// followed by SelectedText. Unchecked restores "List&lt;...&gt;" with empty text. Children
        /// are then replaced by the ExecuteFix result, run directly in the test shell and under a
        /// guarded read lock otherwise. A null result leaves Children empty.
        /// </summary>
        protected override void SetPresentation()
        {
            if (myChecked)
            {
                var fixNode = FixPresenter as AddTypeFixPresentation;
                TypeReferenceText = myDeclaredElementName + "< " + fixNode.TypeParameterName + ">";
                AdditionalText = new RichText().Append(" :").Append(FixPresenter.SelectedText);
            }
            else
            {
                TypeReferenceText = myDeclaredElementName + "<...>";
                AdditionalText = "";
            }

            ObservableCollection<object> col = null;
            
            if (Shell.Instance.IsTestShell)
            {
                col = ExecuteFix();
            } else
            {
                ReadLockCookie.GuardedExecute(() =>
                {
                    col = ExecuteFix();
                });

            }

            Children.Clear();
            if (col == null)
                return;
            
            Children.AddRange(col);
            
        }

        public override void ResetPresentation()
        {
        }

        protected override void DropPresentation()
        {
        }

        public RichText TypeOwner { get; set; }

        /// <summary>
        /// Kept as a string: the setter converts the incoming RichText and raises PropertyChanged
        /// only when the string differs. Repeated SetPresentation calls with equal text therefore
        /// do not notify bindings.
        /// </summary>
        public RichText TypeReferenceText
        {
            get { return myTypeReferenceText; }
            set
            {
                if ((string)value == myTypeReferenceText)
                    return;
                myTypeReferenceText = (string)value;
                OnPropertyChanged("TypeReferenceText");
            }
        }

        private string myTypeReferenceText;
        private readonly string myDeclaredElementName = "";
    }

    /// <summary>
    /// Labelled "Add same type". Its TypeParameterName is the name TypeReferencePresentation puts
    /// between the angle brackets when checked, and only derived classes can set it.
    /// </summary>
    public class AddTypeFixPresentation : FixPresentation
    {
        public AddTypeFixPresentation(FixNode node, ProblemNodePresentation callpresentation)
            : base(node, callpresentation)
        {
            Text = "Add same type";
        }

        public RichText TypeParameterName { get; protected set; }
    }
}
