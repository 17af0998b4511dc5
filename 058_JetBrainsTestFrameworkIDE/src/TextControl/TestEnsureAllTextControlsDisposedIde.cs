/*
 * Extends the shell-level check that text controls were disposed. After the base closes its
 * leftovers, it walks every solution manager and clears the test editor manager of each open
 * solution, so editors opened through that manager are dropped as well.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.TestFramework.IDE.EditorManager;
using JetBrains.TestFramework.TextControl;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.Util;

namespace JetBrains.TestFramework.IDE.TextControl
{
  [ShellComponent]
  public class TestEnsureAllTextControlsDisposedIde : TestEnsureAllTextControlsDisposed
  {
    [NotNull] private readonly IEnumerable<SolutionManagerBase> mySolutions;

    public TestEnsureAllTextControlsDisposedIde([NotNull] RunningTextControls runningTextControls,
      [NotNull] IEnumerable<SolutionManagerBase> solutions, [NotNull] ILogger logger) : base(
      runningTextControls, logger)
    {
      mySolutions = solutions ?? throw new ArgumentNullException(nameof(solutions));
    }

    protected override void CloseAllLeftovers()
    {
      base.CloseAllLeftovers();

      foreach (var solutionManagerBase in mySolutions)
      {
        var solution = solutionManagerBase.CurrentSolution;
        // Solution managers with no current solution have no editor manager to clear.
        if (solution == null)
          continue;

        solution.GetComponent<TestEditorManager>().TestCloseAllTextControls();
      }
    }
  }
}
