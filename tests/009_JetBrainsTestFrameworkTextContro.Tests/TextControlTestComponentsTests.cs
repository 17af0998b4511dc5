/*
 * Starts the text control test shell through TestEnvironmentAssembly with the zone interface
 * declared here, then works on components taken from that shell. One test drives the shell's
 * teardowns against leftover text controls and a control that cannot be unregistered, and reads
 * the exceptions they log. The others check focus tracking across text control windows, and that
 * the gutter margin's enabled state follows its setting in the store.
 */
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Application.Zones;
using JetBrains.TestFramework.Components;
using JetBrains.TestFramework.Utils;
using JetBrains.TextControl;
using JetBrains.TextControl.GutterMargin;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace JetBrains.TestFramework.TextControl.Tests
{
  /// <summary>The test shell of the text control's tests.</summary>
  public interface ITextControlTestsEnvZone : ITestsEnvZone, ITextControlsZone
  {
  }

  /// <summary>The text control components of the test shell, made by the test environment's shell container.</summary>
  [TestFixture]
  public class TextControlTestComponentsTests : TestEnvironmentAssembly<ITextControlTestsEnvZone>
  {
    /// <summary>A text control that stays registered when disposed.</summary>
    private sealed class StuckTextControl : ITextControl
    {
      /// <summary>
      /// Each instance gets a window model of its own, and the error stripe state is left null.
      /// </summary>
      public ITextControlWindow Window { get; } = new WindowModelImpl();
      public JetBrains.DataFlow.IProperty<JetBrains.TextControl.ErrorStripe.ErrorStripeIndicatorState> ErrorStripeIndicatorState => null;
    }

    [Test]
    public void TheTeardownDisposesTheTextControlsATestLeftAndReportsThem()
    {
      // The cast gives access to Create, which builds the teardown component from the shell's
      // container.
      var shell = (ComponentContainer) WaitForStartedTestShell();
      var running = shell.GetComponent<RunningTextControls>();
      // The teardowns of the shell's components, as a test's run makes them.
      var tearDowns = (TearDownComponents) shell.Create(typeof(TearDownComponents));
      using (var trap = new TestLoggerListener())
      {
        // With no text controls left over, a teardown logs nothing; this sets the baseline for the
        // two steps below.
        tearDowns.TearDownUnguarded();
        Assert.That(trap.RecycleLoggedExceptions().Exceptions, Is.Empty);

        // Two text controls are created against the running list and never disposed, as a test
        // that forgets them would leave them.
        new TextControlImpl(running, new WindowModelImpl());
        new TextControlImpl(running, new WindowModelImpl());
        tearDowns.TearDownUnguarded();
        // The teardown empties the list and reports both leftovers in exactly one logged
        // exception.
        Assert.That(running.TextControls, Is.Empty);
        Assert.That(trap.RecycleLoggedExceptions().Exceptions.Select(e => e.Message), Has.One.Contains("failed to dispose some if its text controls."));

        // Added straight to the list, yet the teardown still empties it and logs that it failed to
        // unregister the control.
        running.TextControls.Add(new StuckTextControl());
        tearDowns.TearDownUnguarded();
        Assert.That(running.TextControls, Is.Empty);
        Assert.That(trap.RecycleLoggedExceptions().Exceptions.Select(e => e.Message), Has.Some.Contains("failed to unregister"));
      }
    }

    [Test]
    public void FocusingATextControlsWindowGivesItTheFocusAndTakesItFromTheOthers()
    {
      Lifetime.Using(lifetime =>
      {
        var running = WaitForStartedTestShell().GetComponent<RunningTextControls>();
        var first = new TextControlImpl(running, new WindowModelImpl());
        var second = new TextControlImpl(running, new WindowModelImpl());

        first.Window.Focus();
        // Focusing one window marks it focused and clears the other window's flag.
        Assert.That(((WindowModelImpl) first.Window).IsFocused.Value && !((WindowModelImpl) second.Window).IsFocused.Value);
        second.Window.Focus();
        Assert.That(!((WindowModelImpl) first.Window).IsFocused.Value && ((WindowModelImpl) second.Window).IsFocused.Value);

        second.Dispose();
        first.Window.Focus();
        // Once the second control is disposed, focusing the first no longer clears the second
        // window's flag, which stays true.
        Assert.That(((WindowModelImpl) second.Window).IsFocused.Value, "a disposed text control's window is no longer followed");
        first.Dispose();
      });
    }

    [Test]
    public void TheGutterMarginFollowsItsSetting()
    {
      Lifetime.Using(lifetime =>
      {
        var shell = WaitForStartedTestShell();
        var store = shell.GetComponent<SettingsStore>();
        var component = shell.GetComponent<GutterMarginTestComponent>();
        // The returned property lives for the given lifetime and must start true, with the
        // component applicable.
        var enabled = component.IsEnabled(lifetime, ContextRange.ApplicationWide);
        Assert.That(component.IsApplicable() && enabled.Value);
        store.SetValue((GutterMarginSettingsKey key) => key.UseGutterMargin, false);
        // Writing false to the setting updates the same property at once, without asking the
        // component again.
        Assert.That(enabled.Value, Is.False);
      });
    }
  }
}
