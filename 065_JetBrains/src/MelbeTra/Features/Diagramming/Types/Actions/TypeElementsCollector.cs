/*
 * Walks project files and gathers the type elements declared in each file's primary PSI tree into
 * TypeElements, counting them in ToAddCount. Types already in the set passed to the constructor
 * are skipped, and so are type parameters. Unlike HasTypeElementsCollector, it never stops early
 * and descends into every node.
 */
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  public class TypeElementsCollector : RecursiveProjectVisitor
  {
    private readonly JetHashSet<ITypeElement> myExistingElements;
    /// <summary>
    /// Compared with the type element comparer, so the same type reached through several
    /// declarations is stored once.
    /// </summary>
    private readonly JetHashSet<ITypeElement> myTypeElements = new JetHashSet<ITypeElement>(DeclaredElementEqualityComparer.TypeElementComparer);

    public TypeElementsCollector(JetHashSet<ITypeElement> existingElements = null)
    {
      // A freshly created exclusion set excludes nothing and uses default equality rather than the
      // type element comparer.
      myExistingElements = existingElements ?? new JetHashSet<ITypeElement>();
    }

    public JetHashSet<ITypeElement> TypeElements
    {
      get { return myTypeElements; }
    }

    /// <summary>
    /// Incremented for every qualifying declaration rather than every distinct type. It can
    /// therefore exceed TypeElements.Count when one type has several declarations.
    /// </summary>
    public int ToAddCount { get; private set; }

    public override void VisitProjectFile(IProjectFile projectFile)
    {
      var sourceFile = projectFile.ToSourceFile();
      if (sourceFile == null)
        return;

      var primaryPsiFile = sourceFile.GetPsiServices().Files.GetPrimaryPsiFile(sourceFile);
      if (primaryPsiFile == null)
        return;

      var isEmpty = ProcessTreeNode(primaryPsiFile);
    }

    protected virtual bool ProcessTreeNode(ITreeNode node)
    {
      foreach (var subNode in node.Children())
      {
        var declaration = subNode as IDeclaration;
        if (declaration != null)
        {
          var typeElement = declaration.DeclaredElement as ITypeElement;
          if (typeElement != null)
          {
            if (!myExistingElements.Contains(typeElement) && !ShouldFilterOut(typeElement))
            {
              TypeElements.Add(typeElement);
              ToAddCount++;
            }
          }
        }

        // Recursion continues below declarations too, so nested types are collected as well.
        ProcessTreeNode(subNode);
      }

      return false;
    }

    private bool ShouldFilterOut(ITypeElement typeElement)
    {
      return typeElement is ITypeParameter;
    }
  }
}
