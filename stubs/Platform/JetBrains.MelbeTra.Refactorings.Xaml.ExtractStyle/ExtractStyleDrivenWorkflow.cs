// Stand-in for the refactoring engine's extract of a XAML element's properties into a style (an engine, not rebuilt): the
// element, the properties it sets, the styles it may go to, and what its page chooses.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Naming.Impl;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Psi.Xaml.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Refactorings.Xaml.ExtractStyle
{
  public class ExtractStyleDrivenWorkflow
  {
    private readonly IList<string> myNames;

    public ExtractStyleDrivenWorkflow(ISolution solution, IPsiSourceFile sourceFile, ITreeNodePointer<IXamlObjectElement> element,
      ITreeNode newResourceTarget, IList<string> names)
    {
      Solution = solution;
      SourceFile = sourceFile;
      Element = element;
      NewResourceTarget = newResourceTarget;
      myNames = names;
    }

    public ISolution Solution { get; }

    public IPsiSourceFile SourceFile { get; }

    public ITreeNodePointer<IXamlObjectElement> Element { get; }

    /// <summary>Where a new style goes (the element's nearest resources); null for none.</summary>
    public ITreeNode NewResourceTarget { get; }

    /// <summary>The properties the element sets that may go into the style.</summary>
    public IList<StyleableProperty> StyleableProperties { get; } = new List<StyleableProperty>();

    /// <summary>The existing styles the properties may go to.</summary>
    public IList<StyleableProperty> ExistingStyles { get; } = new List<StyleableProperty>();

    /// <summary>The properties chosen.</summary>
    public IList<StyleableProperty> Properties { get; } = new List<StyleableProperty>();

    public bool IsExtractToExisting { get; set; }

    public StyleableProperty TargetResource { get; set; }

    public string TargetResourceName { get; set; }

    public ITreeNode GetNewResourceTarget(IXamlObjectElement element) => NewResourceTarget;

    public NamesSuggestion SuggestStyleName(IXamlObjectElement element, out NamingPolicy policy)
    {
      policy = new NamingPolicy();
      return new NamesSuggestion(myNames);
    }
  }
}
