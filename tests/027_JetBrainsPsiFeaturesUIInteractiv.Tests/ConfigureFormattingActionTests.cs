using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Help;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Bulbs;
using JetBrains.MelbeTra.Feature.Services.ContextActions;
using JetBrains.MelbeTra.Intentions.Formatting;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Formatting;
using JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Formatting.View;
using JetBrains.TextControl;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class ConfigureFormattingActionTests
  {
    private sealed class Branding : IWindowBranding
    {
      public string ProductDisplayName => "Product";
      public IProperty<System.Drawing.Icon> WindowIcon { get; } = new Property<System.Drawing.Icon>("WindowIcon");
      public string MakeWindowCaption(string caption) => caption + " - Product";
    }

    private sealed class TextControl : ITextControl
    {
      public ITextControlWindow Window => null;
      public IProperty<JetBrains.TextControl.ErrorStripe.ErrorStripeIndicatorState> ErrorStripeIndicatorState => null;
    }

    // What the dialog shows once it is open, and the button the user presses in it.
    private static (ConfigureFormatDialog Dialog, object Content, InplaceFormatHighlightingRequest Highlighted) ourShown;
    private static string ourButton;

    static ConfigureFormattingActionTests() =>
      EventManager.RegisterClassHandler(typeof(ConfigureFormatDialog), FrameworkElement.LoadedEvent, new RoutedEventHandler((sender, _) =>
      {
        var dialog = (ConfigureFormatDialog) sender;
        var panel = (DockPanel) dialog.Content;
        ourShown = (dialog, panel.Children.OfType<ContentPresenter>().Single().Content, InplaceFormatHighlightingManager.Instance.Current);
        var button = panel.Children.OfType<StackPanel>().Single().Children.OfType<Button>().Single(b => (string) b.Content == ourButton);
        button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
      }));

    /// <summary>
    /// The bulb action that the shell's provider makes highlights the range while it shows the formatting settings'
    /// dialog of the view model made for the range; the dialog's buttons close it with the view model's commands.
    /// </summary>
    [Test]
    public void TheActionShowsTheDialogOverTheHighlightedRangeAndItsButtonsCloseIt()
    {
      using var lifetime = new LifetimeDefinition();
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "format.sln")), null, null, null, null);
      SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(lifetime.Lifetime, "Solution").Register(new ShellLocks()));
      var shell = new ComponentContainer(lifetime.Lifetime, "Shell").Register(new Branding()).Register(new HelpSystem());
      var provider = (IConfigureFormatingActionProvider) shell.Create(
        typeof(ConfigureFormatDialog).Assembly.GetType("JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Formatting.WpfConfigureFormattingActionProvider"));
      var textControl = new TextControl();
      var range = new DocumentRange(null, new TextRange(4, 20));
      var action = provider.CreateBulbAction(new LanguageIndependentContextActionDataProvider(solution, textControl, null, range));

      foreach (var (button, result) in new[] {("Save", true), ("Cancel", false), ("Save To Comments", true)})
      {
        ourButton = button;
        ourShown = default;
        action.Execute(solution, textControl);

        Assert.That(ourShown.Dialog.Title, Is.EqualTo("Configure Format - Product"));
        Assert.That(ourShown.Dialog.DialogResult, Is.EqualTo(result), button);
        var viewModel = (ConfigureFormatViewModel) ourShown.Content;
        Assert.That(((DocumentRangeBoundCodeFormatter) viewModel.Context).Range, Is.EqualTo(range));
        Assert.That(ourShown.Highlighted.Range, Is.EqualTo(range));
        Assert.That(InplaceFormatHighlightingManager.Instance.Current, Is.Null, "the highlighting ends with the dialog");
      }
    }
  }
}
