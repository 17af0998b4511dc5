// Stand-in for the refactoring engine's extract (or move) of a XAML resource (an engine, not rebuilt): the occurrences
// taken out, the resource's type, the names suggested, and what its page chooses (the dictionary, the name, the options).
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Naming.Impl;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Refactorings.Xaml.ExtractResource
{
  public class ExtractResourceDrivenWorkflow
  {
    private readonly IList<string> myNames;

    public ExtractResourceDrivenWorkflow(ISolution solution, bool isMoveResource, IList<ITreeNodePointer<ITreeNode>> occurrences,
      ITypeElement resourceType, IList<string> names)
    {
      Solution = solution;
      IsMoveResource = isMoveResource;
      Occurrences = occurrences;
      ResourceType = resourceType;
      myNames = names;
    }

    public ISolution Solution { get; }

    public bool IsMoveResource { get; }

    public IList<ITreeNodePointer<ITreeNode>> Occurrences { get; }

    public ITypeElement ResourceType { get; }

    public ITreeNodePointer<ITreeNode> TargetElement { get; set; }

    public string TargetResourceName { get; set; }

    public bool ReferenceStatically { get; set; }

    public bool CollapsePropertyElements { get; set; }

    /// <summary>The names suggested for the resource; the first is the default one.</summary>
    public NamesSuggestion SuggestResourceName(out NamingPolicy policy, out string defaultName)
    {
      policy = new NamingPolicy();
      defaultName = myNames.Count > 0 ? myNames[0] : "";
      return new NamesSuggestion(myNames);
    }
  }
}
