/*
 * Builds the refactoring page for extracting or moving a XAML resource: a WPF control bound to
 * ExtractResourceViewModel plus, for extraction only, a WinForms name-completion edit box hosted
 * inside it. In move mode the bare WPF control is the page view; otherwise it sits inside
 * DummyHost, which also supplies the name validators. Initialize builds the dictionary tree,
 * RefreshContents checks that the workflow's occurrences, resource type and target are still
 * valid, and Commit copies the chosen target, name and options into the workflow. Tree event
 * handlers keep the view model's target dictionary in sync with the selection, and a shell
 * component provider creates one page per workflow.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.Validation;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Naming.Impl;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Psi.Xaml.Impl.Util;
using JetBrains.MelbeTra.Refactorings.Xaml.ExtractResource;
using JetBrains.MelbeTra.Refactorings.Xaml.ExtractResource.UI;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Validation;
using JetBrains.Util;
using Control = System.Windows.Forms.Control;
using UserControl = System.Windows.Controls.UserControl;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Key = System.Windows.Input.Key;
using Keys = System.Windows.Forms.Keys;
using SendKeys = System.Windows.Forms.SendKeys;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Xaml.ExtractResource
{
    public partial class ExtractResourceView : UserControl, IRefactoringPageWithView, IDisposable
    {
        [NotNull]
        private ExtractResourceViewModel ViewModel { get; set; }

        public ExtractResourceView([NotNull] ExtractResourceDrivenWorkflow workflow) {
            // One instance serves as the XAML binding source and as the state that Commit and the
            // validators read.
            this.DataContext = ViewModel = new ExtractResourceViewModel(workflow);

            // Starts enabled; Initialize overwrites it with the tree's enabled state.
            ContinueEnabled = new Property<bool>("ExtractResourceView.ContinueEnabled", true);
            InitializeComponent();

            var controlView = new EitherControl(this);
            // Moving a resource needs no new name, so no edit box and no validators are created,
            // and myEditBoxHost.Child stays unset.
            if (workflow.IsMoveResource) View = controlView;
            else {
                // The context element must belong to a source file, otherwise NotNull throws here.
                var editControl = GetEditControl(ViewModel.ContextElement);
                myEditBoxHost.Child = editControl;

                // coupling WPF and WinForms controls by adding them to parent
                var parent = new DummyHost(this) {
                    Height = 250,
                    Controls = {controlView}
                };
                // The WinForms DummyHost becomes the exposed control, so the validators it
                // provides apply to the page; it is fixed at 250 high.
                View = new EitherControl(parent);
            }
        }

        /// <summary>
        /// WinForms parent for the WPF page that yields the name validators; it keeps the view to
        /// reach its edit box and CheckName.
        /// </summary>
        private sealed class DummyHost : Control, IValidatorProvider
        {
            [NotNull] private readonly ExtractResourceView myView;

            public DummyHost([NotNull] ExtractResourceView view) {
                myView = view;
            }

            public IEnumerable<IValidator> Validators
            {
                get
                {
                    // Shell components are looked up anew on each enumeration of Validators.
                    var mgr = Shell.Instance.GetComponent<IShellLocks>();
                    var hookMgr = Shell.Instance.GetComponent<IWindowsHookManager>();
                    var uiApp = Shell.Instance.GetComponent<IUIApplication>();

                    // Rejects names that are empty or whitespace only.
                    yield return new TextValidatorReentrantSafe(myView.myEditBoxHost.Child, ValidatorSeverity.Error,
                        "Resource name can't be empty", x => !x.IsWhitespace(), mgr, hookMgr, uiApp);

                    // Rejects names CheckName reports as taken in the chosen dictionary.
                    yield return new TextValidatorReentrantSafe(myView.myEditBoxHost.Child, ValidatorSeverity.Error,
                        "Resource with the same name already exists", myView.CheckName, mgr, hookMgr, uiApp);
                }
            }
        }

        /// <summary>
        /// Returns true when the name is usable: with no target dictionary chosen every name
        /// passes, and if the target's tree element is gone every name fails.
        /// </summary>
        private bool CheckName(string arg) {
            var container = ViewModel.TargetDictionary;
            if (container is null) return true;

            var element = container.Target.Element;
            if (element is null) return false;

            // The key lookup runs inside the element's resolve context; the cookie is disposed as
            // soon as the check returns.
            using (CompilationContextCookie.GetOrCreate(element.GetResolveContext())) {
                return XamlResourceUtil.CheckResourceKeyAvailable(element, arg, null);
            }
        }

        /// <summary>
        /// Creates the completion edit box for the resource name, seeded with the workflow's
        /// default name, its naming policy and the suggested name roots as candidates.
        /// </summary>
        [NotNull]
        private Control GetEditControl([NotNull] ITreeNode property) {
            var solution = ViewModel.Workflow.Solution;
            var sourceFile = property.GetSourceFile().NotNull("SourceFile is null");

            var pickerComponents = Shell.Instance.GetComponent<CompletionPickerEditComponents>();
            var completionEdit = new NameCompletionEdit(solution, sourceFile, pickerComponents);

            var namesSuggestion = ViewModel.Workflow.SuggestResourceName(out NamingPolicy policy, out var defaultName);
            completionEdit.SetProperties(defaultName, namesSuggestion.GetRoots(), policy, property.Language);

            // commiting popup on KeyDown

            completionEdit.GotFocus += (_, args) => {
                // Selecting everything on focus lets typing replace the suggested default name.
                completionEdit.SelectAll();
            };
            completionEdit.KeyDown += (_, args) => {
                // Tab moves focus to myRefStatically. Return and Escape are not handled in the
                // box; focus moves to the view's WinForms parent and the same key is resent, so
                // the enclosing window receives it.
                switch (args.KeyCode) {
                    case Keys.Tab: myRefStatically.Focus(); break;
                    case Keys.Return:
                    case Keys.Escape:
                        var parent = (View?.Control as Control)?.Parent;
                        // Without a parent control the key is dropped.
                        if (parent is null) return;
                        parent.Focus();
                        SendKeys.Send(args.KeyCode == Keys.Escape ? "{ESC}" : "{ENTER}");
                        break;
                }
            };

            return completionEdit;
        }

        [NotNull]
        public IList<ResourceDictionaryViewModel> ResourcesTree { get; set; }

        [CanBeNull]
        public ResourceDictionaryViewModel CurrentTarget { get; set; }

        public string Title { get; } = "Choose location";
        public string Description => ViewModel.Workflow.IsMoveResource ? "where to move resource" : "where to extract new resource";

        public IProperty<bool> ContinueEnabled { get; private set; }
        public EitherControl View { get; private set; }
        public bool DoNotShow => false;

        /// <summary>
        /// Continue is enabled only if the freshly built tree reports itself enabled; the method
        /// always returns true.
        /// </summary>
        public bool Initialize(IProgressIndicator pi) {
            ViewModel.InitTree();
            ContinueEnabled.Value = ViewModel.IsTreeEnabled;

            return true;
        }

        /// <summary>
        /// Returns false as soon as any occurrence no longer resolves to a valid node, the resource
        /// type is invalid or the chosen dictionary is invalid; otherwise it prunes invalid tree
        /// entries and refreshes the edit box.
        /// </summary>
        public bool RefreshContents(IProgressIndicator pi) {
            var workflow = ViewModel.Workflow;

            foreach (var pointer in workflow.Occurrences) {
                var node = pointer.GetTreeNode();
                if (node is null || !node.IsValid()) return false;
            }

            // A null resource type is accepted.
            if (!(workflow.ResourceType is null)) {
                if (!workflow.ResourceType.IsValid()) return false;
            }

            var targetDict = ViewModel.TargetDictionary;
            if (targetDict != null && !targetDict.IsValid()) return false;

            var resourceRoot = ViewModel.RootElement;
            if (resourceRoot != null)
                resourceRoot.RemoveInvalid();

            RefreshCompletionEdit();

            return true;
        }

        /// <summary>
        /// Forces two text changes that leave the text unchanged: "Brush1" becomes "_Brush1" and
        /// then "Brush1" again.
        /// </summary>
        private void RefreshCompletionEdit() {
            // this workarounds invalid position of caret in the edit box if its content was changed
            var edit = (CompletionPickerEdit) myEditBoxHost.Child;
            // In move mode no edit box was created, so the cast yields null and nothing happens.
            if (edit is null) return;
            edit.Update();

            edit.Text.Value = "_" + edit.Text.Value;
            edit.Text.Value = edit.Text.Value.Substring(1);
        }

        /// <summary>
        /// The target pointer is set only when a dictionary with a live element is chosen,
        /// otherwise the workflow's previous TargetElement stays. Name and options are copied only
        /// when extracting. The method always returns null.
        /// </summary>
        public IRefactoringPage Commit(IProgressIndicator pi) {
            var workflow = ViewModel.Workflow;

            var targetDict = ViewModel.TargetDictionary;
            if (targetDict != null) {
                var targetNode = targetDict.Target.Element;
                if (targetNode != null) {
                    workflow.TargetElement = targetNode.CreateTreeElementPointer();
                }
            }

            if (!workflow.IsMoveResource) {
                // The edit box exists here because it is created whenever the workflow is not a
                // move.
                var picker = (CompletionPickerEdit) myEditBoxHost.Child;
                workflow.TargetResourceName = picker.Text.Value;
                workflow.ReferenceStatically = ViewModel.ReferenceStatically;
                workflow.CollapsePropertyElements = ViewModel.CollapsePropertyElements;
            }

            return null;
        }

        /// <summary>
        /// Marking the mouse event handled stops further routing, so only navigation to the current
        /// target happens.
        /// </summary>
        private void SuppressCollapseAndNavigate(object sender, MouseButtonEventArgs e) {
            var item = ViewModel.TargetDictionary;
            item?.Navigate();

            e.Handled = true;
        }

        /// <summary>
        /// Only Space navigates; other keys pass on unhandled.
        /// </summary>
        private void NavigateOnSpacebar(object sender, KeyEventArgs e) {
            if (e.Key == Key.Space) {
                var item = ViewModel.TargetDictionary;
                item?.Navigate();

                e.Handled = true;
            }
        }

        private void TargetResourceDictionaryChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            // A selection that is not a dictionary view model clears the target, which makes
            // CheckName accept any name.
            ViewModel.TargetDictionary = e.NewValue as ResourceDictionaryViewModel;
            RefreshCompletionEdit();
        }

        private void ResourceTreeItemLoaded(object sender, RoutedEventArgs e) {
            var item = (TreeViewItem) sender;
            var vm = item.DataContext as ResourceDictionaryViewModel;
            // The default dictionary's item takes focus once it loads.
            if (vm != null && vm.IsDefault) {
                item.Focus();
            }
        }

        private void ExpandResourceDictionaryNode(object sender, RoutedEventArgs e) {
            var item = (TreeViewItem) sender;
            var vm = item.DataContext as ResourceDictionaryViewModel;
            // Items whose DataContext is not a dictionary view model are ignored.
            if (vm != null) {
                vm.Expand();
            }
        }

        public void Dispose() {
            myEditBoxHost?.Dispose();
        }
    }

    [ShellComponent]
    public class ExtractResourceViewProviderInteractive : ExtractResourceViewProvider
    {
        /// <summary>
        /// Each workflow gets a new page instance.
        /// </summary>
        public override IRefactoringPage CreateView(ExtractResourceDrivenWorkflow workflow) {
            return new ExtractResourceView(workflow);
        }
    }
}
