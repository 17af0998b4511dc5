/*
 * Builds button and toggle-button models, wraps each in its automation object and checks that the
 * automation mirrors the model. Its header, tooltip, shortcut, enabled state and execute command
 * follow the model, and executing drives the model back by raising the button action's click or
 * flipping the toggle's check.
 */
using JetBrains.Core;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Rider.Model;
using JetBrains.Rider.Model.UIAutomation;
using NUnit.Framework;

namespace JetBrains.Platform.UIInteractive.Ide.Controls.Tests
{
  [TestFixture]
  public class AutomationControlsTests
  {
    [Test]
    public void ButtonAutomationRunsTheModelsClickWhileTheButtonIsEnabled()
    {
      var clicks = 0;
      var label = new BeRichText(new RichTextModel("Apply"));
      // ShortcutIndex 1 picks the second character of "Apply", so the shortcut checked below is
      // 'p'.
      label.ShortcutIndex.Value = 1;
      var button = new BeButton(label, new BeButtonAction());
      button.Action.Click.Advise(Lifetime.Eternal, _ => clicks++);
      var automation = new BeExecutableButtonAutomation(button, Lifetime.Eternal, null);

      Assert.That(automation.Header.Value, Is.EqualTo("Apply"));
      Assert.That(automation.Shortcut.Value, Is.EqualTo('p'));
      automation.Execute.Execute(null);
      Assert.That(clicks, Is.EqualTo(1));

      // Disabling the model after the automation exists shows that the automation follows later
      // changes, not only the value it started with.
      button.Enabled.Value = false;
      Assert.That(automation.Execute.CanExecute(null), Is.False);
      Assert.That(automation.IsEnabled.Value, Is.False);
    }

    [Test]
    public void ButtonWithAnIconShowsItsTextAsTheTooltip()
    {
      var label = new BeRichText(new RichTextModel(""));
      label.Icon.Value = new Icon();
      var button = new BeButton(label, new BeButtonAction());
      button.Tooltip.Value = "Refresh";
      var automation = new BeExecutableButtonAutomation(button, Lifetime.Eternal, null);

      // With an icon and empty text, the header is null and the shortcut comes out as a space,
      // while the button's tooltip is carried over.
      Assert.That(automation.Header.Value, Is.Null);
      Assert.That(automation.ToolTip.Value, Is.EqualTo("Refresh"));
      Assert.That(automation.Shortcut.Value, Is.EqualTo(' '));
    }

    [Test]
    public void ToggleButtonAutomationTogglesTheModelsCheck()
    {
      var button = new BeToggleButton(new BeRichText(new RichTextModel("Wrap")));
      button.ControlId.Value = "wrap";
      var automation = new BeToggleButtonAutomation(button, Lifetime.Eternal, null);

      automation.Execute.Execute(null);
      Assert.That(button.IsChecked.Value, Is.True);
      // Setting the model directly, not through the automation, checks the flow from model to
      // automation as well.
      button.IsChecked.Value = false;
      Assert.That(automation.IsChecked.Value, Is.False);
    }

    [Test]
    public void LabelledButtonOfTheOlderModelFiresItsActionAndFollowsItsEnabledProperty()
    {
      var fired = 0;
      var action = new BeButtonAction();
      action.Click.Advise(Lifetime.Eternal, _ => fired++);
      var label = new BeRichText(new RichTextModel(string.Empty));
      label.Text.Value = new ModelRichText("Open");
      // Index 0 of "Open" gives 'O'. The text is set after construction, replacing the empty text
      // the model was made with.
      label.ShortcutIndex.Value = 0;
      var enabled = new RdProperty<bool> {Value = true};
      var automation = new BeButtonExecutableAutomation(label, action, Lifetime.Eternal, null, enabled, null);

      Assert.That(automation.Shortcut.Value, Is.EqualTo('O'));
      automation.Execute.Execute(null);
      Assert.That(fired, Is.EqualTo(1));
      enabled.Value = false;
      Assert.That(automation.IsEnabled.Value, Is.False);
      Assert.That(automation.Execute.CanExecute(null), Is.False);
    }
  }
}
