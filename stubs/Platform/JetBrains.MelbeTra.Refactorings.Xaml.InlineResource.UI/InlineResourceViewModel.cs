// Stand-in for the refactoring engine's view model of the inline resource's page: the options, as the workflow has them.
namespace JetBrains.MelbeTra.Refactorings.Xaml.InlineResource.UI
{
  public class InlineResourceViewModel
  {
    public InlineResourceViewModel(InlineResourceDrivenWorkflow workflow)
    {
      Workflow = workflow;
      InlineAllUsages = workflow.InlineAllUsages || workflow.ResourceUsage == null;
      InlineDynamicUsages = workflow.InlineDynamicUsages;
      AllowMarkupExtensionExpansion = workflow.ExpandMarkupExtensions;
      RemoveResourceDeclaration = workflow.RemoveInlinedResource;
    }

    public InlineResourceDrivenWorkflow Workflow { get; }

    public string ResourceName => Workflow.ResourceName;

    public bool InlineAllUsages { get; set; }

    public bool InlineDynamicUsages { get; set; }

    public bool AllowMarkupExtensionExpansion { get; set; }

    public bool RemoveResourceDeclaration { get; set; }
  }
}
