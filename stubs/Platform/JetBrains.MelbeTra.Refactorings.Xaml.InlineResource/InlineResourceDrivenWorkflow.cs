// Stand-in for the refactoring engine's inline of a XAML resource (an engine, not rebuilt): the resource, the usage
// chosen (none when all are inlined) and the options its page sets.
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Refactorings.Xaml.InlineResource
{
  public class InlineResourceDrivenWorkflow
  {
    public InlineResourceDrivenWorkflow(ITreeNodePointer<ITreeNode> resource, ITreeNodePointer<ITreeNode> resourceUsage, string resourceName)
    {
      Resource = resource;
      ResourceUsage = resourceUsage;
      ResourceName = resourceName;
    }

    public ITreeNodePointer<ITreeNode> Resource { get; }

    public ITreeNodePointer<ITreeNode> ResourceUsage { get; }

    public string ResourceName { get; }

    public bool InlineAllUsages { get; set; }

    public bool InlineDynamicUsages { get; set; }

    public bool ExpandMarkupExtensions { get; set; }

    public bool RemoveInlinedResource { get; set; }
  }
}
