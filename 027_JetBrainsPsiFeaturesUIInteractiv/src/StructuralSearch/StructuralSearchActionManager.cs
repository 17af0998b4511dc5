/*
 * Opens the structural search dialog for three jobs: a new search, editing the pattern behind an
 * open results browser, and editing a saved highlighting pattern. For search and replace, the
 * dialog's OK handler builds a request under a read lock. It records the pattern, scope and mode
 * as recent, then either shows search results or opens a replace window. That window sorts the
 * chosen matches into conflicts and replaceable ones before running the replace inside a PSI
 * transaction. GetGuidIndex finds the settings index under which a given custom pattern is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.I18n;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.Validation;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Lifetimes;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.Requests;
using JetBrains.MelbeTra.Feature.Services.Presentation;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Feature.Services.Refactorings.Conflicts;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch.Finding;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch.Patterns;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch.Settings;
using JetBrains.MelbeTra.Features.StructuralSearch;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Transactions;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.IDE.UI.Extensions;
using JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders;
using JetBrains.PsiFeatures.UIInteractive.Features.Resources;
using JetBrains.Threading;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.DataContext;
using JetBrains.IDE.TreeBrowser;
using JetBrains.UI.Icons;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch
{
  /// <summary>
  /// Created on demand per solution, and only in the WPF UI zone.
  /// </summary>
  [SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
  [ZoneMarker(typeof(IWpfUIEnvZone))]
  public class StructuralSearchActionManager : IStructuralSearchActionManager
  {
    private readonly Lifetime myLifetime;
    private readonly ISolution mySolution;
    private readonly StructuralSearchEngine myEngine;
    private readonly RecentSearchesManager myRecentSearchesManager;
    private readonly IShellLocks myLocks;
    private readonly PsiProjectFileTypeCoordinator myPsiProjectFileTypeCoordinator;
    private readonly IWindowBranding myWindowBranding;
    /// <summary>
    /// Injected as optional, so it may be null when the host has no main window.
    /// </summary>
    [CanBeNull] private readonly IMainWindow myMainWindow;
    private readonly DocumentSettings myDocumentSettings;
    private readonly FormValidators myFormValidators;
    private readonly IWindowsHookManager myWindowsHookManager;
    private readonly IDocumentMarkupManager myDocumentMarkupManager;
    private readonly DocumentManager myDocumentManager;
    private readonly IUIApplication myEnvironment;
    private readonly SearchDomainFactory mySearchDomainFactory;
    private readonly ILanguages myLanguages;
    private readonly IIdeInMemoryDocumentFactory myDocfac;
    private readonly IRunningDocuments myRundocs;
    private readonly IAutomationViewsRegistry myViewsreg;
    private readonly IComponentContainer myContainerForFactoring;
    private readonly ITextControlManager myTextman;

    /// <summary>
    /// Only stores the injected services; no dialog or search work starts here.
    /// </summary>
    public StructuralSearchActionManager(Lifetime lifetime, 
      ISolution solution, 
      StructuralSearchEngine engine, 
      RecentSearchesManager recentSearchesManager, 
      IShellLocks locks, 
      PsiProjectFileTypeCoordinator psiProjectFileTypeCoordinator, 
      IWindowBranding windowBranding, 
      IIdeInMemoryDocumentFactory docfac, 
      IRunningDocuments rundocs, 
      IAutomationViewsRegistry viewsreg, 
      IComponentContainer containerForFactoring, 
      ITextControlManager textman, 
      [Optional] IMainWindow mainwin, 
      DocumentSettings documentSettings, 
      FormValidators formValidators, 
      IWindowsHookManager windowsHookManager, 
      IDocumentMarkupManager documentMarkupManager, 
      DocumentManager documentManager, 
      IUIApplication environment, 
      SearchDomainFactory searchDomainFactory, 
      ILanguages languages)
    {
      myEnvironment = environment;
      mySearchDomainFactory = searchDomainFactory;
      myLanguages = languages;
      myLifetime = lifetime;
      mySolution = solution;
      myLocks = locks;
      myPsiProjectFileTypeCoordinator = psiProjectFileTypeCoordinator;
      myEngine = engine;
      myRecentSearchesManager = recentSearchesManager;
      myWindowBranding = windowBranding;
      myMainWindow = mainwin;
      myDocumentSettings = documentSettings;
      myFormValidators = formValidators;
      myWindowsHookManager = windowsHookManager;
      myDocumentMarkupManager = documentMarkupManager;
      myDocumentManager = documentManager;
      myDocfac = docfac;
      myRundocs = rundocs;
      myViewsreg = viewsreg;
      myContainerForFactoring = containerForFactoring;
      myTextman = textman;
    }

    /// <summary>
    /// Opens the dialog in the last mode the user used, scoped by the data context's search domain
    /// context. When the editor has a selection, the pattern is pre-filled from it.
    /// </summary>
    public void SearchAction(IDataContext context)
    {
      var form = new StructuralSearchForm(myLifetime, mySolution, context.GetSearchDomainContext(), myEngine, 
        myPsiProjectFileTypeCoordinator, myMainWindow.TryGetActiveWindow(), myWindowBranding, myLocks, myFormValidators,
        myWindowsHookManager, myDocumentMarkupManager,
        Shell.Instance.GetComponent<PlaceholderEditorManager>(), 
        myEnvironment, myLanguages, 
        Shell.Instance.GetComponent<LanguageManager>(),
        myDocfac, myRundocs, myViewsreg, 
        myContainerForFactoring, myTextman, true)
                   {
                     OkButtonTextFind = "Find",
                     OkButtonTextReplace = "Replace",
                     ReplaceMode = myRecentSearchesManager.ReplaceMode,
                     CanSwitchModes = true, 
                     ShowComments = false
                   };

      var editorContext = context.GetData(DocumentModelDataConstants.EDITOR_CONTEXT);
      // The pattern is pre-filled only if there is an editor and a selection, the document maps to
      // a PSI source file, and the engine has a factory for that file's primary language;
      // otherwise the form keeps its default pattern.
      if (editorContext != null)
      {
        if (editorContext.HasSelection)
        {
          var sourceFile = editorContext.Document.GetPsiSourceFile(mySolution);
          if (sourceFile != null)
          {
            var factory = myEngine.TryGetFactory(sourceFile.PrimaryPsiLanguage);
            if (factory != null)
            {
              form.Pattern = factory.CreatePattern(mySolution, editorContext.SelectionRange);
            }
          }
        }
      }
      SearchActionBase(form);
    }

    /// <summary>
    /// Reopens the dialog for the results browser in the data context, reusing that request's
    /// pattern and limiting the scope to the same search domain. It does nothing if the context
    /// holds no browser descriptor.
    /// </summary>
    public void EditSearchAction(IDataContext context)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);

      // An explicit cast, so a descriptor of a different type throws instead of yielding null.
      var oldBrowserDescriptor = (StructuralSearchResultsBrowserDescriptor)context.GetData(JetBrains.IDE.TreeBrowser.TreeModelBrowser.TREE_MODEL_DESCRIPTOR);
      if (oldBrowserDescriptor == null)
        return;

      var searchDomain = ((StructuralSearchRequest)oldBrowserDescriptor.Request).SearchDomain;

      // The only scope offered is a single-domain context named after the previous domain's
      // presentable description.
      SearchActionBase(new StructuralSearchForm(myLifetime, solution, new SingleDomainSearchDomainContext(LocalizedStringExtensions.Format(Strings.TheSameScope__Text, searchDomain.GetPresentableDescription()), searchDomain, mySolution), 
        myEngine, myPsiProjectFileTypeCoordinator, myMainWindow.TryGetActiveWindow(), myWindowBranding, myLocks, myFormValidators, myWindowsHookManager, myDocumentMarkupManager ,
        Shell.Instance.GetComponent<PlaceholderEditorManager>(), 
        myEnvironment, myLanguages, 
        Shell.Instance.GetComponent<LanguageManager>(), 
        myDocfac, myRundocs, myViewsreg, myContainerForFactoring, myTextman, true)
                       {
                         Text = "Change Search Pattern",
                         OkButtonTextFind = "Find",
                         OkButtonTextReplace = "Replace",
                         ReplaceMode = myRecentSearchesManager.ReplaceMode,
                         CanSwitchModes = true, 
                         ShowComments = false,
                         Pattern = ((StructuralSearchRequest)oldBrowserDescriptor.Request).Pattern
                       });
    }

    /// <summary>
    /// Opens the dialog in save mode for a stored highlighting pattern; replace mode starts on
    /// exactly when the pattern already has a replace pattern. This path does not go through
    /// SearchActionBase, so nothing is searched or added to recent searches.
    /// </summary>
    public void EditCustomPattern(CustomPattern pattern)
    {
      var form = new StructuralSearchForm(myLifetime, mySolution, null, myEngine, myPsiProjectFileTypeCoordinator, myMainWindow.TryGetActiveWindow(), myWindowBranding, myLocks, myFormValidators, myWindowsHookManager, myDocumentMarkupManager,
        Shell.Instance.GetComponent<PlaceholderEditorManager>(), myEnvironment, myLanguages, Shell.Instance.GetComponent<LanguageManager>(),
        myDocfac, myRundocs, myViewsreg, myContainerForFactoring, myTextman, true)
                   {
                     Text = "Edit Highlighting Pattern",
                     OkButtonTextFind = "Save",
                     OkButtonTextReplace = "Save",
                     SaveButtonText = "Save Copy",
                     ShowSecondaryControls = false,
                     ReplaceMode = pattern.Pattern.ReplacePattern != null,
                     ShowComments = true,
                     CanSwitchModes = true,
                     Pattern = pattern.Pattern,
                     Severity = pattern.Severity
                   };

      // On OK, the edited pattern and severity are written back into the same CustomPattern
      // object. The daemon is then invalidated so highlighting is recomputed with the new pattern.
      form.OkClick += (a, b) =>
                      {
                        // The form's pattern is read under a read lock, as in SearchActionBase.
                        ReadLockCookie.GuardedExecute(() => pattern.Pattern = form.Pattern);
                        pattern.Severity = form.Severity;
                        mySolution.GetComponent<IDaemon>().Invalidate("StructuralSearchActionManager.EditCustomPattern".NON_LOCALIZABLE());
                      };

      form.Show();
    }    

    /// <summary>
    /// Binds the settings store to the solution's smart context, or application-wide when there is
    /// no solution. It then scans every index of CustomPatternSettings and returns the first one
    /// whose stored pattern equals the given one by Equals, or GuidIndex.Empty if none matches.
    /// </summary>
    public GuidIndex GetGuidIndex(ICustomPattern pattern)
    {
      var context = mySolution == null ? ContextRange.ApplicationWide : ContextRange.Smart(mySolution.ToDataContext());

      var contextStore = Shell.Instance.GetComponent<ISettingsStore>().BindToContextTransient(context, BindToContextFlags.Normal);
      var key = contextStore.Schema.GetKey<CustomPatternSettings>();
      var indexedKey = (SettingsIndexedKey)key;
      foreach (GuidIndex index in contextStore.EnumIndexedKey(indexedKey))
      {
        // The dictionary pins the indexed key to one index, so the lookups address a single stored
        // entry.
        var d = new Dictionary<SettingsKey, object> { { key, index } };
        if (contextStore.IsIndexedKeyDefined(key, d))
        {
          // Entries whose pattern reads back as null are skipped rather than compared.
          var checkedPattern = CustomPatternSettingsUtil.ReadCustomPattern(contextStore, d, myLanguages, myEngine);
          if (checkedPattern != null && checkedPattern.Equals(pattern))
            return index;
        }
      }
      return GuidIndex.Empty;
    }

    /// <summary>
    /// Attaches the OK handler, then shows the form; the handler does all the work.
    /// </summary>
    private void SearchActionBase(StructuralSearchForm form)
    {
      form.OkClick += delegate(object sender, System.ComponentModel.CancelEventArgs args)
                      {
                        IStructuralSearchPattern pattern = null;
                        StructuralSearchRequest request = null;

                        // The pattern and request are built inside the reentrancy guard and under
                        // a read lock. Placeholder and lexer errors are shown to the user, and
                        // args.Cancel keeps the dialog open so the pattern can be corrected; any
                        // other exception is not caught here.
                        ReentrancyGuard.Current.Execute("PatternsCatalogue.SearchSelectedItem",
                        () =>
                        {
                          using (ReadLockCookie.Create())
                          {
                            try
                            {
                              pattern = form.Pattern;
                              request = new StructuralSearchRequest(mySolution, myDocumentManager,
                                mySearchDomainFactory,
                                form.SelectedSearchDomain.SearchDomain, pattern);
                            }
                            catch (IllegalPlaceholderException e)
                            {
                              MessageBox.ShowError(ExceptionRenderer.RenderException(e).Message.NON_LOCALIZABLE(),
                                string.Empty, form.Handle);
                              args.Cancel = true;
                            }
                            catch (PatternLexerException e)
                            {
                              MessageBox.ShowError(ExceptionRenderer.RenderException(e).Message.NON_LOCALIZABLE(),
                                string.Empty, form.Handle);
                              args.Cancel = true;
                            }
                          }
                        });

                        // A null request means building failed above, so nothing is recorded or
                        // searched.
                        if (request == null)
                          return;

                        // Pattern, scope name and mode are saved before running; SearchAction and
                        // EditSearchAction read ReplaceMode back to choose the next dialog's
                        // starting mode.
                        myRecentSearchesManager.AddSearch(pattern);
                        myRecentSearchesManager.RecentSearchScopeName = form.SelectedSearchDomain?.PresentableName;
                        myRecentSearchesManager.ReplaceMode = form.ReplaceMode;

                        if (!form.ReplaceMode)
                        {
                          DoSearch(request);
                        }
                        else
                        {
                          DoReplace(request);
                        }
                      };
      form.Show();
    }

    /// <summary>
    /// Queued through the reentrancy guard. The replace descriptor first searches under a read
    /// lock; if it finds nothing, the user is told and the descriptor's lifetime is ended.
    /// Otherwise a replace window shows the matches, and its ReplaceAction receives the results the
    /// user chose.
    /// </summary>
    internal void DoReplace([NotNull] StructuralSearchRequest request)  
    {
      ReentrancyGuard.Current.ExecuteOrQueue("Structural Replace.1", () =>
      {
        var descriptor = new StructuralReplaceSearchResultsBrowserDescriptor(request);
        // Taken before searching and reused later as the conflicts window's subtitle.
        var subtitle = descriptor.Title.Value;
        using (ReadLockCookie.Create())
        {
          if (!descriptor.Search())
          {
            // With a comment the message reads 'comment' (pattern) not found.; without one it
            // reads 'pattern' not found.
            MessageBox.ShowInfo(
              (!string.IsNullOrEmpty(request.Pattern.Comment)
                ? "'" + request.Pattern.Presenter.GetSearchCommentPresentation() + "' (" + request.Pattern.Presenter.GetSearchPresentation() + ") not found."
                : "'" + request.Pattern.Presenter.GetSearchPresentation() + "' not found.").TODO());
            descriptor.LifetimeDefinition.Terminate();
            return;
          }
        }
        
        new ReplaceOccurrencesWindow(myLocks, myWindowBranding, myDocumentSettings)
        {
          DataContext = descriptor,
          ReplaceAction = delegate(List<IStructuralMatchResult> results)
                          {
                            // Filled inside the queued action below and checked once all results
                            // have been sorted.
                            var conflicts = new List<IConflict>();
                            ReentrancyGuard.Current.ExecuteOrQueue("Structural Replace.3", () =>
                            {
                              var filteredResults = new List<IStructuralMatchResult>();
                              using (ReadLockCookie.Create())
                              {
                                // Each chosen result goes to exactly one place. An invalid element
                                // becomes an ERROR conflict naming its file, or a WARNING if no
                                // PSI file is found. A valid element without a changeable document
                                // range becomes an ERROR validation conflict. Everything else is
                                // kept for replacing.
                                foreach (var result in results)
                                {
                                  if (!result.MatchedElement.IsValid())
                                  {
                                    var file = result.GetDocumentRange().Document.GetPsiSourceFile(mySolution);
                                    conflicts.Add(file != null 
                                      ? (IConflict)Conflict.Create(LocalizedStringExtensions.Format(Strings.UnableToApplyReplaceIn_BecauseItHas_Text, file.Name.NON_LOCALIZABLE()), ConflictSeverity.ERROR) 
                                      : (IConflict)Conflict.Create(Strings.UnableToApplyReplaceBecauseFileIsNot_Text, ConflictSeverity.WARNING));
                                  }
                                  else if (!result.MatchedElement.HasChangeableDocumentRange())
                                    conflicts.Add(Conflict.Create(result.MatchedElement, Strings.UnableToApplyReplaceTo_BecauseOfInline_Text, ConflictSeverity.ERROR, ConflictType.VALIDATION));
                                  else
                                    filteredResults.Add(result);
                                }
                              }

                              // With conflicts, the replace runs only if the user confirms in the
                              // conflicts dialog; in both branches only the filtered results are
                              // replaced, even when that list is empty.
                              if (conflicts.Any())
                              {
                                new ReplaceOccurrencesConflictsWindow(myWindowBranding, subtitle, conflicts, mySolution)
                                {
                                  ReplaceAction = () => ReentrancyGuard.Current.ExecuteOrQueue("Structural Replace.2", () => DoExecuteReplace(request, filteredResults))
                                }.ShowDialog(myMainWindow.GetActiveWindow());
                              }
                              else
                              {
                                ReentrancyGuard.Current.ExecuteOrQueue("Structural Replace.4", () => DoExecuteReplace(request, filteredResults));
                              }
                            });
                          }
        }.Show(myMainWindow.GetActiveWindow());
      });
    }

    /// <summary>
    /// The scopes are nested in order: a read lock, an auto-committing PSI transaction named
    /// Replace that updates caches, a universal compilation context if none is set, then the write
    /// lock. Inside them, the factory for the pattern's language rewrites the matches.
    /// </summary>
    private void DoExecuteReplace(StructuralSearchRequest request, IEnumerable<IStructuralMatchResult> matchResults)
    {
      var solution = request.Solution;
      using (ReadLockCookie.Create())
      {
        using (PsiTransactionCookie.CreateAutoCommitCookieWithCachesUpdate(solution.GetPsiServices(), "Replace"))
        {
          using (CompilationContextCookie.GetExplicitUniversalContextIfNotSet())
          {
            using (WriteLockCookie.Create())
            {
              myEngine.GetFactory(request.Pattern.Language).Replace(matchResults, request.Pattern);
            }
          }
        }
      }
    }
    
    
    /// <summary>
    /// The compilation context is captured at call time, because the read-lock work may be queued
    /// and run later. It is then restored around the search, and results are shown only when Search
    /// reports success.
    /// </summary>
    internal void DoSearch(StructuralSearchRequest request)
    {
      var ccc = CompilationContextCookie.IsContextExplicit()
                ? CompilationContextCookie.GetContext()
                : UniversalModuleReferenceContext.Instance;

      myLocks.ExecuteOrQueueReadLock("StructuralSearch", () =>
      {
        using (CompilationContextCookie.GetOrCreate(ccc))
        {
          var descriptor = new StructuralSearchResultsBrowserDescriptor(request);
          if (descriptor.Search())
          {
            descriptor.ShowResults();
          }
        }
      });
    }

    /// <summary>
    /// Public entry point that builds the request from its parts, using the given solution's
    /// DocumentManager, then runs the same search path.
    /// </summary>
    public void DoSearch(ISolution solution, SearchDomainFactory searchDomainFactory, ISearchDomain searchDomain, IStructuralSearchPattern pattern)
    {
      var request = new StructuralSearchRequest(solution, DocumentManager.GetInstance(solution), searchDomainFactory, searchDomain, pattern);
      DoSearch(request);
    }

    /// <summary>
    /// Delegates the language check to the search engine.
    /// </summary>
    public bool IsAvailableFor(PsiLanguageType language)
    {
      return myEngine.IsAvailableFor(language);
    }
  }
}
