/*
 * Checks that the next and previous error actions walk the solution's errors across files, by
 * opening each location in an editor manager and reading back its current file and caret. Editors
 * keeps one text control per opened file and makes the last one opened the current one, and data
 * rules hand that file and text control to the actions. HighlightingResultsMap supplies the issues
 * of each file, while the flags of SolutionAnalysisConfiguration and SolutionAnalysisManager
 * decide whether the whole solution or only the current file is searched.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Application.UI.Actions;
using JetBrains.IDE;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.NextPrevActions;
using JetBrains.TextControl;
using JetBrains.TextControl.DataContext;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Tests
{
  public class NextPrevActionsTests
  {
    /// <summary>The IDE's editors: one text control for each file opened; the last one opened has the focus.</summary>
    internal sealed class Editors : IEditorManager
    {
      /// <summary>
      /// One text control per file; opening a file again reuses its entry and only moves the focus.
      /// </summary>
      private readonly Dictionary<IProjectFile, ITextControl> myOpen = new Dictionary<IProjectFile, ITextControl>();

      /// <summary>
      /// Set by OpenProjectFileAsync; null until a file has been opened, and CurrentTextControl is
      /// null then too.
      /// </summary>
      public IProjectFile Current { get; private set; }
      public ITextControl CurrentTextControl => Current == null ? null : myOpen[Current];

      public Task<ITextControl> OpenProjectFileAsync(IProjectFile projectFile, OpenFileOptions options)
      {
        if (!myOpen.ContainsKey(projectFile))
          myOpen[projectFile] = new Editor();
        Current = projectFile;
        return Task.FromResult(myOpen[projectFile]);
      }

      /// <summary>
      /// Opening by path is not tracked: it yields a null text control and leaves Current as it
      /// was.
      /// </summary>
      public Task<ITextControl> OpenFileAsync(FileSystemPath fileName, OpenFileOptions options) => Task.FromResult<ITextControl>(null);
      public void CloseTextControl(ITextControl textControl, CloseTextControlSaveOptions mode) { }
      public bool IsOpenedInTextControl(IProjectFile file) => myOpen.ContainsKey(file);
      public ITextControl TryGetTextControl(IProjectFile file) => myOpen.TryGetValue(file, out var textControl) ? textControl : null;

      /// <summary>
      /// Both of its properties return null.
      /// </summary>
      private sealed class Editor : ITextControl
      {
        public ITextControlWindow Window => null;
        public JetBrains.DataFlow.IProperty<JetBrains.TextControl.ErrorStripe.ErrorStripeIndicatorState> ErrorStripeIndicatorState => null;
      }
    }

    /// <summary>
    /// Writes a small class body to disk at the file's location so the file has content, then adds
    /// it to the folder; InspectionResultsTests uses it too.
    /// </summary>
    internal static ProjectFileImpl AddFile(ProjectFolderImpl folder, string name)
    {
      var file = new ProjectFileImpl(folder, folder.Location.Combine(name));
      System.IO.File.WriteAllText(file.Location.FullPath, "class C {}");
      folder.Add(file);
      return file;
    }

    /// <summary>
    /// Formats the focused file and caret offset, e.g. "A.cs:10"; it throws when no file has been
    /// opened, since Current is null then.
    /// </summary>
    internal static string Place(Editors editors) => editors.Current.Name + ":" + editors.CurrentTextControl.Caret.Offset();

    [Test]
    public void NextAndPreviousErrorGoThroughTheSolutionsErrorsInTurn()
    {
      var editors = new Editors();
      using var swea = new SweaSolution(editors);
      // The rules are evaluated at each call, so the actions always see the file and text control
      // opened last.
      swea.DataContexts.RegisterDataRule(swea.Lifetime, "Editor's file", ProjectModelDataConstants.PROJECT_MODEL_ELEMENT, _ => editors.Current);
      swea.DataContexts.RegisterDataRule(swea.Lifetime, "Editor", TextControlDataConstants.TEXT_CONTROL, _ => editors.CurrentTextControl);
      var folder = new ProjectFolderImpl(null, null, FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory));
      var a = AddFile(folder, "A.cs");
      var b = AddFile(folder, "B.cs");
      var error = new StaticIssueType("CS0103", Severity.ERROR);
      var warning = new StaticIssueType("CS0168", Severity.WARNING);
      var results = swea.Get<HighlightingResultsMap>();
      // Marked Ignored, so navigation passes it over although it is an error at the lowest offset
      // in A.
      var ignored = new Issue(error, a.ToSourceFile().Ptr(), "ignored", new TextRange(2, 3)) {Ignored = true};
      // A has errors at 10 and 30, with a warning and the ignored error between them, and B has
      // one error at 5, so the expected order is A.cs:10, A.cs:30, B.cs:5, and then round again.
      results.SetStageResults(a.ToSourceFile().Ptr(), "compile", new Issue(error, a.ToSourceFile().Ptr(), "a1", new TextRange(10, 12)),
        new Issue(warning, a.ToSourceFile().Ptr(), "a-warning", new TextRange(20, 21)), ignored,
        new Issue(error, a.ToSourceFile().Ptr(), "a2", new TextRange(30, 31)));
      results.SetStageResults(b.ToSourceFile().Ptr(), "compile", new Issue(error, b.ToSourceFile().Ptr(), "b1", new TextRange(5, 6)));
      var configuration = swea.Get<SolutionAnalysisConfiguration>();
      // The analysis is enabled and loaded in both the configuration and the manager, so
      // navigation covers the whole solution.
      configuration.Enabled.Value = true;
      configuration.Loaded.Value = true;
      swea.Get<SolutionAnalysisManager>().Loaded = true;
      var next = new GotoNextErrorInSolutionAction();
      var previous = new GotoPrevErrorInSolutionAction();

      // The action is available before any editor is open.
      Assert.That(next.Update(swea.Context, new ActionPresentation(), null), Is.True);
      next.Execute(swea.Context, null);
      Assert.That(Place(editors), Is.EqualTo("A.cs:10"));
      next.Execute(swea.Context, null);
      Assert.That(Place(editors), Is.EqualTo("A.cs:30"), "warnings and ignored errors are passed over");
      next.Execute(swea.Context, null);
      Assert.That(Place(editors), Is.EqualTo("B.cs:5"));
      next.Execute(swea.Context, null);
      // From the last error it wraps to the first, and previous from the first goes back to the
      // last, B.cs:5.
      Assert.That(Place(editors), Is.EqualTo("A.cs:10"), "after the last error, the first");
      previous.Execute(swea.Context, null);
      Assert.That(Place(editors), Is.EqualTo("B.cs:5"));

      // With the analysis off, the errors of the file in the editor alone.
      configuration.Enabled.Value = false;
      // With the analysis off, previous searches only B, whose single error keeps the caret at 5.
      previous.Execute(swea.Context, null);
      Assert.That(Place(editors), Is.EqualTo("B.cs:5"));
    }
  }
}
