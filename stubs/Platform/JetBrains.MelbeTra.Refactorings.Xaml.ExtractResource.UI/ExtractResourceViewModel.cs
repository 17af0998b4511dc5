// Stand-in for the refactoring engine's view model of the extract resource's page: the tree of dictionaries to choose
// from (its root given by the engine), the one chosen and the options, as the workflow has them.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Refactorings.Xaml.ExtractResource.UI
{
  public class ExtractResourceViewModel
  {
    public ExtractResourceViewModel(ExtractResourceDrivenWorkflow workflow)
    {
      Workflow = workflow;
      ReferenceStatically = workflow.ReferenceStatically;
      CollapsePropertyElements = workflow.CollapsePropertyElements;
    }

    public ExtractResourceDrivenWorkflow Workflow { get; }

    /// <summary>The element the resource is taken from: the first occurrence.</summary>
    public ITreeNode ContextElement => Workflow.Occurrences.Count > 0 ? Workflow.Occurrences[0].GetTreeNode() : null;

    public ResourceDictionaryViewModel RootElement { get; set; }

    public IList<ResourceDictionaryViewModel> ResourcesTree { get; } = new List<ResourceDictionaryViewModel>();

    public ResourceDictionaryViewModel TargetDictionary { get; set; }

    public bool IsTreeEnabled => ResourcesTree.Count > 0;

    public bool ReferenceStatically { get; set; }

    public bool CollapsePropertyElements { get; set; }

    /// <summary>Lists the root dictionary in the tree.</summary>
    public void InitTree()
    {
      ResourcesTree.Clear();
      if (RootElement != null)
        ResourcesTree.Add(RootElement);
    }
  }
}
