/*
 * When logging is enabled, it logs the life of each async completion session in the envoy's text
 * view: when it is triggered, when items are updated, when an item is committed and when it is
 * dismissed. The broker subscription is tied to the component lifetime. Each session's own
 * subscriptions are tied to that session's lifetime, so their handlers are removed when the
 * session ends.
 */
using System;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs16.TextControl.Intellisense.MEF;
using JetBrains.Util;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Language.Intellisense.AsyncCompletion.Data;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.SinceVs16.TextControl.Intellisense.Internal
{
    [VsTextControlComponent(Instantiation.FixedPriorityUserLoadScope)]
    public class VsIntellisenseSessionStackLoggerSinceVs16
        : SinceVs14.TextControl.Intellisense.Internal.VsIntellisenseSessionStackLoggerSinceVs14
    {
        public VsIntellisenseSessionStackLoggerSinceVs16(Lifetime lifetime, ILogger logger,
            Lazy<Optional<IIntellisenseSessionStackMapService>> service,
            VsTextControlDevTenEnvoy textControlEnvoy)
            : base(lifetime, logger, service, textControlEnvoy)
        {
            // If logging is disabled, the constructor returns before any event handler is
            // attached.
            if (!IsLoggerEnabled()) return;

            var textView = textControlEnvoy.VsTextView;
            // FromTextView returns null when the view has no async controller property, and then
            // nothing is subscribed.
            var completionBroker = VsAsyncIntellisenseControllerSinceVs16.FromTextView(textView)?
                .AsyncCompletionBroker;
            if (completionBroker == null) return;
            // The handler body runs inside CatchSilent, so a failure while logging a session does
            // not reach the broker's event raising.
            void OnCompletionTriggered(object sender, CompletionTriggeredEventArgs triggerArgs)
                => myLogger.CatchSilent(() =>
                {
                    // The broker can raise this event for any text view, so events for other views
                    // are ignored.
                    if (triggerArgs.TextView != textView) return;
                    var session = triggerArgs.CompletionSession;
                    if (session == null) return;
                    // Each logged value is built inside GetStringOrErrorMessage, so a property
                    // that throws becomes log text instead of aborting the entry.
                    var applicableToSpan = StringUtil.GetStringOrErrorMessage(() => StringUtil.QuoteIfNeeded(session.ApplicableToSpan?.ToString()));
                    LogEvent(session, $"triggered. ApplicableToSpan: {applicableToSpan}");
                    var sessionLifetime = VsIntellisenseUtil16.GetSessionLifetime(session);
                    // Dismissal is logged when the session lifetime terminates, not from a session
                    // event.
                    sessionLifetime.OnTermination(() => LogEvent(session, "dismissed"));

                    void OnItemCommitted(object t, CompletionItemEventArgs args)
                    {
                        var displayText = StringUtil.GetStringOrErrorMessage(() => StringUtil.QuoteIfNeeded(args.Item?.DisplayText));
                        var insertText = StringUtil.GetStringOrErrorMessage(() => StringUtil.QuoteIfNeeded(args.Item?.InsertText));
                        LogEvent(session, $"item committed {displayText}. Insert: {insertText}");
                    }

                    void OnItemsUpdated(object t, ComputedCompletionItemsEventArgs args)
                    {
                        var selectedText = StringUtil.GetStringOrErrorMessage(() => StringUtil.QuoteIfNeeded(args.Items?.SelectedItem?.DisplayText));
                        var applicableTo = StringUtil.GetStringOrErrorMessage(() => StringUtil.QuoteIfNeeded(session.ApplicableToSpan?.ToString()));
                        var usesSoft = StringUtil.GetStringOrErrorMessage(() => GeneralUtil.QuoteIfNeeded(args.Items?.UsesSoftSelection));
                        LogEvent(session, $"items updated. Selected {selectedText}. ApplicableToSpan: {applicableTo}. UsesSoft: {usesSoft}");
                    }

                    // Bracket attaches the handler now and detaches it when the session lifetime
                    // ends, so handlers do not stay on sessions that have finished.
                    sessionLifetime.Bracket(
                        () => session.ItemCommitted += OnItemCommitted,
                        () => session.ItemCommitted -= OnItemCommitted
                    );
                    sessionLifetime.Bracket(
                        () => session.ItemsUpdated += OnItemsUpdated,
                        () => session.ItemsUpdated -= OnItemsUpdated
                    );
                });

            // The broker subscription is removed when the component lifetime terminates.
            lifetime.Bracket(
                () => completionBroker.CompletionTriggered += OnCompletionTriggered,
                () => completionBroker.CompletionTriggered -= OnCompletionTriggered
            );
        }
    }
}
