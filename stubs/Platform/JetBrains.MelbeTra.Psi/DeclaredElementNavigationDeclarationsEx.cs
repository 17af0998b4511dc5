// Stand-in for the product's declarations that navigation goes to: an element's declarations, and the project element
// of a declaration's file.
using System.Collections.Generic;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public static class DeclaredElementNavigationDeclarationsEx
  {
    public static IList<IDeclaration> GetNavigationDeclarations(this IDeclaredElement element) => element.GetDeclarations();

    public static ProjectModelElementEnvoy GetProjectModelElementEnvoy(this IDeclaration declaration) =>
      new ProjectModelElementEnvoy(declaration.GetSourceFile().ToProjectFile());
  }
}
