/*
 * Shows a scrolling window of at most ViewModel.MaxCandidates signatures and marks hidden
 * signatures with dotted bars above or below the list. The only state is myStartPointer.
 * StartIndex, EndIndex and both margin checks are derived from it. PaintInvocables reads those
 * margins to decide which bars to draw. OnActiveSignatureChanged moves the pointer so the newly
 * active signature is in view, and only then calls the base handler.
 */
using System.Drawing;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.MelbeTra.Feature.Services.ParameterInfo;
using JetBrains.UI.Controls;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.Util.Interop;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;
using JetBrains.Util.NetFX.Media.Colors;

namespace JetBrains.PsiFeatures.UIInteractive.Core.ParameterInfo
{
  [View(ViewKind.PopupWindow)]
  public class ParameterInfoControlWithLimitedNumberOfSignatures :
    ParameterInfoControlStub,
    IView<ParameterInfoViewModelWithLimitedNumberOfSignatures>
  {
    /// <summary>
    /// The same thickness is used on every side, but only Top and Bottom are read. They are
    /// converted to pixels for the current DPI.
    /// </summary>
    private static readonly System.Windows.Thickness IndicatorHeight = new System.Windows.Thickness(14);

    /// <summary>
    /// Index of the first visible signature. It is changed only in OnActiveSignatureChanged.
    /// </summary>
    private int myStartPointer;

    public ParameterInfoControlWithLimitedNumberOfSignatures([NotNull] ParameterInfoViewModelWithLimitedNumberOfSignatures viewModel,
                                                             [NotNull] IColorThemeManager themeManager,
                                                             [NotNull] IUIApplicationSimple uiApplication,
                                                             [NotNull] IShellLocks shellLocks,
                                                             [NotNull] ParameterInfoUsagesCollector usagesCollector)
      : base(viewModel, themeManager, uiApplication, shellLocks, usagesCollector)
    {
    }

    protected override int StartIndex => myStartPointer;

    /// <summary>
    /// EndIndex is exclusive and is clamped to the count. For example, with 10 signatures,
    /// MaxCandidates 4 and start 8, 8 + 4 = 12 is at least 10, so EndIndex is 10 and signatures 8
    /// and 9 are shown.
    /// </summary>
    protected override int EndIndex => myStartPointer + ViewModel.MaxCandidates >= InvocablesCount
                                         ? InvocablesCount
                                         : myStartPointer + ViewModel.MaxCandidates;

    protected override int GetTopMargin([NotNull] DpiResolution dpi)
    {
      return ShouldDrawTopMargin() ? IndicatorHeight.ToWinFormsPadding(dpi).Top : 0;
    }

    protected override int GetBottomMargin([NotNull] DpiResolution dpi)
    {
      return ShouldDrawBottomMargin() ? IndicatorHeight.ToWinFormsPadding(dpi).Bottom : 0;
    }

    private bool ShouldDrawTopMargin()
    {
      return myStartPointer > 0;
    }

    private bool ShouldDrawBottomMargin()
    {
      // The bottom bar appears whenever the window stops before the last signature.
      return EndIndex < InvocablesCount;
    }

    protected override void PaintInvocables([NotNull] IGraphicsContainer gc)
    {
      var theme = myThemeManager.CurrentTheme.Value;
      var backgroundBrush = theme.GetColor(ParameterInfoThemeColor.ParameterInfoInactiveBackground).ToWinFormsColor();
      var dottedForeground = theme.GetColor(ParameterInfoThemeColor.ParameterInfoInactiveForeground).ToWinFormsColor();

      var renderParams = myRenderParams.Clone();

      var dottedBlock =
        new RichTextBlock(
          new RichText("- - - - - - -", new TextStyle(JetFontStyles.Bold, theme.GetColor(ParameterInfoThemeColor.ParameterInfoDottedBlockForeground))));

      // The top bar is drawn at y = 0 before the base paints the signatures. The bottom bar is
      // drawn afterwards against the bottom edge of the client area.
      var topMargin = GetTopMargin(gc.Dpi());
      if (topMargin > 0)
      {
        var dottedBounds = new Rectangle(0, 0, ClientRectangle.Width, topMargin);
        using (var solidBrush = new SolidBrush(backgroundBrush))
          gc.Graphics.FillRectangle(solidBrush, dottedBounds);
        dottedBlock.Parameters =
          new RichTextBlockParameters(0, RichTextBlockParameters.ContentAlignment.TopCenter);

        RichTextBlockPainter.Draw(dottedBlock, gc, dottedBounds, renderParams);
      }

      base.PaintInvocables(gc);

      var bottomMargin = GetBottomMargin(gc.Dpi());
      if (bottomMargin > 0)
      {
        var dottedBounds = new Rectangle(0, ClientRectangle.Height - bottomMargin, ClientRectangle.Width, bottomMargin);
        using (var solidBrush = new SolidBrush(backgroundBrush))
          gc.Graphics.FillRectangle(solidBrush, dottedBounds);

        dottedBlock.Parameters =
          new RichTextBlockParameters(0, RichTextBlockParameters.ContentAlignment.BottomCenter);

        RichTextBlockPainter.Draw(dottedBlock, gc, dottedBounds, renderParams);
      }
    }

    protected override void OnActiveSignatureChanged([NotNull] IGraphicsContainer gc, int oldSignature, int newSignature)
    {
      var pointerShift = 0;
      // The pointer shifts just enough to bring the new signature into view. With start 0,
      // MaxCandidates 4 and 10 signatures, EndIndex is 4. Selecting 5 gives a shift of 5 - 4 + 1 =
      // 2, so start becomes 2 and the window 2..5 ends on 5. Moving above the window makes the
      // shift negative, so start lands on the new signature.
      if (newSignature >= EndIndex)
        pointerShift = newSignature - EndIndex + 1;
      else if (newSignature < StartIndex)
        pointerShift = newSignature - StartIndex;

      myStartPointer = myStartPointer + pointerShift;

      // Out-of-range pointers wrap. Going past the end restarts at 0. Going below zero jumps
      // toward the end of the list.
      if (myStartPointer >= InvocablesCount)
        myStartPointer = 0;
      else if (myStartPointer < 0)
        myStartPointer = InvocablesCount - ViewModel.MaxCandidates - 1;


      base.OnActiveSignatureChanged(gc, oldSignature, newSignature);
    }
  }
}
