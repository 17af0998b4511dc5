// Stand-in for the IDE's component that tells the editors when the project model makes a file writable (the IDE's,
// not rebuilt): the files for which ShouldSkip answers true are passed over; nothing makes files writable here. Made
// with the frame focus helper, it opens the files that the handler makes writable in editors, where the documents'
// settings ask for it.
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Model2.Transaction;

namespace JetBrains.IDE
{
  public class EnsureWritableToEditorSync
  {
    public EnsureWritableToEditorSync(Lifetime lifetime, IEnsureWritableHandler handler, DocumentSettings documentSettings,
      IEditorManager editorManager, IShellLocks locks, ISolution solution)
    {
    }

    private readonly IEditorManager myEditorManager;

    public EnsureWritableToEditorSync(Lifetime lifetime, IEnsureWritableHandler handler, DocumentSettings documentSettings,
      IEditorManager editorManager, IShellLocks locks, ISolution solution, IFrameFocusHelper frameFocusHelper)
    {
      DocumentSettings = documentSettings;
      Solution = solution;
      myEditorManager = editorManager;
      (handler as EnsureWritableHandler)?.FilesMadeWritable.Advise(lifetime, files =>
      {
        if (!documentSettings.GetOpenDocumentAfterModification(solution.GetSettingsStore()))
          return;
        var toOpen = files.Where(file => !ShouldSkip(file)).ToList();
        if (toOpen.Count > 0)
          OpenFiles(toOpen);
      });
    }

    protected DocumentSettings DocumentSettings { get; }

    protected ISolution Solution { get; }

    /// <summary>Opens each file in an editor.</summary>
    protected virtual void OpenFiles(IList<IProjectFile> projectFiles)
    {
      foreach (var projectFile in projectFiles)
        myEditorManager.OpenProjectFileAsync(projectFile, OpenFileOptions.DefaultActivate);
    }

    protected virtual bool ShouldSkip(IProjectFile file) => false;
  }
}
