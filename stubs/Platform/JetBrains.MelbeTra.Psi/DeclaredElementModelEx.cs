// Stand-in for the product's facts of a declared element that the language engine (not rebuilt) knows of the elements
// it made, those of compiled code (CompiledTypeElements): its module (a member's is its type's), its solution, its
// source files and declarations (none for compiled code) and whether it stands (compiled code always does). Elements
// that the engine didn't make have no module, no solution, no source and stand.
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.Util.DataStructures;

namespace JetBrains.MelbeTra.Psi
{
  public static class DeclaredElementModelEx
  {
    extension(IClrDeclaredElement element)
    {
      public IPsiModule Module =>
        (element as CompiledTypeElements.Element)?.Module ?? ((element as ITypeMember)?.ContainingType as CompiledTypeElements.Element)?.Module;
    }

    public static ISolution GetSolution(this IDeclaredElement element) => (element as CompiledTypeElements.Element)?.Solution;

    public static bool IsValid(this IDeclaredElement element) => true;

    public static void AssertIsValid(this IDeclaredElement element)
    {
      if (!element.IsValid())
        throw new System.InvalidOperationException(element.ShortName + " is not valid");
    }

    public static HybridCollection<IPsiSourceFile> GetSourceFiles(this IDeclaredElement element) =>
      new HybridCollection<IPsiSourceFile>(Enumerable.Empty<IPsiSourceFile>());

    /// <summary>The one source file of the type; null for none or several.</summary>
    public static IPsiSourceFile GetSingleOrDefaultSourceFile(this ITypeElement typeElement)
    {
      var files = typeElement.GetSourceFiles().ToList();
      return files.Count == 1 ? files[0] : null;
    }

    public static IList<IDeclaration> GetDeclarations(this IDeclaredElement element) => new IDeclaration[0];
  }
}
