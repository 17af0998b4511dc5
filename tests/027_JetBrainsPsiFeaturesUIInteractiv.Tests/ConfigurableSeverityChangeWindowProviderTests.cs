using System.IO;
using System.Windows;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Intentions.Options;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Options;
using JetBrains.TextControl;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class ConfigurableSeverityChangeWindowProviderTests
  {
    private sealed class SourceFile : IPsiSourceFile
    {
      public string DisplayName => "Program.cs";
      public IPsiModule PsiModule => null;
      public IProjectFile ProjectFile => null;
      public bool IsValid() => true;
    }

    private sealed class UIApplication : IUIApplicationSimple
    {
      public IMainWindow MainWindow => null;
    }

    private sealed class TextControl : ITextControl
    {
      public ITextControlWindow Window => null;
      public JetBrains.DataFlow.IProperty<JetBrains.TextControl.ErrorStripe.ErrorStripeIndicatorState> ErrorStripeIndicatorState => null;
    }

    // What the dialog shows once it is open, and what the user does in it: a choice, then OK.
    private static (Severity Severity, string Title, bool CanBeError) ourShown;
    private static Severity ourChoice;

    static ConfigurableSeverityChangeWindowProviderTests() =>
      EventManager.RegisterClassHandler(typeof(ChangeInspectionSeverityDialog), FrameworkElement.LoadedEvent, new RoutedEventHandler((sender, _) =>
      {
        var dialog = (ChangeInspectionSeverityDialog) sender;
        ourShown = (dialog.Severity, dialog.SeverityOptionsTitle, dialog.CanBeError);
        dialog.Severity = ourChoice;
        dialog.DialogResult = true;
      }));

    /// <summary>
    /// The inspection's window shows its severity in the file's settings under its title, with no error offered to an
    /// inspection of the solution-wide analysis, and the severity chosen on OK is the file's.
    /// </summary>
    [Test]
    public void TheSeverityChosenOnOkIsSavedInTheFilesSettings()
    {
      using var lifetime = new LifetimeDefinition();
      var settings = new SettingsStore();
      Shell.Start(new ComponentContainer(lifetime.Lifetime, "Shell").Register(settings));
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "severity.sln")), null, null, null, null);
      var container = new ComponentContainer(lifetime.Lifetime, "Solution").Register(settings).Register(new ShellLocks())
        .Register(new SolutionLifetimes(lifetime.Lifetime));
      SolutionModelEx.AttachComponentContainer(solution, container);
      var provider = (IConfigurableSeverityChangeWindowProvider) container.Create(typeof(WpfConfigurableSeverityChangeWindowProvider));
      var manager = new HighlightingSettingsManager(new[]
        {new ConfigurableSeverityItem("UnusedVariable", "Unused local variable", Severity.WARNING, SolutionAnalysisMode.On)});
      var file = new SourceFile();
      ourChoice = Severity.HINT;

      provider.ShowSeverityWindow(manager, file, "UnusedVariable", new UIApplication(), solution, new TextControl());

      Assert.That(ourShown, Is.EqualTo((Severity.WARNING, "Unused local variable:", false)));
      Assert.That(manager.GetConfigurableSeverity("UnusedVariable", file, file.GetLazySettingsStoreWithEditorConfig(solution)),
        Is.EqualTo(Severity.HINT));
    }
  }
}
