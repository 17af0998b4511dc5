using System.Windows;
using JetBrains.Application.Components;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using NUnit.Framework;

namespace JetBrains.Platform.UIInteractive.Ide.Controls.Tests
{
  [TestFixture]
  public class HostsTests
  {
    private static Window ourShownWindow;

    static HostsTests() =>
      EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent,
        new RoutedEventHandler((sender, _) => ourShownWindow = (Window) sender));

    [Test]
    public void BalloonShownAtTheCaretStaysTheModelsUntilItsPopupCloses()
    {
      var definition = new LifetimeDefinition();
      var model = AutomationControlsTests.StartHost(definition.Lifetime, "BalloonHost", out var container);
      var textControl = new TextControlImpl(new RunningTextControls(), new WindowModelImpl(), new Document("text", System.Text.Encoding.UTF8));
      container.GetComponent<ITextControlManager>().FocusedTextControl.Value = textControl;
      var balloon = new BeBalloon(new BeTextBox());

      model.CurrentBalloon.Value = balloon;
      Assert.That(model.CurrentBalloon.Value, Is.SameAs(balloon));

      definition.Terminate();
      Assert.That(model.CurrentBalloon.Value, Is.Null);
    }

    [Test]
    public void DialogShownInAWindowIsCancelledAndClosedWhenTheModelDropsIt()
    {
      using (var definition = new LifetimeDefinition())
      {
        var model = AutomationControlsTests.StartHost(definition.Lifetime, "DialogHost", out _);
        var dialog = new BeDialog(new BeTextBox(), "Rename");
        ourShownWindow = null;

        model.CurrentUIElement.Value = dialog;
        Assert.That(ourShownWindow?.Title, Is.EqualTo("Rename"));
        Assert.That(ourShownWindow.IsVisible, Is.True);

        model.CurrentUIElement.Value = null;
        Assert.That(dialog.Result.Value, Is.EqualTo(DialogResult.Cancel));
        Assert.That(ourShownWindow.IsVisible, Is.False);
      }
    }
  }
}
