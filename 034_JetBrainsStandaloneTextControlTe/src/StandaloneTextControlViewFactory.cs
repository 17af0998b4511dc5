/*
 * Builds WPF views of an Actipro SyntaxEditor over a running document and links each editor view
 * to a text-control transport with its own component container. The shell component exposes two
 * delegates: Create returns a ContentPresenter at once and fills it in the background, while
 * CreateAsync fills a given presenter and returns a task. Both go through CreateView. It builds
 * the editor under a read lock and attaches a SyntaxEditorTextControl to every view. It shows a
 * banner instead of the editor while another view holds the user-created control. Once the
 * presenter loads, it assigns each view a transport id and a component container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Margins;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Catalogs.Filtering;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Extensibility;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TextControl.TextControl.NotRevised;
using JetBrains.Standalone.TextControl.TextControl.Services.QuickInfo;
using JetBrains.Standalone.TextControl.TextControl.Shell;
using JetBrains.Standalone.TextControl.TextControl.Syntax;
using JetBrains.Standalone.TextControl.TextControl.TextControlComponents;
using JetBrains.TextControl;
using JetBrains.TextControl.Transport;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.Threading;
using JetBrains.UI.DataFlow;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.UI.Utils;
using JetBrains.UI.Wpf;
using JetBrains.Util;

namespace JetBrains.Standalone.TextControl.TextControl
{
  [ShellComponent]
  public class StandaloneTextControlViewFactory
  {
    /// <summary>
    /// Returns the root presenter before the editor exists; the building task is not awaited, so
    /// the caller never sees its outcome.
    /// </summary>
    [NotNull] public readonly Func<Lifetime, TextControlAutomation, UIElement> Create;
    /// <summary>
    /// The task completes with the SyntaxEditor after the first view is connected, or faults if
    /// connecting that view throws.
    /// </summary>
    [NotNull] public readonly Func<Lifetime, TextControlAutomation, ContentPresenter, Task<UIElement>> CreateAsync;

    public StandaloneTextControlViewFactory(
      Lifetime lifeComponent, 
      IRunningDocuments rundocs, 
      SyntaxEditorViewMarginFactory actiproEditorViewMarginFactory, 
      SyntaxLanguageProvider syntaxLanguageProvider,
      ITextControlSchemeManager textControlSchemeManager,
      IShellLocks locks, 
      ShellPartCatalogSet partCatalog,
      IComponentContainer componentContainer,
      [NotNull] ILazy<TextControlTransportRoot.OnFrontend> rootowner,
      // MelbeTra disable once ContextualLoggerProblem.Constructor
      ILogger logger)
    {
      // Created once per factory and captured by every CreateView call, so every id allocated here
      // is distinct across all controls this factory builds.
      var idallocator = new SyntaxEditorTextControlIdAllocator();
      // Shared by every view this factory creates; its RegisterConnection yields the property that
      // decides whether an editor or a banner fills the presenter.
      var trackModelViews = new ModelViewSingleConnectionTracker<RunningTextControlId, SyntaxEditor>(lifeComponent, logger, locks);

      // The lifetime handed to the builder comes from RenderGuarded, which receives both the
      // caller's lifetime and the component's lifetime.
      this.Create = (lifeUnguarded, automation) => View.RenderGuarded(lifeUnguarded, lifeComponent, locks, lifetime =>
      {
        var root = new ContentPresenter();
        
        var task = CreateView(lifetime, automation, root);
        TaskEx.NoAwait(task);

        return root;
      });

      this.CreateAsync = (lifeUnguarded, automation, root) => View.RenderGuardedAsync(lifeUnguarded, lifeComponent, locks, lifetime => CreateView(lifetime, automation, root));

      Task<UIElement> CreateView(Lifetime lifetime, [NotNull] TextControlAutomation automation, [NotNull] ContentPresenter root)
      {
        // The document must already be running; the assertion fails otherwise, and nothing below
        // checks for null.
        var document = Assertion.NotNull(rundocs.TryFindRunningDocument(automation.DocumentId), "rundocs.TryFindRunningDocument(automation.DocumentId)");
        var isSingleView = automation.IsSingleView();

        // Building happens under a read lock because it reads the document's text and creates the
        // document model from it.
        var syntaxEditor = locks.ExecuteWithReadLock(() =>
          CreateSyntaxEditorOnDocument(
            lifetime, 
            isSingleView, 
            document, 
            actiproEditorViewMarginFactory, 
            syntaxLanguageProvider, 
            componentContainer, 
            locks,
            logger));

        // This is the editor's ActiveView seeded by GetSyntaxEditorViewsLive. Later it is compared
        // by reference, so only this view takes the user-created id and every other view gets a
        // new one.
        var firstview = syntaxEditor.EditorViews.First();

        // Default preferences, overridden live by the caller's preferences; the same object is
        // bound to each transport's options below.
        var preferences = TextControlPreferences.OverridePreferencesLive(lifetime, textControlSchemeManager.GetDefaultPreferences(), automation.Preferences);

        // Each view of the editor, while it is open, has the text control over it, which the view's properties hold.
        syntaxEditor.EditorViews.ForEachItem(lifetime, (lifetime, view) => FactoryComponentContainer.CreateInstance<SyntaxEditorTextControl>(lifetime, componentContainer,
          syntaxEditor.SyntaxEditor, view, new CreateSyntaxEditorTextControlParams(lifetime, document, automation.Frame), preferences, syntaxEditor.DocumentModel));

        // Without a user-created id the property is constantly true, so the editor is always shown
        // and connection runs as soon as the presenter loads.
        IProperty<bool> propIsBestView =
          automation.UserCreatedTextControl is { } userCreatedTcid
            ? trackModelViews.RegisterConnection(lifetime, userCreatedTcid, syntaxEditor.SyntaxEditor)
            : PropertyBinding.True;

        // Whenever the tracker changes the flag, root.Content switches between the editor and the
        // banner.
        DependencyPropertyWrapper.FlowInto(propIsBestView.Select("SyntaxEditorViewOrBanner", isBest =>
        {
          if (isBest)
            return (FrameworkElement)syntaxEditor.SyntaxEditor;
          return AvalonTemplates.CreateBrokenViewCueBanner("This text control is currently in a relationship with some other view.");
        }), lifetime, root, ContentPresenter.ContentProperty);

        // One source serves all views, and TrySet keeps only the first outcome. For example, if
        // view one connects and view two then throws, the task still completes with the editor,
        // and the exception is still rethrown.
        var taskCompletionSource = new TaskCompletionSource<UIElement>();

        // Connection waits until the presenter is loaded once, then runs on the locks' queue.
        // WhenTrue gives a lifetime that ends when the flag turns false, so transports and
        // containers made inside are released then and rebuilt if it becomes true again.
        root.WhenLoadedOnce(lifetime, () => locks.ExecuteOrQueue(lifetime, "ConnectViewToBack", () =>
        {
          propIsBestView.WhenTrue(lifetime, lifetime =>
          {
            syntaxEditor.EditorViews.ForEachItem(lifetime, (lifetime, view) =>
            {
              try
              {
                locks.ExecuteWithReadLock(() =>
                {
                  var (tcid, transport) =
                    automation.UserCreatedTextControl is { } tcidUserCreated && ReferenceEquals(view, firstview)
                      // it is managed in UserCreateTextControlFactory (non-singleview control factory)
                      ? GetUserCreatedTextControlTransport(tcidUserCreated, rootowner)
                      // id is created just in this method and needs to be allocated
                      : GetCreatedTextControlTransport(lifetime, automation.DocumentId, rootowner, idallocator);

                  // When we open a text control, it opens its view first, and only then the connected control appears in ConnectedTextControls.
                  // So at the moment we've opened a view, the PreferencesBinding is already bound to whatever defaults were at
                  // the development moment (not what we've supplied).
                  // Here we perform binding manually.
                  TextControlOptionsBinding.BindOurPreferencesToOurOptions(lifetime, preferences, transport.Options);

                  // Each view gets its own container, living inside the per-view lifetime.
                  CreateStandaloneTextControlComponentContainer(lifetime, tcid, transport, view, automation.Frame, rundocs, componentContainer, partCatalog, locks);

                  // The id is published only after the container is composed, and it is removed
                  // when this lifetime ends.
                  automation.ConnectedTextControls.Add(lifetime, tcid);
                });
                
                taskCompletionSource.TrySetResult(syntaxEditor.SyntaxEditor);
              }
              catch (Exception ex)
              {
                taskCompletionSource.TrySetException(ex);
                // Rethrown after recording so the failure still leaves the ForEachItem callback.
                throw;
              }
            });
          });
        }));

        return taskCompletionSource.Task;
      }

      static (RunningTextControlId tcid, TransportTextControl transport)
        GetUserCreatedTextControlTransport(RunningTextControlId tcidUserCreated, ILazy<TextControlTransportRoot.OnFrontend> rootowner)
      {
        // The user-created id must still be present in the transport root; if it has been removed,
        // creating the view fails here.
        if (!rootowner.Value.Root.TransportTextControls.TryGetValue(tcidUserCreated, out var existingTextControl))
        {
          throw new InvalidOperationException(
            "A user-defined text control seems to have been revoked while we were preparing to create its view.");
        }

        return (tcidUserCreated, existingTextControl);
      }

      /// <param name="lifetime">Lifetime of newly created text control (not SE view).</param>
      /// <param name="docid"></param>
      static (RunningTextControlId tcid, TransportTextControl transport)
        GetCreatedTextControlTransport(Lifetime lifetime, RunningDocumentId docid, ILazy<TextControlTransportRoot.OnFrontend> rootowner, SyntaxEditorTextControlIdAllocator idallocator)
      {
        var newTcid = idallocator.CreateNewRunningTextControlId(docid);
        var transport = new TransportTextControl();
        // The entry is added with the lifetime, so it is tied to it.
        rootowner.Value.Root.TransportTextControls.Add(lifetime, newTcid, transport);
        return (newTcid, transport);
      }
    }

    class SyntaxEditorTextControlIdAllocator
    {
      /// <summary>
      /// Starts at zero and is decremented atomically, so the first id is -1, then -2, and
      /// concurrent calls never get the same number.
      /// </summary>
      int myLastTextControlId;

      public RunningTextControlId CreateNewRunningTextControlId(RunningDocumentId documentId)
      {
        return new RunningTextControlId(Interlocked.Decrement(ref this.myLastTextControlId), documentId);
      }
    }

    static void CreateStandaloneTextControlComponentContainer(
      OuterLifetime syntaxEditorLifetime,  
      RunningTextControlId tcid, 
      TransportTextControl transport,
      IEditorView editorView, 
      WindowFrame frame, 
      IRunningDocuments runningDocuments,
      IComponentContainer componentContainer, 
      ShellPartCatalogSet shellPartCatalogSet,
      IShellLocks shellLocks)
    {
      // A nested lifetime under the given one; the envoys and the container below live exactly as
      // long as it does.
      var viewLifetime = OuterLifetime.Define(syntaxEditorLifetime, "SyntaxEditorViewLifetime").Lifetime;

      var syntaxEditorEnvoy = new SyntaxEditorEnvoy(viewLifetime, editorView, frame);

      var document = Assertion.NotNull(runningDocuments.TryFindRunningDocument(tcid.DocumentId), "runningDocuments.TryFindRunningDocument(tcid.DocumentId)");
      var coordsEnvoy = new SyntaxEditorCoords(syntaxEditorEnvoy, document, shellLocks);
      
      var specificTransport = new SyntaxEditorSpecificTransport();
      // Stored in the transport's property bag under its id, so code holding only the transport
      // can reach it; the same instance is also registered in the container.
      transport.PropertyBag.GetOrCreateProperty<SyntaxEditorSpecificTransport>(SyntaxEditorSpecificTransport.PropertyBagId, null).Value = specificTransport;


      var optionsEnvoy = new SyntaxEditorOptions(viewLifetime, transport, syntaxEditorEnvoy);
      
      // The container holds parts from the catalog marked with
      // StandaloneTextControlComponentAttribute plus the five instances below. It is chained to
      // the shell container for everything else, and all of this must precede Compose.
      var containerBuilder = new ComponentContainer(
        viewLifetime,
        "StandaloneTextControl");

      containerBuilder.RegisterCatalog<StandaloneTextControlComponentAttribute>(shellPartCatalogSet);
      containerBuilder.Register(syntaxEditorEnvoy);
      containerBuilder.Register(transport);
      containerBuilder.Register(specificTransport);
      containerBuilder.Register(coordsEnvoy);
      containerBuilder.Register(optionsEnvoy);

      containerBuilder.ChainTo(componentContainer);

      containerBuilder.Compose();
    }

    static SyntaxEditorViews CreateSyntaxEditorOnDocument(
      Lifetime lifetime,
      bool isSingleView, 
      IDocument document,
      SyntaxEditorViewMarginFactory actiproEditorViewMarginFactory,
      SyntaxLanguageProvider syntaxLanguageProvider, 
      IComponentContainer componentContainer,
      IThreading threading, 
      ILogger logger)
    {
      SyntaxEditor syntaxEditor = new JetSyntaxEditor();

      var language = syntaxLanguageProvider.GetLanguage(document);

      // The editor document maps the editor and a hint provider by type in its properties; the
      // language is chosen by the provider for this document.
      var editorDocument = new EditorDocument
      {
        Properties = {[typeof(SyntaxEditor)] = syntaxEditor, [typeof(SyntaxEditorHintProvider)] = new SyntaxEditorHintProvider()},
        Language = language,
      };

      // The editor starts with a copy of the running document's text taken at this moment.
      editorDocument.SetText(document.GetText());

      syntaxEditor.Document = editorDocument;

      syntaxEditor.ViewMarginFactories.Add(actiproEditorViewMarginFactory);

      var editorViews = GetSyntaxEditorViewsLive(lifetime, syntaxEditor, threading, logger);

      // Splitting is turned off for a single view; if views still open or close, an assertion is
      // logged instead of failing.
      syntaxEditor.CanSplitHorizontally = !isSingleView;
      syntaxEditor.CanSplitVertically = !isSingleView;
      if (isSingleView)
      {
        editorViews.AddRemove.Advise_NoAcknowledgement(lifetime,
          () => logger.LogAssertion("This is a single-view Syntax Editor, so we do not expect any views opening or closing."));
      }
      
      // The document model is created through the component container and lives for the given
      // lifetime.
      var documentModel = FactoryComponentContainer.CreateInstance<SyntaxEditorTextControlDocumentModel>(lifetime, componentContainer, document, syntaxEditor);

      return new(syntaxEditor, editorViews, documentModel);
    }

    static ICollectionEvents<IEditorView> GetSyntaxEditorViewsLive(Lifetime lifetime,
      SyntaxEditor syntaxEditor, IThreading threading, ILogger logger)
    {
      var views = new CollectionEvents<IEditorView>("EditorViews", new HashSet<IEditorView>(), true);
      // Seeding with the active view means the collection is never empty when returned, which
      // CreateView's First relies on.
      views.Add(syntaxEditor.ActiveView);

      // Bracket subscribes now and unsubscribes when the lifetime ends.
      lifetime.Bracket(
        () => syntaxEditor.ViewOpened += OnViewOpened,
        () => syntaxEditor.ViewOpened -= OnViewOpened);
      lifetime.Bracket(
        () => syntaxEditor.ViewClosed += OnViewClosed,
        () => syntaxEditor.ViewClosed -= OnViewClosed);

      return views;

      void OnViewOpened(object sender, TextViewEventArgs args)
      {
        // Handling is moved onto the threading queue, so the collection changes there. A view that
        // is not an IEditorView is silently skipped here but logged on close.
        threading.ExecuteOrQueue(lifetime, "OnViewOpened", () =>
        {
          if (args.View is IEditorView view) views.Add(view);
        });
      }

      void OnViewClosed(object sender, TextViewEventArgs args)
      {
        threading.ExecuteOrQueue(lifetime, "OnViewClosed", () =>
        {
          if (!(args.View is IEditorView view))
          {
            // MelbeTra disable once ContextualLoggerProblem.WrongLogger
            logger.Error(
              $"The view is not {nameof(IEditorView)} but {StringUtil.QuoteIfNeeded(args.View?.GetType().AssemblyQualifiedName)}.");
            return;
          }

          views.Remove(view);
        });
      }
    }

    /// <summary>
    /// Bundles what CreateSyntaxEditorOnDocument returns: the editor, its live view collection and
    /// its document model.
    /// </summary>
    readonly record struct SyntaxEditorViews(
      [NotNull] SyntaxEditor SyntaxEditor, 
      [NotNull] ICollectionEvents<IEditorView> EditorViews,
      [NotNull] SyntaxEditorTextControlDocumentModel DocumentModel);
  }
}
