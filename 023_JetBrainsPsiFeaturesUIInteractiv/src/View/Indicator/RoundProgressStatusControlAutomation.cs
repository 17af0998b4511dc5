/*
 * Models the round indicator for UI automation: State and ProgressFraction are inputs, an
 * animation phase advances on a timer while the state is animated, and a binding recomputes
 * RoundIcon from those three values through GetCurrentIcon. Two views render RoundIcon, one as a
 * WPF image through DataContext and one as a windowless bitmap that follows the icon's live
 * screen-DPI bitmap. All three public properties are tied to the primary thread of the given
 * threading.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Extensions;
using JetBrains.Application.Icons;
using JetBrains.Application.Icons.EffectsOnIcons;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Icons.ComposedIcons;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator;
using JetBrains.UI.Controls;
using JetBrains.UI.Icons;
using JetBrains.UI.Options.Helpers.Controls;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util;
using JetBrains.UI.DataFlow;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  public class RoundProgressStatusControlAutomation : AAutomation
  {
    [NotNull] public readonly IProperty<double> ProgressFraction;
    [NotNull] public readonly IProperty<IconId> RoundIcon;
    [NotNull] public readonly IProperty<IndicatorState> State;

    public RoundProgressStatusControlAutomation(Lifetime lifetime, IThreading threading)
    {
      RoundIcon = new Property<IconId>("RoundIcon");
      // Range 0 to 1 keeps GetCurrentIcon's index in bounds: a fraction of 1 maps to Length - 1,
      // the last image.
      ProgressFraction = new Property<double>("ProgressFraction").EnsureNotOutside(0, 1);
      State = new Property<IndicatorState>("State");

      var animationPhase = CreateAnimationPhaseRunner(lifetime, State);

      // RoundIcon is recomputed whenever State, the animation phase or ProgressFraction changes,
      // so each timer tick yields a new icon while animating.
      PropertyBinding.Create3(
        lifetime,
        State, animationPhase, ProgressFraction,
        RoundIcon, GetCurrentIcon);

      RoundIcon.EnsurePrimaryThread(threading);
      ProgressFraction.EnsurePrimaryThread(threading);
      State.EnsurePrimaryThread(threading);
    }


    [NotNull]
    private static IProperty<byte> CreateAnimationPhaseRunner([NotNull] Lifetime lifetime, [NotNull] IProperty<IndicatorState> state)
    {
      // Phase is a byte, so the increment wraps from 255 back to 0; GetCurrentIcon only uses it
      // modulo array lengths.
      var AnimationPhase = new Property<byte>(lifetime, "AnimationPhase");

      // The phase timer runs only while the main state is an animated one (loading, analyzing,
      // analyzing changes) and the state is not interrupted, and it stops with that lifetime.
      state.Select(lifetime, "IsAnimating", st => (st & IndicatorState.Mask) is IndicatorState.LoadingProjects or IndicatorState.Analyzing or IndicatorState.AnalyzingChanges && !st.Has(IndicatorState.Interrupted)).WhenTrue(lifetime,
        lifeAnimating =>
        {
          const double roundTime = 1;
          // Tick interval is one second divided by the chunk count, so a full round of phases
          // takes one second; the timer lives only as long as lifeAnimating and stops when the
          // state leaves the animated set.
          new Timer(lifeAnimating, TimeSpan.FromSeconds(roundTime/SolutionAnalysisIndicatorRoundImages.ROUND_PROGRESS_CHUNK_COUNT), repeat: true, action: () =>
          {
            AnimationPhase.Value++;
          });
        });

      return AnimationPhase;
    }

    private static IconId GetCurrentIcon(IndicatorState state, byte nAnimationPhase, double fProgressFraction)
    {
      // The mask keeps only the main-state part, leaving flags such as Errors and Warnings to the
      // Has checks.
      switch (state & (IndicatorState) 0b11111)
      {
        case IndicatorState.Idle:
          // Errors take precedence over Warnings when both flags are set.
          if (state.Has(IndicatorState.Errors)) return SolutionAnalysisIndicatorRoundImages.ourFinsihedErrorsImage;
          if (state.Has(IndicatorState.Warnings)) return SolutionAnalysisIndicatorRoundImages.ourFinsihedWarningsImage;

          return SolutionAnalysisIndicatorRoundImages.ourFinsihedNoErrorsImage;
        case IndicatorState.LoadingProjects:
          {
            var hasErrors = state.Has(IndicatorState.Errors);
            var hasWarnings = state.Has(IndicatorState.Warnings);

            var roundImages = hasErrors ? SolutionAnalysisIndicatorRoundImages.ourErrorsProgressImages :
              hasWarnings ? SolutionAnalysisIndicatorRoundImages.ourWarningsProgressImages : SolutionAnalysisIndicatorRoundImages.ourNoErrorsProgressImages;

            // The index scales over Length - 1: with 9 images, 0.5 selects index 4 and 1.0 selects
            // index 8.
            var image = roundImages[(int) (fProgressFraction*(roundImages.Length - 1))];

            roundImages = hasErrors ? SolutionAnalysisIndicatorRoundImages.ourErrorsProgressAnimationImages :
              hasWarnings ? SolutionAnalysisIndicatorRoundImages.ourWarningsProgressAnimationImages : SolutionAnalysisIndicatorRoundImages.ourNoErrorsProgressAnimationImages;

            // Modulo cycles the overlay continuously as the phase keeps increasing.
            var animationImage = roundImages[nAnimationPhase%roundImages.Length];

            return CompositeIconId.Compose(image, animationImage);
          }
        case IndicatorState.Analyzing:
          {
            // Analyzing ignores the Errors and Warnings flags and always uses the loading sets.
            var image = SolutionAnalysisIndicatorRoundImages.ourLoadingProgressImages[(int) (fProgressFraction*(SolutionAnalysisIndicatorRoundImages.ourLoadingProgressImages.Length - 1))];
            var animationImage = SolutionAnalysisIndicatorRoundImages.ourLoadingProgressAnimationImages[nAnimationPhase%SolutionAnalysisIndicatorRoundImages.ourLoadingProgressAnimationImages.Length];

            return CompositeIconId.Compose(image, animationImage);
          }
        case IndicatorState.AnalyzingChanges:
          // Shifting right by one holds each image for two ticks, so this cycle runs at half the
          // timer rate.
          return SolutionAnalysisIndicatorRoundImages.ourAnalyzingChangesImages[(nAnimationPhase >> 1) % SolutionAnalysisIndicatorRoundImages.ourAnalyzingChangesImages.Length];
        case IndicatorState.Disabled:
          return SolutionAnalysisIndicatorRoundImages.ourOffImage;
        case IndicatorState.CachesLocked:
        case IndicatorState.CacheIsBeingRebuilt:
          return SolutionAnalysisIndicatorRoundImages.ourCacheLockedImage;
        case IndicatorState.Stopped:
        case IndicatorState.Suspended:
          return SolutionAnalysisIndicatorRoundImages.ourPausedImage;
        case IndicatorState.NotSupported: 
          //We still want this feature to be dimmed out to pullattention to the fact that it is not functioning.
          return new EffectOnIconId(SolutionAnalysisIndicatorRoundImages.ourOffImage, 0.3);
        default:
          // Reports only the masked main part, the value that failed to match.
          throw new ArgumentOutOfRangeException("state",(state & (IndicatorState)0b11111), "Unexpected state main part.");
      }
    }
  }

  [ViewAttribute(ViewKind.Self)]
  public class RoundProgressStatusControlView : ViewControl<RoundProgressStatusControlAutomation>
  {
    /// <summary>
    /// Each new RoundIcon value becomes the DataContext of a vertically centred themed image.
    /// </summary>
    protected override System.Windows.UIElement OnRenderView(Lifetime lifetime, [NotNull] RoundProgressStatusControlAutomation automation)
    {
      var imageView = new ThemedIconViewImage {VerticalAlignment = System.Windows.VerticalAlignment.Center};
      automation.RoundIcon.FlowInto(lifetime, imageView, System.Windows.FrameworkElement.DataContextProperty);
      return imageView;
    }
  }

  [ViewAttribute(ViewKind.WindowlessControl)]
  public class RoundProgressStatusControlWindowlessControl : BitmapWindowlessControl, IView<RoundProgressStatusControlAutomation>
  {
    public RoundProgressStatusControlWindowlessControl(Lifetime lifetime, RoundProgressStatusControlAutomation automation, IThemedIconManager iconman)
    {
      // For each non-null icon, its live screen-DPI bitmap flows into Bitmap for that icon's
      // lifetime, so replacing the icon ends the previous bitmap subscription.
      automation.RoundIcon.ForEachValue_NotNull(lifetime, (lifeIcon, icon) =>
      {
        iconman.Icons[icon].LiveGdipBitmapScreenDpi.FlowInto(lifeIcon, Bitmap, o => o);
      });
    }
  }
}
