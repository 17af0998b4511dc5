/*
 * Implements the editor manager for tests, with no real windows: opening a file creates a text
 * control over its document inside a dummy window frame. Each open editor is stored in myEditors
 * as an EditorInfo, together with the definition of a lifetime nested under the component
 * lifetime. Closing a text control, or removing its project file from the solution, terminates
 * that definition. Lookups match by project file reference and return the first match. Opening a
 * file that already has an editor focuses that editor instead of creating a second one.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.changes;
using JetBrains.Application.Components;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.IDE;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.Util;
using JetBrains.Util.dataStructures;
using JetBrains.Util.Special;

namespace JetBrains.TestFramework.IDE.EditorManager
{
  [SolutionComponent]
  public sealed class TestEditorManager : IEditorManager, IHideImplementation<JetBrains.IDE.EditorManager>
  {
    #region Private Fields

    private readonly DocumentManager myDocumentManager;
    private readonly Lifetime myLifetime;
    [NotNull] private readonly ISolution mySolution;
    private readonly ITextControlManager myTextControlManager;
    private readonly IThreading myThreading;

    /// <summary>
    /// Holds the open editors; every lookup is a linear scan over this collection.
    /// </summary>
    private readonly ICollectionEvents<EditorInfo> myEditors = new CollectionEvents<EditorInfo>("Editors");

    #endregion

    #region .ctor

    public TestEditorManager([NotNull] Lifetime lifetime, [NotNull] DocumentManager documentManager,
      [NotNull] IThreading threading, [NotNull] ITextControlManager textControlManager,
      [NotNull] ChangeManager changeman, [NotNull] ISolution solution)
    {
      // changeman is only used to set up the removal subscription and is not stored, so it gets
      // its own null check.
      if (changeman == null)
        throw new ArgumentNullException(nameof(changeman));

      if (solution == null)
        throw new ArgumentNullException(nameof(solution));
      
      myLifetime = lifetime;
      myDocumentManager = documentManager ?? throw new ArgumentNullException(nameof(documentManager));
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));
      myTextControlManager = textControlManager ?? throw new ArgumentNullException(nameof(textControlManager));
      mySolution = solution;

      // When the component lifetime ends, all editor entries are dropped.
      lifetime.AddAction(() => myEditors.Clear());
      
      InitCloseTextControlWhenProjectFileRemoved(lifetime, changeman, solution);
    }

    #endregion
    
    /// <summary>
    /// Empties the editor collection in one step; the shell-level leftover cleanup calls this after
    /// tests.
    /// </summary>
    public void TestCloseAllTextControls()
    {
      myEditors.Clear();
    }

    #region Public Methods

    void IEditorManager.CloseTextControl(ITextControl textControl, CloseTextControlSaveOptions mode)
    {
      // The null check on textControl sits inside the predicate, so it runs only when myEditors
      // has at least one entry. With no matching editor, the ?. leaves nothing to terminate.
      myEditors.Where(ed => ed.TextControl == (textControl ?? throw new ArgumentNullException(nameof(textControl))))
        .SingleOrFirstOrDefaultErr("Expecting to have the single opened text control {0} to be closed.", GeneralUtil.QuoteIfNeeded(textControl))
        ?.LifetimeDefinition.Terminate();
    }

    private void InitCloseTextControlWhenProjectFileRemoved(Lifetime lifetime, ChangeManager changeman,
      ISolution solution)
    {
      // Runs on every change notification for the component lifetime and closes the editors of
      // project files that the change removes.
      changeman.Changed2.Advise(lifetime, args =>
      {
        var removals = new FrugalLocalList<EditorInfo>();

        // GetChange yields null when the change has no project model part for this solution, and
        // the ?. then skips the visit.
        var pmc = args.ChangeMap.GetChange<ProjectModelChange>(solution);

        pmc?.VisitDeltasRecursively(change =>
        {
          if (change.IsRemoved)
          {
            if (change.ProjectModelElement is IProjectFile projectFile)
            {
              // An editor with a null ProjectFile never matches, because the comparison is by
              // reference.
              foreach (var ed in myEditors)
                if (ed.ProjectFile == projectFile)
                  removals.Add(ed);
            }
          }
        });

        // Matches are terminated only after the visit and the scan of myEditors have finished, so
        // the termination is not interleaved with that enumeration. The state argument is unused.
        removals.ForEach(Missing.Value, (missing, ed) => { ed.LifetimeDefinition.Terminate(); });
      });
    }

    bool IEditorManager.IsOpenedInTextControl(IProjectFile file)
    {
      if (file == null)
        throw new ArgumentNullException(nameof(file));
      file.AssertIsValid();

      return myEditors.Where(ed => ed.ProjectFile == file).Any();
    }

    #endregion

    #region Private methods

    [CanBeNull]
    private ITextControl OpenCore([NotNull] IProjectFile projectFile)
    {
      if (projectFile == null)
        throw new ArgumentNullException(nameof(projectFile));
      projectFile.AssertIsValid();

      // Reusing an existing editor keeps this path to at most one editor per project file.
      var result = myEditors.Where(ed => ed.ProjectFile == projectFile).Select(ed => ed.TextControl).FirstOrDefault();

      if (result != null)
      {
        result.Window.Focus();
        return result;
      }

      ITextControl tcNew = null;
      // tcNew is set inside the callback, so the code relies on the callback running before
      // AddItemUnderLifetime returns; the NotNull assertion below checks this. The text control
      // lives on the lifetime lt, so terminating def also ends the control.
      myEditors.AddItemUnderLifetime(myLifetime, (lt, def) =>
      {
        tcNew = myTextControlManager.CreateTextControl<ITextControl>(new CreateParams(lt,
          myDocumentManager.GetOrCreateDocument(projectFile), WindowFrame.CreateDummyFrame(myThreading)));

        return new EditorInfo(def, tcNew, projectFile);
      });
      
      return tcNew.NotNull("Must have been created.");
    }

    #endregion

    #region IEditorManager implementation

    Task<ITextControl> IEditorManager.OpenFileAsync(FileSystemPath fileName, OpenFileOptions options)
    {
      if (fileName.IsNullOrEmpty())
        throw new ArgumentNullException(nameof(fileName));

      // If no project file exists at the path, the file is added to the solution's misc files
      // project inside a transaction cookie that commits by default and is disposed right after
      // the add.
      var file = mySolution.FindProjectItemsByLocation(fileName).OfType<IProjectFile>().FirstOrDefault()
                 ?? GeneralUtil.WithDispose(mySolution.CreateTransactionCookie(DefaultAction.Commit, "Open Misc File by Path", NullProgressIndicator.Create()),
                   cookie => cookie.AddFile(mySolution.MiscFilesProject, fileName));

      // The work runs synchronously; the task is already complete when it is returned.
      return Task.FromResult(OpenCore(file));
    }

    Task<ITextControl> IEditorManager.OpenProjectFileAsync(IProjectFile projectFile, OpenFileOptions options)
    {
      return Task.FromResult(OpenCore(projectFile));
    }

    ITextControl IEditorManager.TryGetTextControl([NotNull] IProjectFile file)
    {
      if (file == null)
        throw new ArgumentNullException(nameof(file));
      file.AssertIsValid();

      return myEditors.Where(ed => ed.ProjectFile == file).Select(ed => ed.TextControl).FirstOrDefault();
    }

    #endregion

    /// <summary>
    /// Links one text control to its project file and to the lifetime definition whose termination
    /// closes it.
    /// </summary>
    private class EditorInfo
    {
      #region Private Fields

      [NotNull]
      public readonly LifetimeDefinition LifetimeDefinition;

      [CanBeNull]
      public readonly IProjectFile ProjectFile;

      [NotNull]
      public readonly ITextControl TextControl;

      #endregion

      #region .ctor

      public EditorInfo([NotNull] LifetimeDefinition definition, [NotNull] ITextControl textcontrol,
        [CanBeNull] IProjectFile profile)
      {
        LifetimeDefinition = definition ?? throw new ArgumentNullException(nameof(definition));
        TextControl = textcontrol ?? throw new ArgumentNullException(nameof(textcontrol));
        ProjectFile = profile;
      }

      #endregion
    }
  }
}
