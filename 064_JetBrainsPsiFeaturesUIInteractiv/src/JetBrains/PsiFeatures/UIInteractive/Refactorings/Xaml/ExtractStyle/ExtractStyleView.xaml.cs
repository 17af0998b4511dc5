/*
 * Builds the page of the XAML extract-style refactoring where the user picks which setters to move
 * into a new or existing style. The view model built from the workflow feeds the WPF grid, and a
 * WinForms name-completion edit collects the key for a new style. On commit, the user's choices
 * are copied back into the workflow. The WPF page sits inside a WinForms DummyHost, which supplies
 * the validator that rejects a key already taken. Checkbox clicks, Space presses and
 * property-change events all end in PropertyChecked, which keeps ContinueEnabled in step with the
 * checked setters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.Validation;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Properties;
using JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Naming.Extentions;
using JetBrains.MelbeTra.Psi.Naming.Impl;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Psi.Xaml.Impl.Util;
using JetBrains.MelbeTra.Psi.Xaml.Tree;
using JetBrains.MelbeTra.Refactorings.Xaml.ExtractStyle;
using JetBrains.MelbeTra.Refactorings.Xaml.ExtractStyle.UI;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Controls.TreeGrid;
using JetBrains.UI.RichText;
using JetBrains.UI.Validation;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Key = System.Windows.Input.Key;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Xaml.ExtractStyle
{
  public partial class ExtractStyleView : System.Windows.Controls.UserControl, IRefactoringPageWithView
  {
    /// <summary>
    /// Lifetime created in the constructor and terminated in Dispose; it bounds the theme hack
    /// applied below.
    /// </summary>
    [NotNull] private readonly LifetimeDefinition myLifetimeDefinition;

    [NotNull]
    ExtractStyleViewModel ViewModel { get; set; }

    [NotNull]
    ExtractStyleDrivenWorkflow Workflow { get; set; }

    public ExtractStyleView([NotNull] ExtractStyleDrivenWorkflow workflow)
    {
      // DataContext is set before InitializeComponent, so bindings declared in the markup see the
      // view model from the start.
      ViewModel = new ExtractStyleViewModel(workflow);
      Workflow = workflow;
      DataContext = ViewModel;

      // Continue stays disabled until PropertyChecked finds at least one checked setter.
      ContinueEnabled = new Property<bool>("ExtractStyleView.ContinueEnabled", false);
      // Creates the markup controls myEditBoxHost and myPropertyGrid, which the rest of the
      // constructor and the key handlers rely on.
      InitializeComponent();

      myLifetimeDefinition = new LifetimeDefinition();

      var shellUIApplicationComponent = Shell.Instance.GetComponent<IUIApplication>();
      CommonUI.CommonControls.ForceSystemThemeHack.Apply(myLifetimeDefinition.Lifetime,
        ((IUIApplicationSimple) shellUIApplicationComponent).Threading, this);

      // The name suggestion needs a live tree node, so construction throws here if the element no
      // longer resolves.
      var element = Assertion.NotNull(workflow.Element.GetTreeNode(), "Element is null");
      var textbox = GetEditControl(element);

      myEditBoxHost.Child = textbox;

      // The WPF page goes inside a 350-pixel WinForms DummyHost, and that host, wrapped again,
      // becomes the View that the refactoring shows.
      var dummyHost = new DummyHost(this);
      dummyHost.Controls.Add(new EitherControl(this));
      dummyHost.Height = 350;
      View = new EitherControl(dummyHost);
    }

    [NotNull]
    private Control GetEditControl([NotNull] IXamlObjectElement element)
    {
      var solution = Workflow.Solution;
      var sourceFile = Workflow.SourceFile;

      var completionPickerEditComponents = Shell.Instance.GetComponent<CompletionPickerEditComponents>();
      var completionEdit = new NameCompletionEdit(solution, sourceFile, completionPickerEditComponents);

      NamingPolicy policy;
      // The first suggestion becomes the initial text, and its roots and the naming policy drive
      // completion.
      var namesSuggestion = Workflow.SuggestStyleName(element, out policy);
      completionEdit.SetProperties(namesSuggestion.FirstName(), namesSuggestion.GetRoots(), policy, element.Language);
      // Selecting all on focus lets typing replace the suggested name outright.
      completionEdit.GotFocus += (_, args) =>
      {
        completionEdit.SelectAll();
      };
      completionEdit.KeyDown += (_, args) =>
      {
        switch (args.KeyCode)
        {
          // Tab jumps straight into the property grid instead of following WinForms tab order.
          case Keys.Tab:
            myPropertyGrid.Focus();
            break;

          // Escape and Enter are replayed to the parent of the hosted control after focusing it,
          // so the surrounding dialog cancels or confirms. Before View or its parent exists, the
          // key is dropped.
          case Keys.Escape:
          case Keys.Enter:
            if (View == null) return;

            var control = ((Control) View.Control).Parent;
            if (control == null) return;

            control.Focus();
            SendKeys.Send(args.KeyCode == Keys.Escape ? "{ESC}" : "{ENTER}");

            break;
        }
      };
      return completionEdit;
    }

    /// <summary>
    /// Validator callback where true means the name is acceptable. The key is checked against the
    /// element's type only when a new resource is being created and both the tree node and its
    /// resource target resolve; otherwise any name passes.
    /// </summary>
    private bool CheckName(string arg)
    {
      if (ViewModel.CreateNewResource)
      {
        var xamlDeclarationElement = Workflow.Element.GetTreeNode();
        if (xamlDeclarationElement != null)
        {
          var resourceTarget = Workflow.GetNewResourceTarget(xamlDeclarationElement);
          if (resourceTarget != null)
          {
            // Resolving the element's type needs a compilation context, which this cookie supplies
            // for the scope of the check.
            using (var _ = CompilationContextCookie.GetOrCreate(xamlDeclarationElement.GetResolveContext()))
            {
              var typeRef = ReferenceUtil.GetType(xamlDeclarationElement);
              return XamlResourceUtil.CheckResourceKeyAvailable(resourceTarget, arg, typeRef);
            }
          }
        }
      }

      return true;
    }

    public string Title => "Choose properties";
    public string Description => "to extract into new or existing style";
    public IProperty<bool> ContinueEnabled { get; private set; }
    public EitherControl View { get; private set; }

    public bool DoNotShow => false;

    /// <summary>
    /// Rebuilds Workflow.Properties from the checked setters in grid order. If the user chose an
    /// existing style but no target is selected, TargetResource keeps its previous value. Returns
    /// null instead of a further page.
    /// </summary>
    public IRefactoringPage Commit(IProgressIndicator pi)
    {
      Workflow.Properties.Clear();
      foreach (var property in ViewModel.Setters)
      {
        if (property.IsChecked)
          Workflow.Properties.Add(property.Property);
      }

      Workflow.IsExtractToExisting = !ViewModel.CreateNewResource;
      if (Workflow.IsExtractToExisting)
      {
        var targetResourceViewModel = ViewModel.TargetResource;
        if (targetResourceViewModel != null)
          Workflow.TargetResource = targetResourceViewModel.Resource;
      }
      else
      {
        // Safe only because GetEditControl put a NameCompletionEdit in this host.
        var nameCompletionEdit = (CompletionPickerEdit) myEditBoxHost.Child;
        Workflow.TargetResourceName = nameCompletionEdit.Text.Value;
      }

      return null;
    }

    /// <summary>
    /// Fails when the view model cannot initialize; otherwise selects and focuses the first setter,
    /// if there is one.
    /// </summary>
    public bool Initialize(IProgressIndicator pi)
    {
      if (!ViewModel.Initialize())
        return false;

      if (ViewModel.Setters.Count > 0)
        myPropertyGrid.SelectedItem = myPropertyGrid.FocusedItem = ViewModel.Setters[0];

      return true;
    }

    /// <summary>
    /// The page stays usable only while the element still exists and a new style still has a
    /// target. Every setter property and candidate target must also be valid, and at least one
    /// setter must remain.
    /// </summary>
    public bool RefreshContents(IProgressIndicator pi)
    {
      var treeNode = Workflow.Element.GetTreeNode();
      if (treeNode == null)
        return false;

      if (ViewModel.CreateNewResource && Workflow.GetNewResourceTarget(treeNode) == null)
        return false;

      if (ViewModel.Setters.Any(x => !x.Property.IsValid))
        return false;

      if (ViewModel.Targets.Any(x => !x.Resource.IsValid))
        return false;

      return ViewModel.Setters.Count > 0;
    }

    /// <summary>
    /// WinForms host whose only role beyond hosting is to expose the duplicate-name validator for
    /// the edit box.
    /// </summary>
    private sealed class DummyHost : Control, IValidatorProvider
    {
      [NotNull]
      private readonly ExtractStyleView myView;

      public DummyHost([NotNull] ExtractStyleView view)
      {
        myView = view;
      }

      public IEnumerable<IValidator> Validators
      {
        get
        {
          // A fresh validator is built each time Validators is enumerated; it reports an error
          // whenever CheckName returns false.
          var textValidatorReentrantSafe =
            new TextValidatorReentrantSafe(myView.myEditBoxHost.Child,
              ValidatorSeverity.Error, new RichText("Resource with the same name already exists"),
              myView.CheckName, Shell.Instance.GetComponent<IShellLocks>(),
              Shell.Instance.GetComponent<IWindowsHookManager>(),
              Shell.Instance.GetComponent<IUIApplication>());
          yield return textValidatorReentrantSafe;
        }
      }
    }

    /// <summary>
    /// Space toggles the selection as a group: if any selected setter is unchecked, all become
    /// checked, and only when all are checked do they all uncheck. For example, with three selected
    /// and one unchecked, all three end up checked.
    /// </summary>
    private void GridViewSpacePress(object sender, System.Windows.Input.KeyEventArgs e)
    {
      if (e.Key != Key.Space)
        return;

      var gridView = (TreeGridView) sender;
      var indices = gridView.SelectedItems;
      var check = false;

      foreach (StyleablePropertyViewModel property in indices)
      {
        if (!property.IsChecked)
          check = true;
      }

      foreach (StyleablePropertyViewModel property in indices)
      {
        property.IsChecked = check;
      }

      // Marks the key handled so the grid does not toggle it again, then recomputes
      // ContinueEnabled.
      e.Handled = true;
      PropertyChecked(null, null);
    }

    /// <summary>
    /// Rows whose data is not a setter view model are ignored.
    /// </summary>
    private void NavigateToProperty(object sender, MouseButtonEventArgs e)
    {
      var gridRow = (TreeGridRow) sender;
      if (gridRow.DataContext is StyleablePropertyViewModel target)
        target.ExecuteNavigate();
    }

    /// <summary>
    /// Property changes on the bound element also recompute whether Continue is allowed.
    /// </summary>
    private void UpdateContinueEnabled(object sender, DependencyPropertyChangedEventArgs e)
    {
      PropertyChecked(null, null);
    }

    private void PropertyChecked(object sender, RoutedEventArgs e)
    {
      ContinueEnabled.Value = ViewModel.Setters.Any(x => x.IsChecked);
    }

    /// <summary>
    /// Ends the lifetime, which stops the theme hack, and releases the WinForms edit host.
    /// </summary>
    public void Dispose()
    {
      myLifetimeDefinition.Terminate();
      myEditBoxHost?.Dispose();
    }
  }

  /// <summary>
  /// Shell-wide provider; each CreateView call builds a new page bound to the given workflow.
  /// </summary>
  [ShellComponent]
  public class ExtractStyleViewProviderInteractive : ExtractStyleViewProvider
  {
    public override IRefactoringPage CreateView(ExtractStyleDrivenWorkflow workflow)
    {
      return new ExtractStyleView(workflow);
    }
  }
}
