using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Environment.Helpers;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Collections;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Common.Features.IntelliSense;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl.TextControlComponents;
using JetBrains.Reflection;
using JetBrains.TextControl.DataContext;
using JetBrains.TextControl.Transport;
using JetBrains.Threading;
using JetBrains.Threading.Synchronization;
using JetBrains.Util;
using JetBrains.Util.DataFlow;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading.Tasks;
using JetBrains.VsIntegration.Interop.Declarations;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.PsiFeatures.VisualStudio.SinceVs16.TextControl.TextControlComponents {
  [VsTextControlComponent]
  public class VsTextControlIntelliCodeFrontend16 : IVsTextControlCommandInterceptionProhibited {
    /// <summary>
    /// Use this key to enable/disable VS gray text.
    /// </summary>
    [PublicAPI]
    private readonly EditorOptionKey<bool> myVsPredictionEnabledOptionKey =
      new EditorOptionKey<bool>("IntelliCodeGrayTextEnabledOption");

    /// <summary>
    /// Since VS 17.1. Use this key to enable/disable VS gray text.
    /// This key must be used instead of <see cref="myVsPredictionEnabledOptionKey"/> for VS 17.1+.
    /// </summary>
    [PublicAPI]
    private readonly EditorOptionKey<bool> myVsPredictionEnabledOption171Key =
      new EditorOptionKey<bool>("IntelliCodeGrayTextEnabledOption171");

    /// <summary>
    /// Use this key to determine whether VS gray text is visible.
    /// Remark: only visualisation is relevant, interactions are not always same.
    /// E.g., `Tab` and `Enter` may depend on prediction metadata acquired when VS gray text is visible.
    ///       Thus, it's better to used captured properties in the interceptors.
    /// </summary>
    [PublicAPI]
    private readonly EditorOptionKey<bool> myVsPredictionVisibleOptionKey =
      new EditorOptionKey<bool>("IntelliCodeGrayTextDisplayedOption");

    /// <summary>
    /// VS option. Use this key to determine whether VS should complete on Right Arrow.
    /// </summary>
    [PublicAPI]
    private readonly EditorOptionKey<bool> myVsCompleteOnRightArrowOptionKey =
      new EditorOptionKey<bool>("IntelliCodeCommitOnRightArrowOption");

    /// <summary>
    /// The main suggestion (if any) learned by the editor using VS completion.
    /// </summary>
    [PublicAPI]
    private readonly EditorOptionKey<string> myVsSuggestionDisplayedOptionKey =
      new EditorOptionKey<string>("IntelliCodeSuggestionDisplayedOption");

    /// <summary>
    /// The service-based suggestion (if any) shown in the UI by the editor using VS completion.
    /// </summary>
    [PublicAPI]
    private readonly EditorOptionKey<string> myVsServiceSuggestionDisplayedOptionKey =
      new EditorOptionKey<string>("IntelliCodeSuggestionServiceSuggestionDisplayedOption");

    [PublicAPI] protected readonly VsTextControlDevTenEnvoy myEnvoy;
    [PublicAPI] protected readonly IThreading myThreading;
    [PublicAPI] protected readonly ILogger myLogger;
    private readonly OnError myOnError;

    /// <summary>
    /// VS option to enable/disable VS gray text.
    /// </summary>
    /// <remarks>
    /// Maybe <c>null</c> if the option is not supported by the editor.
    /// </remarks>
    [PublicAPI, CanBeNull] protected readonly IProperty<bool> myVsPredictionEnabled;
    /// <remarks>
    /// Maybe <c>null</c> if the option is not supported by the editor.
    /// Use this key to determine whether VS gray text is visible.
    /// Remark: only visualisation is relevant, interactions are not always the same.
    /// E.g., `Tab` and `Enter` may depend on prediction metadata acquired when VS gray text is visible.
    ///       Thus, it's better to used captured properties in the interceptors.
    /// </remarks>
    [PublicAPI, CanBeNull] protected readonly IProperty<bool> myVsPredictionVisible;
    /// <summary>
    /// VS option. Use this key to determine whether VS should complete on Right Arrow.
    /// </summary>
    /// <remarks>
    /// Maybe <c>null</c> if the option is not supported by the editor.
    /// </remarks>
    [PublicAPI, CanBeNull] protected readonly IProperty<bool> myVsCompleteOnRightArrow;

    private readonly Lazy<object> myVsCascadingCompletionSource;
    private readonly Lazy<(object outer, FieldInfo rightArrow)> myCompleteOnRightArrow170;
    private readonly Lazy<(object host, PropertyInfo rightArrow)> myCompleteOnRightArrow171;

    public VsTextControlIntelliCodeFrontend16(Lifetime lifetime,
      [NotNull] VsTextControlDevTenEnvoy envoy,
      [NotNull] TransportTextControl tcTransport,
      [NotNull] IThreading threading,
      [NotNull] ILogger logger,
      [NotNull] ProductConfigurations productConfigurations) {
      if (tcTransport == null) throw new ArgumentNullException(nameof(tcTransport));
      if (productConfigurations == null) throw new ArgumentNullException(nameof(productConfigurations));
      myEnvoy = envoy ?? throw new ArgumentNullException(nameof(envoy));
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));
      myLogger = logger ?? throw new ArgumentNullException(nameof(logger));
      // Internal mode reports caught reflection failures as errors, and other modes report them as
      // warnings.
      myOnError = productConfigurations.IsInternalMode()
        ? OnError.Error(logger)
        : OnError.Warn(logger);

      // Shouldn't fail with exception. If an editor option is not supported, `null` is returned.
      myVsPredictionEnabled = TryGetLiveOption(envoy.VsTextView, lifetime, myVsPredictionEnabledOptionKey, logger);
      myVsPredictionVisible = TryGetLiveOption(envoy.VsTextView, lifetime, myVsPredictionVisibleOptionKey, logger);
      // Options fetched without a logger give no verbose message when unsupported.
      myVsCompleteOnRightArrow = TryGetLiveOption(envoy.VsTextView, lifetime, myVsCompleteOnRightArrowOptionKey);

      // These three options are fetched only so that their changes get logged; they are not kept
      // in fields.
      var vsPredictionEnabled171 = TryGetLiveOption(envoy.VsTextView, lifetime, myVsPredictionEnabledOption171Key);
      var vsSuggestionDisplayed = TryGetLiveOption(envoy.VsTextView, lifetime, myVsSuggestionDisplayedOptionKey);
      var vsServiceSuggestionDisplayed =
        TryGetLiveOption(envoy.VsTextView, lifetime, myVsServiceSuggestionDisplayedOptionKey);

      myVsPredictionEnabled?.LogChanges(lifetime, logger, LoggingLevel.VERBOSE);
      myVsPredictionVisible?.LogChanges(lifetime, logger, LoggingLevel.VERBOSE);
      myVsCompleteOnRightArrow?.LogChanges(lifetime, logger, LoggingLevel.TRACE);
      vsPredictionEnabled171?.LogChanges(lifetime, logger, LoggingLevel.TRACE);
      vsSuggestionDisplayed?.LogChanges(lifetime, logger, LoggingLevel.TRACE);
      vsServiceSuggestionDisplayed?.LogChanges(lifetime, logger, LoggingLevel.TRACE);
      
      // Lazy. May be `null` before the Editor UI is fully loaded.
      myVsCascadingCompletionSource = Lazy.Of(() => myOnError.Catch(() => {
        // Null if VS gray text may never be shown.
        var readOnlyCollection = envoy.VsTextView.Properties?.PropertyList;
        if (readOnlyCollection == null) {
          logger.Trace("Text control view has no properties. No CascadingCompletionSource.");
          return default;
        }

        // The source type is matched by name fragments, so the first property whose key type name
        // holds both fragments and whose value is non-null is taken.
        foreach (var (key, value) in readOnlyCollection) {
          if (key is Type type &&
              type.FullName is { } fullName &&
              value is { } &&
              fullName.Contains("WholeLineCompletion") &&
              fullName.Contains("CascadingCompletionSource")) {
            logger.Trace($"CascadingCompletionSource found: {value.GetType().AssemblyQualifiedName.QuoteIfNeeded()}.");
            return value;
          }
        }

        logger.Trace("CascadingCompletionSource is not found among text view properties.");
        return default;
      }), true);
      myCompleteOnRightArrow170 = Lazy.Of(() => myOnError.Catch(() => {
        var outer = myVsCascadingCompletionSource.Value;
        // The tuple carries nulls when lookup fails; callers must check both parts before using
        // them.
        if (outer == null) return ((object)null, (FieldInfo)null);
        var rightArrow = outer.GetType().TryGetField("_wholeLineCommitOnRightArrow");
        if (rightArrow == null) return (outer, rightArrow);
        var completeOnRightArrow = (bool)rightArrow.GetValue(outer);
        return (outer, rightArrow);
      }), true);
      myCompleteOnRightArrow171 = Lazy.Of(() => myOnError.Catch(() => {
        var outer = myVsCascadingCompletionSource.Value;
        if (outer == null) return ((object)null, (PropertyInfo)null);
        // The host is reached through two members in turn; a null at any step gives a null host.
        var factory = outer.GetDynamicFieldOrProperty("_factory");
        var host = factory?.GetDynamicFieldOrProperty("PredictionManagerService");
        var rightArrow = host?.GetType().TryGetProperty("WholeLineCommitOnRightArrow");
        if (rightArrow == null) return (host, rightArrow);
        var completeOnRightArrow = (bool)rightArrow.GetValue(host);
        return (host, rightArrow);
      }), true);

      async Task OnTransportCreated() {
        // The property bag is read on the main guarded thread; the yield is tied to the component
        // lifetime and does not resume after it ends.
        await myThreading.Tasks.YieldTo(lifetime, Scheduling.MainGuard);

        ((PropertyBag) tcTransport.PropertyBag)
          .GetOrCreateProperty<VsIntellisenseTextControlTransport>(VsIntellisenseTextControlTransport.PropertyBagId, null)
          .WhenNotNull(lifetime, OnSuggestionsTransportCreated);
      }

      void OnSuggestionsTransportCreated(Lifetime lifetime,
        VsIntellisenseTextControlTransport transport) {
        logger.Trace($"{nameof(VsIntellisenseTextControlTransport)} created for {envoy.DocumentEnvoy}.");

        var reasons = new Reasons<string>("DisableVsGrayText");
        transport.IsMelbeTraLookupShown.WhenTrue(lifetime, lt => reasons.AddReason(lt, "R# Lookup"));
        transport.IsHotspotSessionActive.WhenTrue(lifetime, lt => reasons.AddReason(lt, "R# HotSpot"));
        transport.DismissVsGrayCodeCompletions.WhenTrue(lifetime, lt => reasons.AddReason(lt, "Dismissed"));
        // Gray text is suppressed while any of the three reasons holds; only when none is left
        // does the visible state flow back into the transport.
        reasons.AreEmpty.ForEachValue(lifetime, (lt, isEmpty) => {
          if (isEmpty) {
            logger.Trace("No reasons to disable VS gray text.");
            // The flow is bound to the empty-reasons lifetime, so the transport stops getting
            // visibility updates as soon as a reason is added.
            myVsPredictionVisible?.FlowInto(lt, transport.IsVsGrayCodeCompletionsVisible);
          } else {
            logger.Trace($"Disabling VS gray text. Reason: {reasons.FirstReason.Value.QuoteIfNeeded()}.");

            if (myVsPredictionEnabled is { } property) {
              // The value is captured when the reason set turns non-empty and written back when
              // that lifetime ends, so the user's own setting returns after the lookup or hotspot
              // closes.
              var prevValue = myVsPredictionEnabled.Value; // + restore on destroy for R# lifetime
              lt.Bracket(() => myVsPredictionEnabled.Value = false,
                () => { myVsPredictionEnabled.Value = prevValue; });
            }

            // Called without awaiting because the hide first yields to the main guarded scheduler
            // before it writes the option.
            HideVsGrayText(lt).NoAwait();
            // The editor can show gray text again after it was disabled, so every later visibility
            // change in this lifetime triggers another hide.
            myVsPredictionVisible?.Change.Advise_RaisingFront(lt, _ => {
              logger.Verbose("VS gray text is shown when gray text is disabled, hidding it again. " +
                             $"Reason: {reasons.FirstReason.Value.QuoteIfNeeded()}");
              HideVsGrayText(lt).NoAwait();
            });
          }
        });
        transport.IsMelbeTraLookupShown.WhenTrue(lifetime, lt => {
          transport.CurrentMelbeTraLookupItem.ForEachValue_NotNull(lt,
            (lt, item) => {
              logger.Trace($"Lookup item: {item.Text.QuoteIfNeeded()} {item.Prefix} {item.Suffix}");
              OnCompletionChanged(lt, item).NoAwait();
            });

          // The subscription lives only while the R# lookup is shown, so a prediction commit with
          // no lookup open fires nothing.
          myVsPredictionCompleted.Advise(lt, () => {
            logger.Verbose("VS IntelliCode prediction completed, queue hiding R# lookup.");
            // Hiding is queued instead of done inline, so it runs after the current command
            // handling returns.
            threading.Queue(lt, "HideMelbeTraLookup", () => {
              logger.Trace("Fire hide lookup event.");
              transport.HideMelbeTraLookup.Fire();
            });
          });
        });
      }

      TaskEx.NoAwait(OnTransportCreated());
    }

    protected virtual bool IsVsGrayTextVisible() {
      // The live option answers first; reflection over the cascading source is used only when it
      // does not report visible.
      if (myVsPredictionVisible?.Value == true) {
        return true;
      }

      var source = myVsCascadingCompletionSource.Value;
      if (source == null) {
        return false;
      }

      // A non-null _insertionState is read as gray text being shown; this catches cases where the
      // displayed option reports false.
      var result = source.GetDynamicFieldOrProperty("_insertionState", OnError.Ignore) != null;
      // The fallback only matters when the option exists but disagrees, so the warning is logged
      // just in that case.
      if (result && myVsPredictionVisible != null) {
        myLogger.Warn($"False negative? {myVsPredictionVisibleOptionKey.Name} is {myVsPredictionVisible.Value}, " +
                      "but VS gray text seems to be visible.");
      }

      return result;
    }

    protected virtual async Task HideVsGrayText(Lifetime lifetime) {
      // Is there a better way to hide VS gray text?
      // No, VS doesn't provide a public API to hide/prohibit VS gray text.

      if (myVsPredictionEnabled != null && IsVsGrayTextVisible()) {
        // The option write is moved to the main guarded thread before it happens.
        await myThreading.Tasks.YieldTo(lifetime, Scheduling.MainGuard);

        myLogger.Trace($"Disabling VS gray text using {myVsPredictionEnabledOptionKey.Name} text editor option.");
        myVsPredictionEnabled.Value = false;
      }
    }


    /// <summary>
    /// Invoked on <see cref="VsIntellisenseTextControlTransport.CurrentMelbeTraLookupItem"/> when the new lookup item is available.
    /// </summary>
    protected virtual Task OnCompletionChanged(Lifetime lifetime,
      [NotNull] VsIntellisenseTextControlTransport.LookupItemDescriptor lookupItem) {
      return Task.CompletedTask;
    }


    #region IVsTextControlCommandInterceptionProhibited

    bool IVsTextControlCommandInterceptionProhibited.DoNotIntercept(CommandID commandId) {
      // Only Tab and Right Arrow can be handed to the built-in suggestion; any other command stays
      // interceptable even while gray text is shown.
      if (!(commandId.Equals(myTabCommand) || commandId.Equals(myRightArrowCommand))) {
        return false;
      }

      if (!IsVsGrayTextVisible()) {
        myLogger.Trace("VS whole line completion is not visible. Command interception allowed.");
        return false;
      }

      var completeOnRightArrow = IsCommitOnRightArrow();
      // Exactly one of the two keys is released: Right Arrow when the editor commits on Right
      // Arrow, otherwise Tab. The other key is still intercepted.
      var doNotIntercept = completeOnRightArrow ? commandId.Equals(myRightArrowCommand) : commandId.Equals(myTabCommand);
      myLogger.Verbose($"Command: {(VsKnownCommands.VSStd2KCmdID) commandId.ID}" +
                       $", CommitOnRightArrow: {completeOnRightArrow}" +
                       $". Command interception {(doNotIntercept ? "prohibited" : "allowed")}.");

      // Firing here makes an open R# lookup get hidden on a queued step, so the built-in
      // suggestion commits without the lookup staying on screen.
      if (doNotIntercept) {
        myVsPredictionCompleted.Fire();
      }
      return doNotIntercept;
    }


    private readonly CommandID myTabCommand =
      new CommandID(VsKnownCommands.VsStd2KCmdGuid, (int) VsKnownCommands.VSStd2KCmdID.TAB);
    private readonly CommandID myRightArrowCommand =
      new CommandID(VsKnownCommands.VsStd2KCmdGuid, (int) VsKnownCommands.VSStd2KCmdID.RIGHT);
    private readonly ISimpleSignal myVsPredictionCompleted = new SimpleSignal(nameof(myVsPredictionCompleted));

    private bool IsCommitOnRightArrow() {
      // When the editor exposes the Right Arrow option, it is the only source consulted and
      // reflection is skipped.
      if (myVsCompleteOnRightArrow != null) {
        return myVsCompleteOnRightArrow.Value;
      }

      // Without the cascading source neither reflective path can work, so commit on Right Arrow is
      // taken as off and Tab is the released key.
      if (myVsCascadingCompletionSource.Value == null) {
        return false;
      }

      return myOnError.Catch(() => {
        // The field on the source itself is tried first, and the property on its prediction
        // manager host only when that field is absent.
        var (outer170, rightArrow170) = myCompleteOnRightArrow170.Value;
        if (outer170 != null && rightArrow170 != null) {
          return (bool) rightArrow170.GetValue(outer170);
        }

        var (host171, rightArrow171) = myCompleteOnRightArrow171.Value;
        // Both host and property must be found; if either is missing the answer is false.
        return host171 != null && rightArrow171 != null && (bool) rightArrow171.GetValue(host171);
      });
    }

    [CanBeNull]
    private IProperty<T> TryGetLiveOption<T>(ITextView textView, Lifetime lifetime, EditorOptionKey<T> key,
      ILogger logger = null) {
      // Support is checked first so that an unsupported key yields null instead of an exception,
      // as the constructor expects.
      if (textView.IsOptionSupported(key, myOnError)) {
        return textView.TryGetLiveOption(lifetime, key, myOnError);
      }

      logger?.Verbose($"Text view option {key.Name} is not supported.");
      return null;
    }

    #endregion
  }
}
