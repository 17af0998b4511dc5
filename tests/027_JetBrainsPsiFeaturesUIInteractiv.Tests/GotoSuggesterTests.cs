using System.IO;
using System.Linq;
using System.Windows.Forms;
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
    private sealed class UIApplication : IUIApplication, IMainWindow
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
      public IWin32Window GetPrimaryWindow() => null;
    }

    private sealed class PopupContext : IMainWindowPopupWindowContext
    {
      public PopupWindowContextSource Source => null;
    }

    /// <summary>The host's find dialog: the searches it runs, and whether the running one was cancelled.</summary>
    private sealed class FindDialog : ITextSearchTracker
    {
      public IProperty<bool> IsEnabled { get; } = new Property<bool>("FindDialog.IsEnabled");
      public IProperty<TextSearchParameters> SearchParameters { get; } = new Property<TextSearchParameters>("FindDialog.SearchParameters");
      public int Cancelled;
      public void CancelSearch() => Cancelled++;
    }

    [Test]
    public void SearchesInTheFindDialogSuggestTheGoToPopupThatAcceptingOpensWithTheTerm()
    {
      var lifetime = new LifetimeDefinition();
      var application = new UIApplication();
      var settings = new SettingsStore();
      settings.SetValue((GoToSuggesterSettings s) => s.SearchCountThreshold, 2);
      settings.SetValue((SearchAndNavigationSettings key) => key.EnableGotoEverything, false);
      var menus = new GotoByNameMenuComponent();
      var actionManager = new ActionManager();
      var findDialog = new FindDialog();
      var shell = new ComponentContainer(lifetime.Lifetime, "Shell").Register(application).Register(application.ShellLocks)
        .Register(settings).Register(new Application.ActivityTrackingNew.UsageStatistics()).Register(menus).Register(actionManager).Register(actionManager.DataContexts)
        .Register(new ActionEvents()).Register(new JetBrains.TextControl.WinFormsImpl.TextControlManager(new RunningTextControls())).Register(findDialog);
      Shell.Start(shell);
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "suggest.sln")), null, null, null, null);
      SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(lifetime.Lifetime, "Solution")
        .Register(application.ShellLocks).Register(new PopupContext()).Register(new SolutionLifetimes(lifetime.Lifetime)));
      actionManager.DataContexts.RegisterDataRule(lifetime.Lifetime, "Solution", ProjectModelDataConstants.SOLUTION, _ => (ISolution) solution);
      actionManager.DataContexts.RegisterDataRule(lifetime.Lifetime, "Components", DataContextComponentsEx.ComponentContainer, _ => (IComponentContainer) shell);

      // The feature suggestions' host makes each suggester that its attribute marks, in its mode, and follows its suggestion.
      var suggesters = new ComponentContainer(lifetime.Lifetime, "Suggesters").Register(FeatureSuggestionMode.Default)
        .Register(new FeatureSuggestionNotificationProvider()).ChainTo(shell);
      System.Type[] types;
      try { types = typeof(GotoSuggester).Assembly.GetTypes(); }
      catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; } // WPF's, which Mono lacks
      var type = types.Single(t => t != null && t.IsDefined(typeof(FeatureSuggesterAttribute), false));
      var suggestion = ((IFeatureSuggester) suggesters.Create(type)).Subscribe(lifetime.Lifetime, FeatureSuggestionMode.Default);
      Assert.That(findDialog.IsEnabled.Value, Is.True);

      // Regular expressions and the solution's scope don't count; the second search that counts reaches the threshold.
      findDialog.SearchParameters.Value = new TextSearchParameters("Foo.Bar", TextSearchScope.Project, true);
      findDialog.SearchParameters.Value = new TextSearchParameters("Foo.Bar", TextSearchScope.Solution, false);
      findDialog.SearchParameters.Value = new TextSearchParameters("Foo.Bar", TextSearchScope.Project, false);
      Assert.That(suggestion.Value, Is.Null);
      findDialog.SearchParameters.Value = new TextSearchParameters("Foo.Bar", TextSearchScope.OpenDocuments, false);
      var notification = (FeatureSuggestionNotification) suggestion.Value;
      Assert.That(notification.ShortDescription, Does.StartWith("Did you try Search Everywhere"));

      notification.Accept();
      Assert.That(findDialog.Cancelled, Is.EqualTo(1));
      Assert.That(menus.ShownMenus.Single().InitialText.Text, Is.EqualTo("Foo.Bar"));
      Assert.That(suggestion.Value, Is.Null);
      lifetime.Terminate();
    }
  }
}
