using System.Linq;
using JetBrains.Application.CommandProcessing;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Wire;
using JetBrains.Platform.VisualStudio.Protocol.Backend.TextControl.GrayCodeCompletion;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class TextControlTests
  {
    /// <summary>
    /// The gray code completion's settings reach the IDE over the protocol as the settings have them, and the IDE's
    /// clearing of the Shift+Tab hint is stored back in the settings.
    /// </summary>
    [Test]
    public void TheGrayCompletionsSettingsFlowToTheIdeAndTheHintBack()
    {
      using (var ends = new ShellEnds())
      {
        var settings = new SettingsStore();
        settings.SetValue((GrayCodeCompletionSettings key) => key.IsExperimentalCompletionEnabled, true);
        var container = BackendShell.Create(ends).Register(settings);
        container.Get<IGrayCodeCompletionBackendToVisualStudioInterop>();
        var ide = ends.Frontend.ActivateBindProxy<IGrayCodeCompletionBackendToVisualStudioInterop>(ends.Lifetime);

        ShellEnds.WaitFor(() => ide.IsExperimentalCompletionEnabled.HasValue && ide.ShiftTabHintShouldBeShown.HasValue,
          "the settings did not reach the IDE");
        Assert.That(ide.IsExperimentalCompletionEnabled.Value, Is.True);
        Assert.That(ide.ShiftTabHintShouldBeShown.Value, Is.True);

        ide.ShiftTabHintShouldBeShown.Value = false;
        ShellEnds.WaitFor(() => !settings.GetValue((GrayCodeCompletionSettings key) => key.ShiftTabHintShouldBeShown),
          "the hint's setting was not stored");
      }
    }

    /// <summary>
    /// While a batch change of the command processor runs, each visible text control stands under an update cookie of
    /// the batch's name, one shown meanwhile too; when the batch ends the cookies go.
    /// </summary>
    [Test]
    public void TheVisibleTextControlsAreUpdatedOnceABatchChangeEnds()
    {
      using (var lifetime = new LifetimeDefinition())
      {
        var processor = new StandaloneCommandProcessor();
        var running = new RunningTextControls();
        var manager = new TextControlManager(running);
        var first = manager.CreateTextControl<ITextControl>(new CreateParams(lifetime.Lifetime, new Document("one", System.Text.Encoding.UTF8), null));
        var shell = new ComponentContainer(lifetime.Lifetime, "Shell").Register(processor).Register(new TextControlProperties(running));
        shell.Create(typeof(FrontToBackWireInterop).Assembly.GetType(
          "JetBrains.Platform.VisualStudio.Backend.TextControl.VsTextControlUpdateCookieOnBatchChange", true));

        processor.CurrentBatchChangeName.Value = "Reformat";
        var second = manager.CreateTextControl<ITextControl>(new CreateParams(lifetime.Lifetime, new Document("two", System.Text.Encoding.UTF8), null));
        Assert.That(first.UpdateCookies, Is.EqualTo(new[] {"Reformat"}));
        Assert.That(second.UpdateCookies, Is.EqualTo(new[] {"Reformat"}));

        processor.CurrentBatchChangeName.Value = null;
        Assert.That(first.UpdateCookies.Concat(second.UpdateCookies), Is.Empty);
      }
    }
  }
}
