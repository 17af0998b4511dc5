/*
 * Overrides the base sync so that project files flagged as missing are skipped. It also declares
 * the zone requirements for components in this namespace: the tests environment, the project
 * model, the document model and the text controls zones.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;
using JetBrains.TestFramework.Application.Zones;

namespace JetBrains.TestFramework.IDE
{
  [SolutionComponent]
  public class TestEnsureWritableToEditorSync : EnsureWritableToEditorSync
  {
    public TestEnsureWritableToEditorSync(Lifetime lifetime, IEnsureWritableHandler handler, DocumentSettings documentSettings,
      IEditorManager editorManager, IShellLocks locks, ISolution solution) : base(
      lifetime, handler, documentSettings, editorManager, locks, solution)
    {
    }

    protected override bool ShouldSkip(IProjectFile file)
    {
      return file.IsMissing;
    }
  }
  
  
  [ZoneMarker]
  public class ZoneMarker : IRequire<ITestsEnvZone>, IRequire<IProjectModelZone>, IRequire<IDocumentModelZone>, IRequire<JetBrains.TextControl.ITextControlsZone>
  {
  }
}
