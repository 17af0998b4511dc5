using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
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
  /// <summary>The text control components of the test shell.</summary>
  [TestFixture]
  public class TextControlTestComponentsTests
  {
    /// <summary>A text control that stays registered when disposed.</summary>
    private sealed class StuckTextControl : ITextControl
    {
      public ITextControlWindow Window { get; } = new WindowModelImpl();
      public JetBrains.DataFlow.IProperty<JetBrains.TextControl.ErrorStripe.ErrorStripeIndicatorState> ErrorStripeIndicatorState => null;
    }

    [Test]
    public void TheTeardownDisposesTheTextControlsATestLeftAndReportsThem()
    {
      var running = new RunningTextControls();
      // The teardowns run after each test for as long as the shell lives, which this test does not end.
      var tearDowns = new TearDownComponents(new LifetimeDefinition().Lifetime,
        new ITearDown[] {new TestEnsureAllTextControlsDisposed(running, Logger.GetLogger("Test"))}, new IObsoleteTearDown[0], new IFixtureTearDown[0],
        new ShellLocks());
      using (var trap = new TestLoggerListener())
      {
        tearDowns.TearDownUnguarded();
        Assert.That(trap.RecycleLoggedExceptions().Exceptions, Is.Empty);

        new TextControlImpl(running, new WindowModelImpl());
        new TextControlImpl(running, new WindowModelImpl());
        tearDowns.TearDownUnguarded();
        Assert.That(running.TextControls, Is.Empty);
        Assert.That(trap.RecycleLoggedExceptions().Exceptions.Select(e => e.Message), Has.One.Contains("failed to dispose some if its text controls."));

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
        var running = new RunningTextControls();
        new TestTextControlFocusSupport(lifetime, running);
        var first = new TextControlImpl(running, new WindowModelImpl());
        var second = new TextControlImpl(running, new WindowModelImpl());

        first.Window.Focus();
        Assert.That(((WindowModelImpl) first.Window).IsFocused.Value && !((WindowModelImpl) second.Window).IsFocused.Value);
        second.Window.Focus();
        Assert.That(!((WindowModelImpl) first.Window).IsFocused.Value && ((WindowModelImpl) second.Window).IsFocused.Value);

        second.Dispose();
        first.Window.Focus();
        Assert.That(((WindowModelImpl) second.Window).IsFocused.Value, "a disposed text control's window is no longer followed");
      });
    }

    [Test]
    public void TheGutterMarginFollowsItsSetting()
    {
      Lifetime.Using(lifetime =>
      {
        var store = new SettingsStore();
        var component = new GutterMarginTestComponent(store, lifetime);
        var enabled = component.IsEnabled(lifetime, ContextRange.ApplicationWide);
        Assert.That(component.IsApplicable() && enabled.Value);
        store.SetValue((GutterMarginSettingsKey key) => key.UseGutterMargin, false);
        Assert.That(enabled.Value, Is.False);
      });
    }
  }
}
