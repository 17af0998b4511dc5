using System.Collections.Generic;
using System.IO;
using System.Windows;
using JetBrains.Application.Components;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Features.Web.Linters.Highlightings;
using JetBrains.MelbeTra.Features.Web.Linters.Intentions.Options;
using JetBrains.MelbeTra.Features.Web.Linters.LinterManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Options;
using JetBrains.PsiFeatures.Web.UIInteractive.Inspection.WebLinters;
using JetBrains.TextControl;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Tests
{
  public class LinterSeverityChangeWindowProviderTests
  {
    private sealed class SourceFile : IPsiSourceFile
    {
      public string DisplayName => "app.js";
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

    // The linters' manager writes a rule's severity to the linter's configuration.
    private sealed class LinterManager : ILinterManager
    {
      public readonly List<(IPsiSourceFile File, string Problem, Severity Severity)> Configured = new List<(IPsiSourceFile, string, Severity)>();

      public void ConfigureRule(IPsiSourceFile sourceFile, string problem, Severity severity) => Configured.Add((sourceFile, problem, severity));
    }

    // What the user does in the severity dialog once it is shown: a choice, then OK (true) or Cancel (false).
    private static Severity? ourChoice;
    private static bool ourOk;
    private static string ourTitle;

    static LinterSeverityChangeWindowProviderTests() =>
      EventManager.RegisterClassHandler(typeof(ChangeInspectionSeverityDialog), FrameworkElement.LoadedEvent, new RoutedEventHandler((sender, _) =>
      {
        var dialog = (ChangeInspectionSeverityDialog) sender;
        ourTitle = dialog.SeverityOptionsTitle;
        if (ourChoice != null)
          dialog.Severity = ourChoice.Value;
        dialog.DialogResult = ourOk;
      }));

    [TestCase(Severity.SUGGESTION, true, Severity.ERROR, ExpectedResult = true)]
    [TestCase(Severity.WARNING, true, Severity.WARNING, ExpectedResult = false)]
    [TestCase(Severity.SUGGESTION, false, Severity.ERROR, ExpectedResult = false)]
    public bool TheRuleTakesTheSeverityTheUserChangedItTo(Severity severity, bool ok, Severity choice)
    {
      var lifetime = new LifetimeDefinition();
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "web.sln")), null, null, null, null);
      var container = new ComponentContainer(lifetime.Lifetime, "Solution").Register(new ShellLocks()).Register(new SolutionLifetimes(lifetime.Lifetime));
      SolutionModelEx.AttachComponentContainer(solution, container);
      var provider = (ILinterSeverityChangeWindowProvider) container.Create(typeof(WpfLinterSeverityChangeWindowProvider));
      var file = new SourceFile();
      var manager = new LinterManager();
      (ourChoice, ourOk, ourTitle) = (choice, ok, null);

      // The bulb action of a linter's highlighting asks the provider for the rule's new severity.
      provider.ShowSeverityWindow(file, new UIApplication(), solution, new TextControl(), manager,
        new LinterHighlightingBase("no-unused-vars", severity, "Configure severity of 'no-unused-vars'"));
      lifetime.Terminate();

      Assert.That(ourTitle, Is.EqualTo("Configure severity of 'no-unused-vars':"));
      if (manager.Configured.Count == 0)
        return false;
      Assert.That(manager.Configured, Is.EqualTo(new[] {((IPsiSourceFile) file, "no-unused-vars", choice)}));
      return true;
    }
  }
}
