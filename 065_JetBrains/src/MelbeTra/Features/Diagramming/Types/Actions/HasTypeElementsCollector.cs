/*
 * Walks project files and stops early once any declaration in a file's primary PSI tree declares a
 * type element, exposing the answer through Result. VisitProjectFile maps each project file to its
 * primary PSI file, and ProcessTreeNode searches that tree depth-first.
 */
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  internal class HasTypeElementsCollector : RecursiveProjectVisitor
  {
    private bool myResult;

    public bool Result
    {
      get { return myResult; }
    }

    public override void VisitProjectFile(IProjectFile projectFile)
    {
      // Once a type has been found, later files are skipped; nothing here resets the flag, so an
      // instance answers a single walk.
      if (myResult)
        return;

      var sourceFile = projectFile.ToSourceFile();
      if (sourceFile == null)
        return;

      var primaryPsiFile = sourceFile.GetPsiServices().Files.GetPrimaryPsiFile(sourceFile);
      if (primaryPsiFile == null)
        return;

      myResult = ProcessTreeNode(primaryPsiFile);
    }

    protected virtual bool ProcessTreeNode(ITreeNode node)
    {
      if (myResult)
        return true;

      // Only descendants of the file node are checked, never the file node itself.
      foreach (var subNode in node.Children())
      {
        var declaration = subNode as IDeclaration;
        if (declaration != null)
        {
          var typeElement = declaration.DeclaredElement as ITypeElement;
          if (typeElement != null)
            return true;
        }

        if (ProcessTreeNode(subNode))
          return true;
      }

      return false;
    }
  }
}
