/*
 * A Visual Studio async completion source that contributes no items and only decides, on a
 * background task, whether to dismiss VS's own completion session. The MEF provider caches a
 * single source instance and returns it for every text view. For each request, the source finds
 * the MefToShellBridge registered as a live property on that view's text control envoy and lets it
 * decide. The bridge leaves sessions open when they are marked 'do not dismiss' or VsVim word
 * completion is active. It dismisses them when MelbeTra lookup is active or the content type is
 * disabled. If no bridge has registered itself yet, sessions are left alone.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Diagnostics;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.TextControl.Intellisense;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Special;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion.Data;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using IAsyncCompletionSource = Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion.IAsyncCompletionSource;
using IAsyncCompletionSession = Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion.IAsyncCompletionSession;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.TextControl.Intellisense.MEF
{
    /// <summary>
    /// Implements the VS completion-source contract, but every context it returns is empty; its
    /// only effect is calling Dismiss on the session.
    /// </summary>
    [UsedImplicitly]
    internal class VsAsyncCompletionSourceSinceVs16 : IAsyncCompletionSource
    {
        [Export(typeof(IAsyncCompletionSourceProvider))]
        [ContentType("code")]
        [Name("MelbeTra Async Completion Source since VS16")]
        [Order(Before = "default")]
        [Order(Before = "Roslyn Completion Source Provider")]
        // Order is important for a proper MelbeTra Lookup interop.
        public class AsyncCompletionSourceProvider : IAsyncCompletionSourceProvider
        {
            /// <summary>
            /// The source holds no fields, so one cached instance can serve every text view this
            /// provider is asked about.
            /// </summary>
            private IAsyncCompletionSource myAsyncCompletionSource;

            IAsyncCompletionSource IAsyncCompletionSourceProvider.GetOrCreate(ITextView textView)
            {
                return myAsyncCompletionSource ?? (myAsyncCompletionSource = new VsAsyncCompletionSourceSinceVs16());
            }
        }

        /// <summary>
        /// Per-text-control component that holds the logger and the Intellisense context the
        /// dismissal decision needs.
        /// </summary>
        [VsTextControlComponent(Lifecycle.DemandReclaimable, Creation.AnyThread)]
        public class MefToShellBridge
        {
            [NotNull] private readonly ILogger myLogger;
            [NotNull] private readonly VsIntellisenseContext myContext;

            public MefToShellBridge(
                [NotNull] Lifetime lifetime,
                [NotNull] VsTextControlDevTenEnvoy envoy,
                [NotNull] ILogger logger)
            {
                if (envoy == null)
                {
                    throw new ArgumentNullException(nameof(envoy));
                }
                myLogger = logger ?? throw new ArgumentNullException(nameof(logger));
                // Uses the context for the envoy's VS text view; this is the same object queried
                // below for MelbeTra lookup and executing state.
                myContext = VsIntellisenseContext.GetOrCreate(envoy.VsTextView);

                // Publishing this bridge as the envoy's live property for the given lifetime is
                // how GetCompletionContextAsync finds it; before this runs, or after the lifetime
                // ends, the lookup yields null and no session is dismissed.
                envoy.GetOrCreateLiveProperty<MefToShellBridge>().SetValue(lifetime, this, context: null);
            }

            public bool ShouldDismissVsCompletion(
                [NotNull] IAsyncCompletionSession session,
                CompletionTrigger trigger,
                SnapshotPoint triggerLocation)
            {
                if (session == null)
                {
                    throw new ArgumentNullException(nameof(session));
                }
                // The trigger snapshot's content type is the fallback when the session carries no
                // content type property of its own.
                var contentType = triggerLocation.Snapshot.ContentType;
                var textBuffer = triggerLocation.Snapshot.TextBuffer;
                // The property and buffer-graph dumps are costly, so they run only when trace
                // logging is on.
                if (myLogger.IsTraceEnabled())
                {
                    myLogger.Trace(
                        "VS async completion: {0}. TextView: {1}. Trigger: {2}, TextBuffer:{3}",
                        trigger.Reason,
                        VsIntellisenseUtil.ReadableTextViewName(session.TextView),
                        contentType.TypeName,
                        VsIntellisenseUtil.ReadableTextBufferName(textBuffer)
                    );
                    VsIntellisenseUtil.DumpProperties(session, myLogger, LoggingLevel.TRACE);
                    VsIntellisenseUtil.DumpTextViewBufferGraph(session.TextView, myLogger, LoggingLevel.TRACE);
                }

                var shouldDismissVsCompletion = ShouldDismissVsCompletion(session, contentType);
                myLogger.Verbose(
                    "{0} VS async completion. TextView: {1}. TextBuffer: {2}",
                    shouldDismissVsCompletion ? "Dismiss" : "Allow",
                    VsIntellisenseUtil.ReadableTextViewName(session.TextView),
                    VsIntellisenseUtil.ReadableTextBufferName(textBuffer)
                );
                return shouldDismissVsCompletion;
            }

            /// <summary>
            /// Checks in order: an invalid session and the do-not-dismiss cases return false first,
            /// then an active MelbeTra lookup returns true, then the disabled content types decide.
            /// </summary>
            private bool ShouldDismissVsCompletion(
                [NotNull] IAsyncCompletionSession session,
                [NotNull] IContentType triggerContentType)
            {
                var textView = session.TextView;
                if (textView == null || session.IsDismissed)
                {
                    myLogger.Trace(
                        "IAsyncCompletionSession is not valid. Dismissed: {0}. TextView: {1}",
                        session.IsDismissed,
                        VsIntellisenseUtil.ReadableTextViewName(textView)
                    );
                    return false;
                }

                if (DoNotDismissVsSession(session))
                {
                    return false;
                }

                // An active MelbeTra lookup wins over the content-type list, so VS completion is
                // dismissed even for enabled content types.
                if (myContext.MelbeTraLookupIsActive.Value)
                {
                    myLogger.Trace("MelbeTra lookup is active.");
                    return true;
                }

                var disableVsCompletion = false;
                // The disabled list comes from the context of the session's own text view, not
                // from myContext.
                var contentTypes = VsIntellisenseContext.GetOrCreate(textView).CompletionDisabledContentTypes;
                if (!contentTypes.IsNullOrEmpty())
                {
                    var contentType = TryGetSessionContentType(session) ?? triggerContentType;
                    // IsOfType also matches base types: if the list contains "code" and the
                    // session's type derives from "code", VS completion is dismissed.
                    disableVsCompletion = contentTypes.Any(type => contentType.IsOfType(type));
                    myLogger.Trace(
                        "Content type {0} is{1} one of {2}",
                        contentType.TypeName,
                        disableVsCompletion ? "" : " not",
                        contentTypes.QuoteListIfNeeded()
                    );
                }

                // Marking happens only when the session is being kept, so a session that is about
                // to be dismissed is never marked.
                if (!disableVsCompletion && myContext.VsCompletionIsExecuting.Value)
                {
                    // If a Lightbulb action inserts some text through a new BufferEdit,
                    // the total number of buffer changes is 2: actual insertion of the text and async completion.
                    // VsAsyncCompletionSession::HandleChange will dismiss a new async session.
                    // We mark it as 'do not dismiss' to prevent this.
                    session.MarkDoNotDismiss();
                    myLogger.Verbose("VS async completion session is marked as 'do not dismiss' as VS completion is executing now.");
                }

                return disableVsCompletion;
            }

            [CanBeNull]
            private static IContentType TryGetSessionContentType([NotNull] IAsyncCompletionSession session)
            {
                // A property that exists but is not an IContentType also yields null, so the
                // caller falls back to the trigger's type.
                return session.Properties.TryGetProperty(typeof(IContentType), out object contentType)
                           ? contentType as IContentType
                           : null;
            }

            /// <summary>
            /// Returns true for sessions that must stay open regardless of MelbeTra state or
            /// content type.
            /// </summary>
            private bool DoNotDismissVsSession([NotNull] IAsyncCompletionSession session)
            {
                if (session.IsDoNotDismiss())
                {
                    myLogger.Trace("VS async completion session marked as 'do not dismiss'.");
                    return true;
                }

                if (session.TextView.IsVimWordCompletionActive())
                {
                    myLogger.Trace("VsVim WordCompletion is active.");
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Private, so the nested provider is the only place instances are created.
        /// </summary>
        private VsAsyncCompletionSourceSinceVs16()
        {
        }

        Task<CompletionContext> IAsyncCompletionSource.GetCompletionContextAsync(IAsyncCompletionSession session,
            CompletionTrigger trigger,
            SnapshotPoint triggerLocation,
            SnapshotSpan applicableToSpan,
            CancellationToken token)
        {
            // The check runs on the thread pool, wrapped in Logger.Catch; the empty context is
            // returned afterwards in every case.
            return Task.Run(delegate
            {
                Logger.Catch(delegate
                {
                    // A session already dismissed by VS or another source needs no decision.
                    if (session.IsDismissed)
                    {
                        return;
                    }

                    // The bridge is looked up per call from the session's text view, because the
                    // shared source instance keeps no per-view state.
                    var bridge = VsTextControlDevTenEnvoy.GetOrCreateLiveProperty<MefToShellBridge>(session.TextView).Value;
                    if (bridge == null)
                    {
                        return;
                    }

                    if (bridge.ShouldDismissVsCompletion(session, trigger, triggerLocation))
                    {
                        session.Dismiss();
                    }
                });

                // Returning an empty context means this source never adds items to the VS list.
                return CompletionContext.Empty;
            }, token);
        }

        Task<object> IAsyncCompletionSource.GetDescriptionAsync(IAsyncCompletionSession session, CompletionItem item,
            CancellationToken token)
        {
            // Supplies no descriptions, which matches never supplying items.
            return Task.FromResult<object>(null);
        }

        CompletionStartData IAsyncCompletionSource.InitializeCompletion(CompletionTrigger trigger, SnapshotPoint triggerLocation, CancellationToken token)
        {
            // This source does not start a session by itself, but it is still consulted whenever
            // another source starts one; that is what gives it the chance to dismiss.
            return CompletionStartData.ParticipatesInCompletionIfAny;
        }
    }
}
