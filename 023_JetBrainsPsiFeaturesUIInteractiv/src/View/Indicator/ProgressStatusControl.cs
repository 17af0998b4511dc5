/*
 * Draws the solution-analysis indicator as a windowless control whose picture depends on
 * MainState: a static icon, a layered round progress image, or a cycling analyzing-changes image.
 * The constructor wires State changes to start or stop the two animators and to fire the
 * GottenDirty and WantsResize signals, and icon theme changes fire the same two signals. The
 * progress animator calls back into CalcProgressChunkCount and DrawRoundProgress to turn
 * ProgressFraction into a base image plus an overlay for the current phase. The ProgressFraction
 * and ProgressText setters assert dispatcher access, so they must be called on the UI thread.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using JetBrains.Application.Icons;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Indicator;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util.Logging;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Indicator
{
  internal class ProgressStatusControl : IndicatorBase, IWindowlessControl, IConstrainableControl
  {
    private readonly Lifetime myLifetime;
    private readonly bool myInStatusBar;

    private Rectangle myBounds;
    private float myProgressFraction;
    private RichText myProgressText;

    private readonly AbstractAnimator myAnalyzingChangesAnimator;
    private readonly AbstractAnimator myProgressAnimator;
    private readonly IThreading myInvocator;
    private readonly IThemedIconManager myIconManager;

    public ProgressStatusControl(Lifetime lifetime, bool inStatusBar, IThreading invocator, IThemedIconManager themedIconManager)
      : base(lifetime)
    {
      myLifetime = lifetime;
      myInStatusBar = inStatusBar;
      myInvocator = invocator;
      myIconManager = themedIconManager;
      // Cycles the analyzing-changes images; it only animates while its Running flag is set by the
      // State handler below.
      myAnalyzingChangesAnimator = new ImageAnimator(lifetime, this, SolutionAnalysisIndicatorRoundImages.ourAnalyzingChangesImages, 200, themedIconManager);
      myProgressAnimator = new RoundProgressAnimator(lifetime, this);
      // A theme switch can change icon sizes and bitmaps, so the host is asked both to re-measure
      // and to repaint.
      themedIconManager.CurrentIconTheme.Change.FlowInto(lifetime, myWantsResize);
      themedIconManager.CurrentIconTheme.Change.FlowInto(lifetime, myGottenDirty);
      State.Change.Advise_HasNew(lifetime, args =>
        {
          // State handlers touch animators and signals, so they must run on the dispatcher thread.
          myInvocator.Dispatcher.AssertAccess();
          var state = MainState;
          // The round progress animator runs only for LoadingProjects and Analyzing, and not while
          // Interrupted; any other state stops it, so Paint never shows a stale animation frame.
          myProgressAnimator.Running = (state == IndicatorState.LoadingProjects || state == IndicatorState.Analyzing) && !Interrupted;
          myAnalyzingChangesAnimator.Running = state == IndicatorState.AnalyzingChanges && !Interrupted;
          // Repaint and re-layout follow every state change, because Paint may switch between a
          // static icon and an animator.
          FireGottenDirty();

          ((IConstrainableControl) this).WantsResize.Fire();
        }
      );
    }

    public float ProgressFraction
    {
      get { return myProgressFraction; }
      set
      {
        myInvocator.Dispatcher.AssertAccess();

        // Equality check skips redundant repaints: setting 0.5 twice fires GottenDirty only once.
        if (myProgressFraction != value)
        {
          myProgressFraction = value;
          FireGottenDirty();
        }
      }
    }

    public RichText ProgressText
    {
      get { return myProgressText; }
      set
      {
        myInvocator.Dispatcher.AssertAccess();

        myProgressText = value;
      }
    }

    private string myFilesErrorsCountsText = "";

    public string FilesErrorsCountsText
    {
      get { return myFilesErrorsCountsText; }
      set { myFilesErrorsCountsText = value; }
    }

    private readonly SimpleSignal myGottenDirty = new SimpleSignal("GottenDirty");
    private readonly ISimpleSignal myWantsResize = new SimpleSignal("WantsResize");

    void IWindowlessControl.SetBounds(IGraphicsContainer gc, Rectangle bounds) { myBounds = bounds; }
    Rectangle IWindowlessControl.Bounds { get { return myBounds; } }

    void IWindowlessControl.Paint(IGraphicsContainer gc)
    {
      try
      {
        // States map to pictures; NotSupported draws nothing, and an unknown state throws
        // ArgumentOutOfRangeException, which none of the GDI handlers below catch, so it escapes
        // Paint.
        switch (MainState)
        {
          case IndicatorState.Idle:
            // Idle shows the finished image, and HasErrors decides between the errors and
            // no-errors variant.
            gc.Graphics.DrawImageUnscaled(myIconManager.Icons[HasErrors ? SolutionAnalysisIndicatorRoundImages.ourFinsihedErrorsImage : SolutionAnalysisIndicatorRoundImages.ourFinsihedNoErrorsImage].CurrentGdipBitmapNotSure(), myBounds);
            break;
          case IndicatorState.LoadingProjects:
          case IndicatorState.Analyzing:
            myProgressAnimator.Paint(gc.Graphics, myBounds);
            break;
          case IndicatorState.AnalyzingChanges:
            myAnalyzingChangesAnimator.Paint(gc.Graphics, myBounds);
            break;
          case IndicatorState.Disabled:
            gc.Graphics.DrawImageUnscaled(myIconManager.Icons[SolutionAnalysisIndicatorRoundImages.ourOffImage].CurrentGdipBitmapNotSure(), myBounds);
            break;
          // Both cache states share the cache-locked icon, just as Stopped and Suspended share the
          // paused icon.
          case IndicatorState.CachesLocked:
          case IndicatorState.CacheIsBeingRebuilt:
            gc.Graphics.DrawImageUnscaled(myIconManager.Icons[SolutionAnalysisIndicatorRoundImages.ourCacheLockedImage].CurrentGdipBitmapNotSure(), myBounds);
            break;
          case IndicatorState.Stopped:
          case IndicatorState.Suspended:
            gc.Graphics.DrawImageUnscaled(myIconManager.Icons[SolutionAnalysisIndicatorRoundImages.ourPausedImage].CurrentGdipBitmapNotSure(), myBounds);
            break;
          case IndicatorState.NotSupported:
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
      catch (AccessViolationException ex)
      {
        // Excpetion from gdi, can be ignored
        Logger.LogExceptionSilently(ex);
      }
      catch (InvalidOperationException ex)
      {
        // Another exception from gdi
        Logger.LogExceptionSilently(ex);
      }
      catch (ExternalException ex)
      {
        // And another. Just ignore this gdi exceptions
        Logger.LogExceptionSilently(ex);
      }
    }

    ISimpleSignal IWindowlessControl.GottenDirty { get { return myGottenDirty; } }

    private void FireGottenDirty() => myGottenDirty.Fire();

    ISimpleSignal IConstrainableControl.WantsResize { get { return myWantsResize; } }
    bool IConstrainableControl.AutoActivate { get; set; }

    void IConstrainableControl.SetLayout(LayoutResult layout)
    {
    }

    Size IConstrainableControl.GetDesiredSize(IGraphicsContainer gc, Size limit)
    {
      // Size comes from the off icon in every state, clipped to the layout limit, so the control
      // never changes size with the state.
      Size icosSize = myIconManager.Icons[SolutionAnalysisIndicatorRoundImages.ourOffImage].MeasureGdip();
      return icosSize.Constrained(limit);
    }

    /// <summary>
    /// Ignores the graphics and bounds and always returns the shared chunk-count constant.
    /// </summary>
    public int CalcProgressChunkCount(Graphics g, Rectangle bounds)
    {
      return SolutionAnalysisIndicatorRoundImages.ROUND_PROGRESS_CHUNK_COUNT;
    }

    /// <summary>
    /// Draws two layers into the same bounds: the progress image indexed by chunkCount, then the
    /// animation overlay indexed by animationPhase; both indices must lie inside the arrays chosen
    /// by MainState.
    /// </summary>
    public void DrawRoundProgress(Graphics g, Rectangle bounds, int chunkCount, int animationPhase)
    {
      g.DrawImageUnscaled(myIconManager.Icons[GetRoundProgressImages()[chunkCount]].CurrentGdipBitmapNotSure(), bounds);
      g.DrawImageUnscaled(myIconManager.Icons[GetRoundProgressAnimationImages()[animationPhase]].CurrentGdipBitmapNotSure(), bounds);
    }

    private IconId[] GetRoundProgressImages()
    {
      // Analyzing uses the loading image set; every other state, such as LoadingProjects, uses the
      // errors or no-errors set depending on HasErrors.
      if (MainState == IndicatorState.Analyzing)
        return SolutionAnalysisIndicatorRoundImages.ourLoadingProgressImages;
      return HasErrors ? SolutionAnalysisIndicatorRoundImages.ourErrorsProgressImages : SolutionAnalysisIndicatorRoundImages.ourNoErrorsProgressImages;
    }

    private IconId[] GetRoundProgressAnimationImages()
    {
      // Picks the overlay set by the same rule as GetRoundProgressImages, so base and overlay
      // always come from matching sets.
      if (MainState == IndicatorState.Analyzing)
        return SolutionAnalysisIndicatorRoundImages.ourLoadingProgressAnimationImages;
      return HasErrors ? SolutionAnalysisIndicatorRoundImages.ourErrorsProgressAnimationImages : SolutionAnalysisIndicatorRoundImages.ourNoErrorsProgressAnimationImages;
    }
  }
}
