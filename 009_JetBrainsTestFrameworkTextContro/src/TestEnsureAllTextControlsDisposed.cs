/*
 * At test teardown, this checks whether any text controls are still registered as running. If some
 * are, it logs an error and tries to dispose them. If any remain registered after that attempt, it
 * clears the collection by force and logs a second error, so the registry ends up empty either
 * way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.TestFramework.Components;
using JetBrains.Util;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;

namespace JetBrains.TestFramework.TextControl
{
  [ShellComponent]
  public class TestEnsureAllTextControlsDisposed : ITearDown
  {
    private readonly RunningTextControls myRunningTextControls;
    [NotNull] private readonly ILogger myLogger;

    public TestEnsureAllTextControlsDisposed([NotNull] RunningTextControls runningTextControls, [NotNull] ILogger logger)
    {
      myRunningTextControls = runningTextControls ?? throw new ArgumentNullException(nameof(runningTextControls));
      myLogger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    void ITearDown.TearDown()
    {
      if (myRunningTextControls.TextControls.Count > 0)
      {
        myLogger.Error(new InvalidOperationException("The test failed to dispose some if its text controls."), ExceptionOrigin.ProductBug);

        // Catch keeps a disposal failure from escaping teardown, so the check below still runs.
        myLogger.Catch(CloseAllLeftovers);
      }

      if (myRunningTextControls.TextControls.Count > 0)
      {
        ((ICollection<ITextControl>) myRunningTextControls.TextControls).Clear();
        myLogger.Error(new InvalidOperationException("The test failed to dispose some if its text controls. When disposed by the teardown routine, the text controls failed to unregister."), ExceptionOrigin.ProductBug);
      }
    }

    /// <summary>
    /// Only TextControlImpl instances are disposed here. Any other kind stays registered and is
    /// cleared by the second check.
    /// </summary>
    protected virtual void CloseAllLeftovers()
    {
      myRunningTextControls.TextControls.OfType<TextControlImpl>().DisposeAll();
    }
  }
}
