/*
 * Wraps one of two ways to locate an issue's source file, a project-model envoy or a source-file
 * pointer, and resolves them on demand. Each constructor sets just one field. The getters try the
 * envoy first and fall back to the pointer.
 */
using JetBrains.Annotations;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;

public class IssueSourceFileProvider
{
  [CanBeNull] private readonly ProjectModelElementEnvoy myProjectModelElementEnvoy;
  private readonly SourceFilePtr? mySourceFilePtr;

  public IssueSourceFileProvider([NotNull] ProjectModelElementEnvoy envoy)
  {
    myProjectModelElementEnvoy = envoy;
  }

  public IssueSourceFileProvider(SourceFilePtr ptr)
  {
    mySourceFilePtr = ptr;
  }

  [CanBeNull]
  public IProjectModelElement GetValidProjectElement()
  {
    return myProjectModelElementEnvoy?.GetValidProjectElement();
  }

  public SourceFilePtr? GetSourceFilePtr()
  {
    // A stored pointer wins. Otherwise the pointer is taken from the file the envoy resolves to,
    // and the result is null when neither yields one.
    return mySourceFilePtr ?? GetPsiSourceFile()?.Ptr();
  }

  [CanBeNull]
  public IPsiSourceFile GetPsiSourceFile()
  {
    return GetPsiSourceFile(myProjectModelElementEnvoy) ?? mySourceFilePtr?.File;
  }

  [CanBeNull]
  public ProjectModelElementEnvoy GetEnvoy()
  {
    return myProjectModelElementEnvoy;
  }

  [CanBeNull]
  public static IPsiSourceFile GetPsiSourceFile([CanBeNull] ProjectModelElementEnvoy envoy)
  {
    // Returns null when the envoy is null or no longer valid, or when it points at a project
    // element that is not a file. Otherwise the file is resolved for the envoy's target framework.
    if (envoy?.GetValidProjectElement() is not IProjectFile validProjectElement) return null;
    return validProjectElement.ToSourceFile(envoy.TargetFrameworkId);
  }
}
