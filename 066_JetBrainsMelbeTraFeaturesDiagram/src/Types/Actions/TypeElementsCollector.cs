/*
 * Project visitor that gathers the type elements declared in each visited file's primary PSI tree.
 * It skips type parameters and anything in a caller-supplied set of existing elements. Results
 * accumulate across visits in TypeElements.
 */
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  public class TypeElementsCollector : RecursiveProjectVisitor
  {
    /// <summary>
    /// Built with the type element comparer, whereas the default set of existing elements is
    /// created without any comparer.
    /// </summary>
    private readonly JetHashSet<ITypeElement> myTypeElements = new JetHashSet<ITypeElement>(DeclaredElementEqualityComparer.TypeElementComparer);
    private readonly JetHashSet<ITypeElement> myExistingElements;

    public TypeElementsCollector(JetHashSet<ITypeElement> existingElements = null)
    {
      myExistingElements = existingElements ?? new JetHashSet<ITypeElement>();
    }

    public JetHashSet<ITypeElement> TypeElements
    {
      get { return myTypeElements; }
    }

    /// <summary>
    /// Incremented for every qualifying declaration, even when Add finds an equal element already
    /// stored. A type declared in two files therefore counts 2 here but appears once in
    /// TypeElements.
    /// </summary>
    public int ToAddCount { get; private set; }

    public override void VisitProjectFile(IProjectFile projectFile)
    {
      var sourceFile = projectFile.ToSourceFile();
      if (sourceFile == null)
        return;
      var file = sourceFile.GetPsiServices().Files.GetPrimaryPsiFile(sourceFile);
      if (file == null)
        return;

      ProcessTreeNode(file);
    }

    protected virtual bool ProcessTreeNode(ITreeNode node)
    {
      foreach (var treeNode in node.Children())
      {
        var declaration = treeNode as IDeclaration;
        if (declaration != null)
        {
          var typeElement = declaration.DeclaredElement as ITypeElement;
          if (typeElement != null && !myExistingElements.Contains(typeElement) && !ShouldFilterOut(typeElement))
          {
            TypeElements.Add(typeElement);
            ToAddCount++;
          }
        }
        // Recursion continues into every child, type declarations included, so nested types are
        // collected as well. The bool result is always false and is ignored.
        ProcessTreeNode(treeNode);
      }
      return false;
    }

    private bool ShouldFilterOut(ITypeElement typeElement)
    {
      return typeElement is ITypeParameter;
    }
  }
}
