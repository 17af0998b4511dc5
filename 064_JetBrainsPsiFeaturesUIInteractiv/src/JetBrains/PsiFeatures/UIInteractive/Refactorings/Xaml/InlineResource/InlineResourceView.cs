/*
 * Options page of the XAML inline-resource refactoring: a WPF control bound to a view model that
 * wraps the workflow. RefreshContents reports whether the resource, and any chosen usage, still
 * resolve to syntax tree nodes. Commit copies the user's choices onto the workflow and returns
 * null instead of a following page.
 */
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Refactorings.Xaml.InlineResource;
using JetBrains.MelbeTra.Refactorings.Xaml.InlineResource.UI;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Xaml.InlineResource
{
  public sealed partial class InlineResourceView : UserControl, IRefactoringPageWithView
  {
    public InlineResourceView([NotNull] InlineResourceDrivenWorkflow workflow)
    {
      // Set before InitializeComponent so the XAML bindings resolve against the view model as soon
      // as they are built.
      DataContext = ViewModel = new InlineResourceViewModel(workflow);
      ContinueEnabled = new Property<bool>("InlineResourceView.ContinueEnabled", true);

      InitializeComponent();

      Height = 100;
      View = new EitherControl(this);
    }

    public string Title
    {
      get { return "Specify options"; }
    }

    public string Description
    {
      get
      {
        return string.Format("for inlining resource '{0}'", ViewModel.ResourceName);
      }
    }

    [NotNull]
    public InlineResourceViewModel ViewModel { get; private set; }

    public IProperty<bool> ContinueEnabled { get; private set; }

    public EitherControl View { get; private set; }

    public bool DoNotShow
    {
      get { return false; }
    }

    public bool Initialize(IProgressIndicator pi)
    {
      return true;
    }

    public bool RefreshContents(IProgressIndicator pi)
    {
      var wf = ViewModel.Workflow;

      // Returns false once the resource declaration is no longer in a tree.
      if (wf.Resource.GetTreeNode() == null)
        return false;

      // A null usage is accepted; a usage that is set must still resolve to a node.
      if (wf.ResourceUsage != null && wf.ResourceUsage.GetTreeNode() == null)
        return false;

      return true;
    }

    public IRefactoringPage Commit(IProgressIndicator pi)
    {
      var wf = ViewModel.Workflow;
      
      wf.InlineAllUsages = ViewModel.InlineAllUsages;
      wf.InlineDynamicUsages = ViewModel.InlineDynamicUsages;
      wf.ExpandMarkupExtensions = ViewModel.AllowMarkupExtensionExpansion;

      // Removal of the declaration is only taken when every usage is inlined; otherwise the
      // workflow keeps its current value.
      if (wf.InlineAllUsages)
        wf.RemoveInlinedResource = ViewModel.RemoveResourceDeclaration;

      return null;
    }
  }
}
