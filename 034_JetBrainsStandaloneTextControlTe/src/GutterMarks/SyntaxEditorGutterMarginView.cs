/*
 * Draws gutter glyph icons beside an editor view as a WPF element. Glyph data comes from the
 * session's forward response. Whenever that response or the editor layout changes, arrange is
 * invalidated. ArrangeCore then rebuilds the arranged-glyph list, and OnRender paints it. Tooltips
 * and mouse handling hit-test against that same list. The transport's anchoring-rectangle call is
 * answered synchronously by mapping a document offset to a visible view line.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Icons.ComponentIntegration;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Serialization;
using JetBrains.Platform.UIInteractive.Text.TextControl.GutterMarks;
using JetBrains.Rd.Tasks;
using JetBrains.Standalone.TextControl.TextControl.Extensions;
using JetBrains.Standalone.TextControl.TextControl.TextControlComponents;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup.GutterMarksTransport;
using JetBrains.UI.Application;
using JetBrains.UI.SrcView.Tooltips.Avalon;
using JetBrains.Util;
using JetBrains.Util.Collections;
using JetBrains.Util.Logging;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Media.Icons;
using JetBrains.Util.Special;
using JetBrains.Util.Threading.Tasks;
using Size = System.Windows.Size;

namespace JetBrains.Standalone.TextControl.TextControl.GutterMarks
{
  internal partial class SyntaxEditorGutterMarginView : UIElement
  {
    private readonly IEditorView myEditorView;
    [NotNull] private readonly IUIApplication myUiapp;
    private readonly GutterMarksInLinesSession myTransportLineSession;
    
    private readonly ILogger myLogger = Logger.GetLogger<SyntaxEditorGutterMarginView>();
    /// <summary>
    /// Rebuilt by arrangeInternal and read by OnRender and the hit-tests; after each arrange it is
    /// ordered by each glyph's top edge.
    /// </summary>
    private readonly List<ArrangedGlyph> myArrangedGlyphs = new List<ArrangedGlyph>();
    private static readonly JetSize StandardGlyphSize = new JetSize(16, 16);
    
    /// <summary>
    /// A glyph already placed in this element's local coordinates, paired with the line info it
    /// came from and its resolved image.
    /// </summary>
    public readonly struct ArrangedGlyph
    {
      /// <summary>
      /// Key selector used by arrangeInternal to sort glyphs top to bottom.
      /// </summary>
      [PublicAPI]
      public static readonly Func<ArrangedGlyph, double> FGetTop = glyph => glyph.Bounds.Top;

      public readonly JetRect Bounds;
      public readonly LineGlyphInfo GlyphInfo;
      [NotNull] public readonly ImageSource Image;

      public ArrangedGlyph(in JetRect bounds, in LineGlyphInfo glyphInfo, [NotNull] ImageSource image)
      {
        Bounds = bounds;
        GlyphInfo = glyphInfo;
        // A null image throws, so every stored glyph has something to draw.
        Image = image ?? throw new ArgumentNullException(nameof(image));
      }
    }

    /// <summary>
    /// Stops arrangeInternal from running again while it is already running.
    /// </summary>
    [NotNull] private readonly LocalReentrancyGuard myLocalReentrancyGuard = new LocalReentrancyGuard();

    public SyntaxEditorGutterMarginView(Lifetime lifetime,
      IEditorView editorView, IUIApplication uiapp,
      GutterMarksTransport transport,
      GutterMarksInLinesSession session,
      SyntaxEditorCoords coords)
    {
      myEditorView = editorView;
      myUiapp = uiapp;
      myTransportLineSession = session;
      
      // Glyphs whose bounds fall outside the margin are cut off instead of painting over
      // neighbouring elements.
      ClipToBounds = true;
      var lifeComponents = lifetime;

      // Advise_HasNew reacts only to new non-empty values of the response, so a fresh backend
      // answer triggers a re-arrange.
      session.FwdGlyphsInLinesResponse.Change.Advise_HasNew(lifetime, InvalidateArrange);  // invalidate when markup is back
      editorView.OnLayoutChanged().Advise(lifetime, InvalidateArrange); // invalidate when lines get reflowed, so we get the new data!
     
      AvalonTooltips.OnGetJetTooltipEvent(this, lifetime, (_, args) =>
      {
        if (HitTestGlyphs(args.GetPointInVisual(this), out var glyph))
        {
          args.SetTooltipFuture(this, GutterMarkTransportAvalonHelpers.TransportGetTooltipAsync(lifetime, glyph.GlyphInfo, this, glyph.Bounds, transport, args.UIApplication));
        }
      });

      // The hit-test callback gives the mouse handler the glyph's info and bounds, or null when no
      // glyph is under the point.
      GutterMarkTransportAvalonHelpers.HandleMouse(lifetime, transport, this, uiapp.Threading, uiapp.MainWindowPopupWindowContext.Source, uiapp.WindowsHookManager, pt =>
      {
        if (!HitTestGlyphs(pt, out var glyph))
          return null;

        return (glyph.GlyphInfo, glyph.Bounds);
      });
      
      // The handler receives a document offset in Item1, which it maps to a view line, and passes
      // Item3 on to the anchoring-rectangle builder.
      transport.FwdTmpTryGetGutterMarkAnchoringRect.SetSync((e, tuple) =>
      {
        var position = myUiapp.ShellLocks.UsingReadLock(() => coords.DocOffsetToTextPosition(tuple.Item1));
        var viewLine = editorView.GetViewLine(position);
        // A default visibility means the line is not laid out, so no rectangle can be given and
        // null is returned.
        if (viewLine.Visibility == default(TextViewLineVisibility))
          return null;

        GeneralTransform bottomTransform = null;
        var boundsLocal = GetLocalCoordinateMatchingLine(viewLine, ref bottomTransform);
        var rect = GutterMarkTransportAvalonHelpers.MakeAnchoringRectForJpm(lifeComponents, this, boundsLocal, uiapp.WindowsHookManager, tuple.Item3);
        return RdAnchoringRect.Wrap(e, rect);
      });
    }

    private void ArrangeGlyphs()
    {
      ILoggerEx.Trace(myLogger, $"Arranging glyphs.");
      // TryExecute returns false when the guard is already held. The arrange is then retried by
      // invalidating again at idle priority instead of being lost.
      if (!myLocalReentrancyGuard.TryExecute(arrangeInternal))
      {
        ILoggerEx.Trace(myLogger, $"Prevented reentrancy in arranging glyphs, queueing to invalidate arrange later.");
        myUiapp.Threading.Dispatcher.BeginInvoke("RetryArrangeLater", () => InvalidateArrange(), TaskPriority.Idle);
      }
    }

    protected override void ArrangeCore(Rect finalRect)
    {
      base.ArrangeCore(finalRect);

      try
      {
        ArrangeGlyphs();
      }
      catch (Exception e)
      {
        // Any error is logged and swallowed, so the base arrange has already run and layout
        // continues.
        myLogger.Error(e); // It is fairly safe to swallow, because it's only glyphs in the margin, not the whole UI.
      }
    }
    
    protected override void OnRender(DrawingContext drawingContext)
    {
      foreach (var glyph in myArrangedGlyphs)
      {
        drawingContext.DrawImage(glyph.Image, glyph.Bounds.ToAvalonRect());
      }
    }

    private void arrangeInternal()
    {
      // Clearing first means glyphs for lines no longer in the response disappear.
      myArrangedGlyphs.Clear();

      // Shared by reference across all glyphs in one pass, starting from null.
      GeneralTransform bottomTransform = null;
      foreach (var glyphInfo in myTransportLineSession.FwdGlyphsInLinesResponse.Value.EmptyIfNull())
      {
        try
        {
          // The midpoint of the line's view-buffer range picks the view line, clamped to the
          // current snapshot length. For example, a range of 100..140 gives 120; with a snapshot
          // of length 110 it becomes 110.
          var middleOfTheLine = Math.Min(((glyphInfo.LineRequest.Identity.VisualBufferRangeNoLineBreak.StartOffset +
                                glyphInfo.LineRequest.Identity.VisualBufferRangeNoLineBreak.EndOffset) / 2),
            myEditorView.CurrentSnapshot.Length);
          var viewLine = myEditorView.GetViewLine(middleOfTheLine);
          // Glyphs whose line is not laid out are skipped, not drawn.
          if (viewLine.Visibility == default(TextViewLineVisibility))
            continue;
          ImageSource icon;
          try
          {
            icon = myUiapp.Theming.Icons[glyphInfo.GlyphIcon].CurrentImageSource;
          }
          catch (Exception e)
          {
            myLogger.Error(e, $"Could not render the icon image.");
            // A failed icon lookup still gets a placeholder, so the glyph stays clickable.
            icon = IconPlaceholderWindows.IconPlaceholderAvalon;
          }

          var boundsLocal = GetLocalCoordinateMatchingLine(viewLine, ref bottomTransform);
          myArrangedGlyphs.Add(new ArrangedGlyph(boundsLocal, glyphInfo, icon));
        }
        catch (Exception e)
        {
          // A failure on one glyph is logged and the loop goes on with the rest.
          myLogger.Error(e, $"Could not arrange glyph for line {glyphInfo.LineRequest.QuoteIfNeeded()}, icon {glyphInfo.GlyphIcon.QuoteIfNeeded()}.");
        }
      }
    
      myArrangedGlyphs.Sort(Comparer.Create(ArrangedGlyph.FGetTop));
      
      // Requests a repaint so OnRender draws the new list.
      InvalidateVisual();
    }
  }
}
