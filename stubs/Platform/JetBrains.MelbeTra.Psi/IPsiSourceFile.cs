// Stand-in for the product's source file of the code model (a language engine, not rebuilt): its name, module and
// whether it still stands.
namespace JetBrains.MelbeTra.Psi
{
  public interface IPsiSourceFile
  {
    string DisplayName { get; }

    IPsiModule PsiModule { get; }

    /// <summary>The project file it is made from; null for a file of no project (e.g. a generated one).</summary>
    JetBrains.ProjectModel.IProjectFile ProjectFile { get; }

    bool IsValid();
  }
}
