using System.Linq;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Components.UIApplication;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Core;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.UIInteractive.Ide.Controls.Utils;
using JetBrains.Rider.Model;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.Platform.UIInteractive.Ide.Controls.Tests
{
  [TestFixture]
  public class AutomationControlsTests
  {
    private sealed class Tooltips : ITooltipManager
    {
    }

    /// <summary>The shell's container makes the part's shell component of the name, with the IDE's model and services.</summary>
    internal static UIAutomationInteractionModel StartHost(Lifetime lifetime, string hostName) => StartHost(lifetime, hostName, out _);

    internal static UIAutomationInteractionModel StartHost(Lifetime lifetime, string hostName, out ComponentContainer container)
    {
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(IWpfUIEnvZone));
      var model = new UIAutomationInteractionModel();
      var locks = new ShellLocks();
      container = new ComponentContainer(lifetime, "Shell").RegisterCatalog<ShellComponentAttribute>(new ShellPartCatalogSet(catalog));
      container.Register(model).Register(locks).Register(new DataContexts()).Register(new PopupWindowManager()).Register(new Tooltips())
        .Register(new UIApplication(locks, LightTheming.Instance, new UIApplicationMainWindow()));
      var host = catalog.PartTypes.Single(type => type.Name == hostName && type.Assembly == typeof(NewLinesConverter).Assembly);
      var hosts = (System.Collections.IEnumerable) typeof(ComponentContainer).GetMethod(nameof(ComponentContainer.GetComponents))
        .MakeGenericMethod(host).Invoke(container, null);
      Assert.That(hosts.Cast<object>().Count(), Is.EqualTo(1));
      return model;
    }

    [Test]
    public void PopupShownForTheModelIsBoundUntilItClosesAndThenLeavesTheModel()
    {
      using (var definition = new LifetimeDefinition())
      {
        var model = StartHost(definition.Lifetime, "WpfPopupHost");
        var popup = new BePopup(new BeTextBox(), new BeTextRange(3, 7));
        model.CurrentPopup.Value = popup;
        Assert.That(popup.IsBound, Is.True);

        popup.IsClosed.Value = true;
        Assert.That(model.CurrentPopup.Value, Is.Null);
        Assert.That(popup.IsBound, Is.False);
      }
    }

    [Test]
    public void NextPopupClosesTheOneBefore()
    {
      using (var definition = new LifetimeDefinition())
      {
        var model = StartHost(definition.Lifetime, "WpfPopupHost");
        var first = new BePopup(new BeTextBox(), new BeTextRange(0, 1));
        var second = new BePopup(new BeTextBox(), new BeTextRange(1, 2));
        model.CurrentPopup.Value = first;
        model.CurrentPopup.Value = second;
        Assert.That(first.IsBound, Is.False);
        Assert.That(second.IsBound, Is.True);
      }
    }

    [Test]
    public void ButtonAutomationRunsTheModelsClickWhileTheButtonIsEnabled()
    {
      var clicks = 0;
      var label = new BeRichText(new RichTextModel("Apply"));
      label.ShortcutIndex.Value = 1;
      var button = new BeButton(label, new BeButtonAction());
      button.Action.Click.Advise(Lifetime.Eternal, _ => clicks++);
      var automation = new BeExecutableButtonAutomation(button, Lifetime.Eternal, null);

      Assert.That(automation.Header.Value, Is.EqualTo("Apply"));
      Assert.That(automation.Shortcut.Value, Is.EqualTo('p'));
      automation.Execute.Execute(null);
      Assert.That(clicks, Is.EqualTo(1));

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

    [Test]
    public void ContentMarginLeavesAGapOnlyBetweenAnIconAndItsText()
    {
      var converter = new ContentMarginConverter();
      var label = new BeRichText(new RichTextModel("Name"));
      label.Text.Value = new ModelRichText("Name");
      Assert.That(converter.Convert(label, typeof(string), null, null), Is.EqualTo("0"));
      label.Icon.Value = new Icon();
      Assert.That(converter.Convert(label, typeof(string), null, null), Is.EqualTo("1,0,3,0"));
      Assert.That(converter.Convert("not a label", typeof(string), null, null), Is.Null);
    }
  }
}
