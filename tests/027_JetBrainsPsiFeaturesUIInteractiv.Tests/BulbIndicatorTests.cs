using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Intentions.Bulbs;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Bulb;
using JetBrains.TextControl;
using JetBrains.TextControl.GutterMargin;
using JetBrains.TextControl.JetActionMargin;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class BulbIndicatorTests
  {
    private sealed class Settings : IBulbIndicatorSettings
    {
      public ContextActionsIndication Kind = ContextActionsIndication.Popup;
      public ContextActionsIndication GetContextActionsIndicationKind() => Kind;
    }

    private sealed class Margin : IJetActionEditorMarginBehavior
    {
      public bool Shown;
      public bool IsGutterMarginEnabledAndNotSuppressed(ITextControl textControl) => Shown;
      public PopupWindowContextSource TryGetPopupWindowContext(ITextControl textControl, DocOffsetAndVirtual position) => null;
    }

    private sealed class Hooks : IWindowsHookManager
    {
    }

    private sealed class MainWindow : IMainWindow
    {
      public IWin32Window GetPrimaryWindow() => null;
    }

    private sealed class TextControl : ITextControl
    {
      public ITextControlWindow Window => null;
      public JetBrains.DataFlow.IProperty<JetBrains.TextControl.ErrorStripe.ErrorStripeIndicatorState> ErrorStripeIndicatorState => null;
    }

    private static ComponentContainer Container(Lifetime lifetime, params object[] components)
    {
      var container = new ComponentContainer(lifetime, "Solution");
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "bulb.sln")), null, null, null, null);
      foreach (var component in new object[] {solution, new ShellLocks(), new ActionManager(), new LightTheming(), new Hooks(), new BulbItems(), new BulbMenuComponent()}
                 .Concat(components))
        container.Register(component);
      return container;
    }

    private static IntentionsBulbItems Items(params string[] texts)
    {
      var items = new IntentionsBulbItems();
      foreach (var text in texts)
        items.Items.Add(text);
      return items;
    }

    [Test]
    public void TheControllerShowsTheHintWhenItemsAreReadyAndRunsTheBulbOnTheShortcut()
    {
      var lifetime = new LifetimeDefinition();
      var settings = new Settings();
      var controller = (BulbIndicatorController) Container(lifetime.Lifetime, settings, new Margin()).Create(typeof(BulbIndicatorController));
      var textControl = new TextControl();
      var ready = new BulbItemsReadyState(textControl, Items("Convert to auto-property"));

      Assert.That(controller.IsEnabled(textControl), Is.True, "the gutter's bulb is not shown");
      Assert.That(controller.Execute(new DataContexts().Empty, ready), Is.False, "nothing is shown yet");

      controller.OnItemsReady(ready);
      var indicator = (BulbIndicator) typeof(BulbIndicatorController).GetField("myBulbIndicator", BindingFlags.NonPublic | BindingFlags.Instance)
        .GetValue(controller);
      Assert.That(indicator.IsShown, Is.True);
      Assert.That(controller.Execute(new DataContexts().Empty, ready), Is.True);
      Assert.That(indicator.RunCount, Is.EqualTo(1));

      // Items that hold nothing leave the shortcut to other handlers.
      Assert.That(controller.Execute(new DataContexts().Empty, new BulbItemsReadyState(textControl, Items())), Is.False);
      lifetime.Terminate();
    }

    [Test]
    public void TheControllerTakesOverOnlyWhereTheGutterCannotIndicate()
    {
      var lifetime = new LifetimeDefinition();
      var settings = new Settings {Kind = ContextActionsIndication.Gutter};
      var margin = new Margin {Shown = true};
      var controller = (BulbIndicatorController) Container(lifetime.Lifetime, settings, margin).Create(typeof(BulbIndicatorController));

      Assert.That(controller.IsEnabled(new TextControl()), Is.False);
      margin.Shown = false;
      Assert.That(controller.IsEnabled(new TextControl()), Is.True);
      margin.Shown = true;
      settings.Kind = ContextActionsIndication.NoIndication;
      Assert.That(controller.IsEnabled(new TextControl()), Is.True);
      lifetime.Terminate();
    }

    [Test]
    public void AHintShownOnlyWhenAskedForAppearsOnTheShortcut()
    {
      var lifetime = new LifetimeDefinition();
      var settings = new Settings {Kind = ContextActionsIndication.DelayedLooseWhenEditing};
      var controller = (BulbIndicatorController) Container(lifetime.Lifetime, settings, new Margin()).Create(typeof(BulbIndicatorController));
      var ready = new BulbItemsReadyState(new TextControl(), Items("Inline variable"));

      controller.OnItemsReady(ready);
      var indicator = (BulbIndicator) typeof(BulbIndicatorController).GetField("myBulbIndicator", BindingFlags.NonPublic | BindingFlags.Instance)
        .GetValue(controller);
      Assert.That(indicator.IsShown, Is.False);
      Assert.That(controller.Execute(new DataContexts().Empty, ready), Is.True);
      Assert.That(indicator.IsShown, Is.True);
      lifetime.Terminate();
    }

    [Test]
    public void ThePopupHintShowsTheTextAndRunsTheBulbWhenClickedAfterHidingItself()
    {
      var lifetime = new LifetimeDefinition();
      var executed = 0;
      var viewModel = new PopupIndicatorViewModel(Lifetime.Define(lifetime.Lifetime), new BulbIndicatorContext(null, new TextControl(), default(DocumentRange)),
        "Convert to auto-property", null, () => executed++);

      // The view registry makes the view of the view model with the shell's components.
      var type = typeof(BulbIndicatorController).Assembly.GetType("JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Bulb.PopupIndicator");
      var popup = (Form) Container(lifetime.Lifetime, viewModel, new MainWindow()).Create(type);
      popup.Show();
      Assert.That(popup.Visible, Is.True);

      using (var gc = GraphicsContainers.FromControl(popup))
      {
        var size = ((IndicatorFormBase) popup).GetDesiredSize(gc, new Size(1000, 100));
        var textWidth = TextRenderer.MeasureText(gc.Graphics, "Convert to auto-property", popup.Font).Width;
        Assert.That(size.Width, Is.GreaterThan(textWidth / 2));
        Assert.That(((IndicatorFormBase) popup).GetDesiredSize(gc, new Size(20, 5)), Is.EqualTo(new Size(20, 5)));
      }

      type.GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(popup, new object[] {new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)});
      Assert.That(executed, Is.EqualTo(0), "the bulb runs from the queue");
      JetDispatcher.Run(() => executed == 0, TimeSpan.FromSeconds(5));
      Assert.That(executed, Is.EqualTo(1));
      Assert.That(popup.Visible, Is.False);
      lifetime.Terminate();
      popup.Dispose();
    }
  }
}
