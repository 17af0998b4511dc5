/*
 * Drives the solution's structural search action manager end to end. The test builds a shell
 * container and a solution container from a catalog over a temporary copy of the feature assembly.
 * A StructuralSearchEngine is built over a stub language part that returns fixed matches and
 * records every search request and replace call. Each test calls Manager first, then SearchAction
 * with the returned data context. It finds the dialog and the replace windows in
 * Application.OpenForms and clicks their accept buttons. Finally it asserts on what the language
 * part and the RecentSearchesManager recorded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Validation;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch.Finding;
using JetBrains.MelbeTra.Features.StructuralSearch;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class StructuralSearchActionManagerTests
  {
    /// <summary>
    /// One object stands in for several application services. It is registered into the solution
    /// container, and its single ShellLocks instance goes into both containers so they share the
    /// same locks.
    /// </summary>
    private sealed class UIApplication : IUIApplication, IMainWindow, IWindowBranding, IWindowsHookManager, ILanguages
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
      public IWin32Window GetPrimaryWindow() => null;
      public string ProductDisplayName => "IDE";
      public JetBrains.DataFlow.IProperty<System.Drawing.Icon> WindowIcon { get; } = new JetBrains.DataFlow.Property<System.Drawing.Icon>("Icon");
      public string MakeWindowCaption(string caption) => caption;
    }

    private sealed class Presenter : IStructuralSearchPatternPresenter
    {
      public string GetSearchPresentation() => "$x$ = null";
      public string GetSearchCommentPresentation() => "";
    }

    /// <summary>
    /// ReplacePattern returns this same object, so a pattern acts as its own replacement pattern.
    /// </summary>
    private sealed class Pattern : IStructuralSearchPattern
    {
      public PsiLanguageType Language => PsiLanguageType.Unknown;
      public string Comment => null;
      public IStructuralSearchPattern ReplacePattern => this;
      public IStructuralSearchPatternPresenter Presenter { get; } = new Presenter();
    }

    private sealed class CodeFile : IFile
    {
      public ITreeNode Parent => null;
      public string GetText() => "x = null";
      public DocumentRange GetDocumentRange(TreeTextRange range) => DocumentRange.InvalidRange;
    }

    /// <summary>
    /// The parent decides whether a match has a file above it. Node(new CodeFile()) has one;
    /// Node(null) has none, which is how the second test makes its match that is gone.
    /// </summary>
    private sealed class Node : ITreeNode
    {
      public Node(ITreeNode parent) => Parent = parent;
      public ITreeNode Parent { get; }
      public string GetText() => "x = null";
    }

    private sealed class Match : IStructuralMatchResult
    {
      public Match(ITreeNode node) => MatchedElement = node;
      public ITreeNode MatchedElement { get; }
      /// <summary>
      /// Each call builds a new document over "x = null", and the range 0 to 8 spans its whole
      /// eight characters.
      /// </summary>
      public DocumentRange GetDocumentRange() => new DocumentRange(new Document("x = null", System.Text.Encoding.UTF8), new JetBrains.Util.TextRange(0, 8));
    }

    /// <summary>The engine's part for the language: the matches of each request, and those it is asked to replace.</summary>
    private sealed class LanguagePart : IStructuralSearchLanguageFactory
    {
      /// <summary>
      /// Two matches by default. Tests compare recorded replacements against this list and may
      /// append to it before searching.
      /// </summary>
      public readonly List<IStructuralMatchResult> Matches = new List<IStructuralMatchResult> {new Match(new Node(new CodeFile())), new Match(new Node(new CodeFile()))};
      /// <summary>
      /// One entry per Replace call, pairing the matches handed over with the pattern used.
      /// </summary>
      public readonly List<(List<IStructuralMatchResult>, IStructuralSearchPattern)> Replaced = new List<(List<IStructuralMatchResult>, IStructuralSearchPattern)>();
      public readonly List<StructuralSearchRequest> Requests = new List<StructuralSearchRequest>();
      public PsiLanguageType Language => PsiLanguageType.Unknown;
      public IStructuralSearchPattern CreatePattern(ISolution solution, DocumentRange range) => new Pattern();

      /// <summary>
      /// Logs the request, then returns the Matches list object itself rather than a copy.
      /// </summary>
      public IEnumerable<IStructuralMatchResult> FindMatches(StructuralSearchRequest request)
      {
        Requests.Add(request);
        return Matches;
      }

      /// <summary>
      /// ToList fixes the matches at the moment of the call, so the recorded entry does not depend
      /// on the caller's enumerable afterwards.
      /// </summary>
      public void Replace(IEnumerable<IStructuralMatchResult> matches, IStructuralSearchPattern pattern) => Replaced.Add((matches.ToList(), pattern));
    }

    /// <summary>The solution's action manager as the solution's container makes it (in the WPF environment), over the
    /// engine with the language's part; the data context holds the solution.</summary>
    private static IStructuralSearchActionManager Manager(Lifetime lifetime, LanguagePart language, RecentSearchesManager recent, out IDataContext context)
    {
      var folder = Path.Combine(Path.GetTempPath(), "027-solution-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      lifetime.OnTermination(() => Directory.Delete(folder, true));
      var assembly = typeof(StructuralSearchActionManager).Assembly.Location;
      File.Copy(assembly, Path.Combine(folder, Path.GetFileName(assembly)));
      var application = new UIApplication();
      // The engine wraps just this one language part. The same engine instance is registered in
      // both the shell and the solution containers.
      var engine = new StructuralSearchEngine(new[] {language});
      // The zone is the WPF UI environment. This one catalog supplies both the shell components
      // and the solution components below.
      var catalog = new ShellPartCatalogSet(ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IWpfUIEnvZone)));
      Shell.Start(new ComponentContainer(lifetime, "Shell").RegisterCatalog<JetBrains.Application.ShellComponentAttribute>(catalog)
        .Register(application.ShellLocks).Register(engine).Register(new LanguageManager()));
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(folder, "App.sln")), null, null, null, null);
      // The catalog's solution components come alongside explicitly registered instances,
      // including the solution itself, the engine, the given RecentSearchesManager and the stub
      // application.
      var container = new ComponentContainer(lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(catalog)
        .Register(solution).Register(engine).Register(recent).Register(application).Register(application.ShellLocks)
        .Register(new PsiProjectFileTypeCoordinator()).Register(new IdeInMemoryDocumentFactory()).Register(new RunningDocuments())
        .Register(new AutomationViewsRegistry()).Register(new JetBrains.TextControl.WinFormsImpl.TextControlManager(new RunningTextControls()))
        .Register(new DocumentSettings()).Register(new FormValidators()).Register(new DocumentMarkupManager())
        .Register(new DocumentManager(new JetBrains.Application.changes.ChangeManager())).Register(new SearchDomainFactory())
        .Register(new PsiServices(null));
      SolutionModelEx.AttachComponentContainer(solution, container);
      var dataContexts = new DataContexts();
      // For the lifetime of the test, the rule answers the SOLUTION data constant with this
      // solution. The empty context returned through the out parameter resolves the solution by
      // this rule.
      dataContexts.RegisterDataRule(lifetime, "Solution", ProjectModelDataConstants.SOLUTION, _ => (ISolution) solution);
      context = dataContexts.Empty;
      // Single() fails unless the catalog yields exactly one action manager.
      return container.GetComponents<IStructuralSearchActionManager>().Single();
    }

    /// <summary>The engine's structural replace action asks the solution's action manager: the dialog opens in the mode used
    /// last; on OK the search of the pattern in the scope chosen is remembered and its matches are listed in the replace
    /// window, whose Replace hands them to the engine's part for the language.</summary>
    [Test]
    public void TheReplaceDialogFindsTheMatchesAndTheReplaceWindowReplacesThem()
    {
      using var lifetime = new LifetimeDefinition();
      var language = new LanguagePart();
      // Replace mode is preset as the last mode used, which the test later expects the dialog to
      // open in.
      var recent = new RecentSearchesManager {ReplaceMode = true};
      var manager = Manager(lifetime.Lifetime, language, recent, out var context);
      var pattern = new Pattern();

      // The dialog is looked up in OpenForms after SearchAction returns, so the call must leave it
      // open rather than block.
      manager.SearchAction(context);
      var form = System.Windows.Forms.Application.OpenForms.OfType<StructuralSearchForm>().Single();
      Assert.That(form.ReplaceMode, Is.True);
      Assert.That(form.SelectedSearchDomain.PresentableName, Is.EqualTo("Solution"));
      // The pattern is set straight on the form, and the test expects this same instance in the
      // recent searches and in the engine request.
      form.Pattern = pattern;
      ((Button) form.AcceptButton).PerformClick();

      Assert.That(recent.RecentSearches, Is.EqualTo(new[] {pattern}));
      Assert.That(recent.RecentSearchScopeName, Is.EqualTo("Solution"));
      Assert.That(language.Requests.Single().Pattern, Is.SameAs(pattern));
      var window = System.Windows.Forms.Application.OpenForms.OfType<ReplaceOccurrencesWindow>().Single();
      ((Button) window.AcceptButton).PerformClick();
      // The first replace call must receive every match, in the order the language part returned
      // them.
      Assert.That(language.Replaced.Single().Item1, Is.EqualTo(language.Matches));
      Assert.That(language.Replaced.Single().Item2, Is.SameAs(pattern));
    }

    /// <summary>A match whose code is gone by the time of the replace is a conflict: the conflicts window lists it, and its
    /// Replace replaces the other matches alone.</summary>
    [Test]
    public void AMatchGoneSinceTheSearchIsAConflictAndOnlyTheOthersAreReplaced()
    {
      using var lifetime = new LifetimeDefinition();
      var language = new LanguagePart();
      // A node without a parent, appended as a third match after the two default ones.
      var gone = new Match(new Node(null));
      language.Matches.Add(gone);
      var manager = Manager(lifetime.Lifetime, language, new RecentSearchesManager {ReplaceMode = true}, out var context);
      manager.SearchAction(context);
      var form = System.Windows.Forms.Application.OpenForms.OfType<StructuralSearchForm>().Single();
      form.Pattern = new Pattern();
      ((Button) form.AcceptButton).PerformClick();

      // The user agrees in the conflicts window, which is modal, once it shows.
      var conflicts = new List<string>();
      // A Windows Forms timer ticks on the UI message loop, which keeps running while a modal
      // window is shown. That lets the handler reach the conflicts window while the click below is
      // still blocked.
      var timer = new Timer {Interval = 50};
      timer.Tick += (sender, args) =>
      {
        // SingleOrDefault gives null on ticks before the window appears; those ticks simply
        // return.
        var window = System.Windows.Forms.Application.OpenForms.OfType<ReplaceOccurrencesConflictsWindow>().SingleOrDefault();
        if (window == null)
          return;
        // Stopped first, so later ticks cannot run the handler again while the window closes.
        timer.Stop();
        conflicts.AddRange(window.Controls.OfType<ListBox>().Single().Items.Cast<string>());
        // The conflicts window has exactly one button, and clicking it lets the replace go on.
        window.Controls.OfType<Button>().Single().PerformClick();
      };
      timer.Start();
      ((Button) System.Windows.Forms.Application.OpenForms.OfType<ReplaceOccurrencesWindow>().Single().AcceptButton).PerformClick();
      timer.Dispose();

      Assert.That(conflicts.Count, Is.EqualTo(1));
      // Take(2) is the two default matches. The appended gone match must be missing from what was
      // replaced.
      Assert.That(language.Replaced.Single().Item1, Is.EqualTo(language.Matches.Take(2)));
    }
  }
}
