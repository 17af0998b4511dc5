// Stand-in for the product's finder of the next or previous issue to go to (an engine part, not rebuilt), from the place
// of the data context: the project file, and the caret of its text control.
using System;
using JetBrains.Application.DataContext;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.TextControl;
using JetBrains.TextControl.DataContext;

namespace JetBrains.MelbeTra.Daemon.Impl.NextPrevActions
{
  public abstract class NextPrevHandler
  {
    protected NextPrevHandler(Lifetime lifetime, ISolution solution, IDataContext dataContext)
    {
      Lifetime = lifetime;
      Solution = solution;
      CurrentFile = (dataContext.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENT) as IProjectFile).ToSourceFile();
      CaretOffset = dataContext.GetData(TextControlDataConstants.TEXT_CONTROL)?.Caret.Offset() ?? -1;
    }

    protected Lifetime Lifetime { get; }
    protected ISolution Solution { get; }

    /// <summary>The file where the search starts; null when the context has none.</summary>
    protected IPsiSourceFile CurrentFile { get; }

    /// <summary>The caret's offset in the current file; -1 when there is no text control.</summary>
    public int CaretOffset { get; }

    /// <summary>Raised when a search that had to wait can be tried again.</summary>
    public event EventHandler CanTryAgain;

    protected void OnCanTryAgain() => CanTryAgain?.Invoke(this, EventArgs.Empty);

    /// <summary>False while the results aren't there yet; otherwise true, with the file and offset to go to (no file
    /// when there is no target; offset -1 for the file as a whole).</summary>
    public abstract bool FindTarget(out IProjectFile projectFile, out int offset, out IPsiSourceFile sourceFile);

    protected static bool Found(IIssue issue, out IProjectFile projectFile, out int offset, out IPsiSourceFile sourceFile)
    {
      sourceFile = issue?.File.File;
      projectFile = sourceFile.ToProjectFile();
      offset = issue?.NavigationOffset ?? -1;
      return true;
    }
  }
}
