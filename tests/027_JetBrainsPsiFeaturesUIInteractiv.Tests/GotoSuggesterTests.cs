/*
 * Tests GotoSuggester as the feature suggestions' host would load it. Ide builds a shell container
 * with settings, usage statistics, menu, action and text control components and the find dialog,
 * then starts the shell and attaches a solution. It copies the assembly holding GotoSuggester into
 * a temporary folder and catalogs that folder, so exactly one IFeatureSuggester is found and
 * subscribed in the default mode. Searches set on the find dialog's SearchParameters then drive
 * the suggestion property. Enough counted searches raise a notification; accepting it cancels the
 * search and opens a go-to menu with the term. A go-to action run in the meantime ends the
 * notification instead.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.IDE.FeatureSuggestion;
using JetBrains.IDE.TextSearch;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Settings;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Navigation.FeatureSuggestion;
using JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.UI.Controls.GotoByName;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class GotoSuggesterTests
  {
    /// <summary>
    /// Acts as UI application and main window; its primary window is null.
    /// </summary>
    private sealed class UIApplication : IUIApplication, IMainWindow
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
      public IWin32Window GetPrimaryWindow() => null;
    }

    /// <summary>
    /// A popup window context for the solution whose Source is null.
    /// </summary>
    private sealed class PopupContext : IMainWindowPopupWindowContext
    {
      public PopupWindowContextSource Source => null;
    }

    /// <summary>The host's find dialog: the searches it runs, and whether the running one was cancelled.</summary>
    public sealed class FindDialog : ITextSearchTracker
    {
      public IProperty<bool> IsEnabled { get; } = new Property<bool>("FindDialog.IsEnabled");
      public IProperty<TextSearchParameters> SearchParameters { get; } = new Property<TextSearchParameters>("FindDialog.SearchParameters");
      /// <summary>
      /// Counts CancelSearch calls; accepting a suggestion raises it by one.
      /// </summary>
      public int Cancelled;
      public void CancelSearch() => Cancelled++;
    }

    /// <summary>The IDE with the suggester made by the feature suggestions' host, in its mode, from the mark of its class.</summary>
    private sealed class Ide : System.IDisposable
    {
      private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();
      public readonly FindDialog Find = new FindDialog();
      public readonly GotoByNameMenuComponent Menus = new GotoByNameMenuComponent();
      public readonly ActionManager Actions = new ActionManager();
      public readonly ActionEvents Events = new ActionEvents();
      /// <summary>
      /// Assigned from the subscription made in the constructor; it holds the current suggestion,
      /// or null when there is none.
      /// </summary>
      public readonly IProperty<IFeatureSuggestion> Suggestion;

      public Ide(int threshold)
      {
        var lifetime = myLifetime.Lifetime;
        var application = new UIApplication();
        var settings = new SettingsStore();
        // threshold becomes the number of counted searches needed before a suggestion appears; the
        // next setting turns Go to Everything off.
        settings.SetValue((GoToSuggesterSettings s) => s.SearchCountThreshold, threshold);
        settings.SetValue((SearchAndNavigationSettings key) => key.EnableGotoEverything, false);
        // The find dialog is registered in the shell, which the suggesters' container is chained
        // to below.
        var shell = new ComponentContainer(lifetime, "Shell").Register(application).Register(application.ShellLocks)
          .Register(settings).Register(new Application.ActivityTrackingNew.UsageStatistics()).Register(Menus).Register(Actions).Register(Actions.DataContexts)
          .Register(Events).Register(new JetBrains.TextControl.WinFormsImpl.TextControlManager(new RunningTextControls())).Register(Find);
        Shell.Start(shell);
        var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "suggest.sln")), null, null, null, null);
        SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(lifetime, "Solution")
          .Register(application.ShellLocks).Register(new PopupContext()).Register(new SolutionLifetimes(lifetime)));
        // These data rules let code working from a data context reach the solution and the shell
        // container.
        Actions.DataContexts.RegisterDataRule(lifetime, "Solution", ProjectModelDataConstants.SOLUTION, _ => (ISolution) solution);
        Actions.DataContexts.RegisterDataRule(lifetime, "Components", DataContextComponentsEx.ComponentContainer, _ => (IComponentContainer) shell);

        // The feature suggestions' host takes the suggesters that their mark names from the product's catalog.
        var folder = Path.Combine(Path.GetTempPath(), "027-suggesters-" + Path.GetRandomFileName());
        // A fresh folder for each Ide, deleted with its contents when the lifetime ends.
        Directory.CreateDirectory(folder);
        lifetime.OnTermination(() => Directory.Delete(folder, true));
        var assembly = typeof(GotoSuggester).Assembly.Location;
        // Only the assembly that holds GotoSuggester is copied, so the catalog sees just the parts
        // of that assembly.
        File.Copy(assembly, Path.Combine(folder, Path.GetFileName(assembly)));
        // Types marked with FeatureSuggesterAttribute come from the folder's catalog; ChainTo lets
        // them take their dependencies from the shell container.
        var suggesters = new ComponentContainer(lifetime, "Suggesters")
          .RegisterCatalog<FeatureSuggesterAttribute>(new ShellPartCatalogSet(ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IResourcesUIZone))))
          .Register(FeatureSuggestionMode.Default).Register(new FeatureSuggestionNotificationProvider()).ChainTo(shell);
        // Single throws unless exactly one suggester is found; Subscribe returns the property that
        // the tests read.
        Suggestion = suggesters.GetComponents<IFeatureSuggester>().Single().Subscribe(lifetime, FeatureSuggestionMode.Default);
      }

      /// <summary>
      /// Terminating the lifetime also runs the folder deletion registered above.
      /// </summary>
      public void Dispose() => myLifetime.Terminate();
    }

    [Test]
    public void SearchesInTheFindDialogSuggestTheGoToPopupThatAcceptingOpensWithTheTerm()
    {
      // Threshold 2: two counted searches raise the suggestion.
      using var ide = new Ide(2);
      // The find dialog reads as enabled once the suggester is subscribed.
      Assert.That(ide.Find.IsEnabled.Value, Is.True);

      // Regular expressions and the solution's scope don't count; the second search that counts reaches the threshold.
      ide.Find.SearchParameters.Value = new TextSearchParameters("Foo.Bar", TextSearchScope.Project, true);
      ide.Find.SearchParameters.Value = new TextSearchParameters("Foo.Bar", TextSearchScope.Solution, false);
      // The first counted search (project scope, no regular expression), which makes one of two.
      ide.Find.SearchParameters.Value = new TextSearchParameters("Foo.Bar", TextSearchScope.Project, false);
      Assert.That(ide.Suggestion.Value, Is.Null);
      // The second counted search; the open documents scope counts as well, and the suggestion
      // appears.
      ide.Find.SearchParameters.Value = new TextSearchParameters("Foo.Bar", TextSearchScope.OpenDocuments, false);
      var notification = (FeatureSuggestionNotification) ide.Suggestion.Value;
      Assert.That(notification.ShortDescription, Does.StartWith("Did you try Search Everywhere"));

      // Accepting cancels the running find and opens a go-to menu seeded with the searched term.
      notification.Accept();
      Assert.That(ide.Find.Cancelled, Is.EqualTo(1));
      Assert.That(ide.Menus.ShownMenus.Single().InitialText.Text, Is.EqualTo("Foo.Bar"));
      // The suggestion is cleared once it has been accepted.
      Assert.That(ide.Suggestion.Value, Is.Null);
    }

    /// <summary>A term that is no identifier suggests Go to Text; the user running a go-to action himself cancels the
    /// suggestion, which then opens nothing.</summary>
    [Test]
    public void AGoToActionRunMeanwhileCancelsTheSuggestionOfGoToText()
    {
      // Threshold 1: the first counted search raises the suggestion.
      using var ide = new Ide(1);
      ide.Find.SearchParameters.Value = new TextSearchParameters("foo bar", TextSearchScope.Project, false);
      var notification = (FeatureSuggestionNotification) ide.Suggestion.Value;
      Assert.That(notification.ShortDescription, Does.StartWith("Did you try Go to text"));

      // Reports GotoTextAction as executed, as if it had been run through the action system.
      ide.Events.OnActionExecuted(ide.Actions.Defs.GetActionDef<GotoTextAction>());
      // The notification's lifetime ends, which also clears the suggestion.
      Assert.That(notification.Lifetime.IsAlive, Is.False);
      Assert.That(ide.Suggestion.Value, Is.Null);
      // No menu opens, because the notification was never accepted.
      Assert.That(ide.Menus.ShownMenus, Is.Empty);
    }
  }
}
