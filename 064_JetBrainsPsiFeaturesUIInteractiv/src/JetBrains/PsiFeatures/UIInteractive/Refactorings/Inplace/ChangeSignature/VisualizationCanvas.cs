/*
 * Draws a before-and-after view of a signature change: the old signature in one row, the new one
 * three signature heights lower, with colored rounded outlines around added, removed and
 * arrow-linked items and arrows between linked items. Init stores the model and sizes the control,
 * and OnPaint then lays out both rows. CalcWidth gives each item's width, and PaintItem must use
 * exactly that width so the cursor passed by ref ends where the measurement predicted. Items form
 * a tree whose children are indices into the same list, with the last list entry as the root.
 * PaintItem records each outlined item's rectangle in a per-paint dictionary, which the arrow
 * drawing then looks up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.Icons;
using JetBrains.Application.UI.Icons;
using JetBrains.Application.UI.Utils;
using JetBrains.Extension;
using JetBrains.MelbeTra.InplaceRefactorings.Resources;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.UI.Icons;
using JetBrains.UI.Options.Helpers;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Windows;
using JetBrains.MelbeTra.Resources.Shell;
using ColorTranslator = System.Drawing.ColorTranslator;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Inplace.ChangeSignature
{
  class VisualizationCanvas : ScrollableControl
  {
    private const int IMAGE_GAP = 5;
    /// <summary>
    /// The empty space between the two rows is this many signature heights: the old row spans 0 to
    /// h and the new row spans 3h to 4h.
    /// </summary>
    private const float VERTICAL_SPACE_FACTOR = 2f;

    private static readonly IconId ourAddedParameterImage = RefactoringsInplaceThemedIcons.AddedParameter.Id;
    private static readonly IconId ourRemovedParameterImage = RefactoringsInplaceThemedIcons.RemovedParameter.Id;

    /// <summary>
    /// Read from SystemColors when the control is constructed, so it is an instance field while the
    /// fixed change colors are static.
    /// </summary>
    private readonly Color NORMAL_COLOR;
    private static readonly Color MODIFIED_COLOR = Color.Blue;
    private static readonly Color ADDED_COLOR = Color.Green;
    private static readonly Color REMOVED_COLOR = Color.Red;

    /// <summary>
    /// All three fonts are two points larger than the system default and are disposed in Dispose.
    /// </summary>
    private readonly Font myFont;
    private readonly Font myBoldFont;
    private readonly Font myModifiedFont;

    private ApplyChangeSignatureModel myModel;

    [NotNull] private readonly IThemedIconManager myThemedIconManager;

    public VisualizationCanvas([NotNull] IThemedIconManager themedIconManager)
    {
      myThemedIconManager = themedIconManager ?? throw new ArgumentNullException(nameof(themedIconManager));
      var defaultFont = SystemFonts.DefaultFont;
      myFont = new Font(defaultFont.FontFamily, defaultFont.SizeInPoints + 2);
      myBoldFont = new Font(defaultFont.FontFamily, defaultFont.SizeInPoints + 2, FontStyle.Bold);
      myModifiedFont = new Font(defaultFont.FontFamily, defaultFont.SizeInPoints + 2, FontStyle.Underline);
      NORMAL_COLOR = SystemColors.ControlText;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        myFont.Dispose();
        myBoldFont.Dispose();
        myModifiedFont.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// OnPaint reads myModel, so Init has to run before the control paints, and the model must be
    /// stored before CalcDesiredSize reads it.
    /// </summary>
    public void Init(ApplyChangeSignatureModel model)
    {
      myModel = model;
      var desiredSize = CalcDesiredSize();
      // The full content size becomes the scroll extent, even when the visible size below is
      // narrower.
      AutoScrollMinSize = desiredSize;

      var window = IMainWindowEx.TryGetActiveWindow(Shell.Instance.GetComponent<IUIApplication>().MainWindow);
      var windowBounds = window != null ? window.GetBounds() : ScreenUtil.PrimaryScreenWorkingArea;

      var workingArea = ScreenUtil.GetWorkingArea(windowBounds);
      var maxWidth = workingArea.Width * 3 / 4;
      // Example: with a working area 1600 wide, the cap is 1200, so a 1500-wide drawing gets a
      // 1200-wide control with extra height for the horizontal scrollbar, so the bar does not
      // cover the second row.
      Size = desiredSize.Width <= maxWidth ? desiredSize : new Size(maxWidth, desiredSize.Height + SystemInformation.HorizontalScrollBarHeight);
    }

    private Size CalcDesiredSize()
    {
      using (var g = CreateGraphics())
      {
        var signatureHeight = GetSignatureHeight(g);
        // Two rows plus two heights of space gives 4h, and IMAGE_GAP is added as bottom margin.
        var height = signatureHeight * (2 * VERTICAL_SPACE_FACTOR) + IMAGE_GAP;

        // The last entry of each list is the root of that signature's tree, so its width is the
        // whole row's width.
        var oldItem = myModel.OldItems.LastOrDefault();
        var newItem = myModel.NewItems.LastOrDefault();
        var oldWidth = CalcWidth(oldItem, g, out _, myModel.OldItems);
        var newWidth = CalcWidth(newItem, g, out _, myModel.NewItems);
        var width = System.Math.Max(oldWidth, newWidth);

        return new Size((int) System.Math.Ceiling(width), (int) System.Math.Ceiling(height));
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      var g = e.Graphics;
      // Restores the caller's rendering settings after the quality modes below are changed.
      using (g.PushState())
      {
        g.InterpolationMode = InterpolationMode.Bicubic;
        g.CompositingMode = CompositingMode.SourceOver;
        g.CompositingQuality = CompositingQuality.HighQuality;
        g.PixelOffsetMode = PixelOffsetMode.HighQuality;
        g.SmoothingMode = SmoothingMode.HighQuality;

        // AutoScrollPosition is negative when scrolled, so adding it shifts the drawing up and
        // left.
        var scrollPosition = AutoScrollPosition;
        var surrounds = new Dictionary<ChangeSignatureItem, RectangleF>();
        var oldItem = myModel.OldItems.LastOrDefault();
        var newItem = myModel.NewItems.LastOrDefault();
        var oldWidth = CalcWidth(oldItem, g, out _, myModel.OldItems);
        var newWidth = CalcWidth(newItem, g, out _, myModel.NewItems);

        // Centers the narrower row under or over the wider one. For example, old 200 and new 300
        // give an old offset of 50 and a new offset of 0.
        float oldOffeset = oldWidth < newWidth ? (newWidth - oldWidth) / 2 : 0;
        float newOffeset = newWidth < oldWidth ? (oldWidth - newWidth) / 2 : 0;

        PaintSignature(g, oldItem, oldOffeset + scrollPosition.X, scrollPosition.Y, surrounds, myModel.OldItems);

        var signatureHeight = GetSignatureHeight(g);
        PaintSignature(g, newItem, newOffeset + scrollPosition.X,
          signatureHeight * (1 + VERTICAL_SPACE_FACTOR) + scrollPosition.Y, surrounds, myModel.NewItems);

        if (myModel.Arrows.Count > 0)
        {
          foreach (var arrow in myModel.Arrows)
          {
            // Arrow ends are list indices. Their rectangles exist because PaintItem outlines every
            // arrow-linked item.
            var oldRect = surrounds[myModel.OldItems[arrow.From]];
            var newRect = surrounds[myModel.NewItems[arrow.To]];
            DrawArrow(g, oldRect, newRect);
          }
        }
        else
        {
          // draw auto-generated arrow
          var x = oldOffeset + oldWidth / 2 + scrollPosition.X;
          // Runs down the center of the old row, from just below it to 2 * IMAGE_GAP above the new
          // row, leaving room for the arrowhead.
          var beginPoint = new PointF(x, signatureHeight + IMAGE_GAP + scrollPosition.Y);
          var endPoint = new PointF(x,
            signatureHeight * (1 + VERTICAL_SPACE_FACTOR) - IMAGE_GAP * 2 + scrollPosition.Y);
          using (var pen = new Pen(NORMAL_COLOR, IMAGE_GAP))
          {
            g.DrawLine(pen, beginPoint, endPoint);
            DrawArrowEnd(g, pen, beginPoint, endPoint);
          }
        }
      }
    }

    private void PaintSignature(Graphics g, ChangeSignatureItem item, float left, float top, Dictionary<ChangeSignatureItem, RectangleF> lines, List<ChangeSignatureItem> idToItem)
    {
      PaintItem(g, ref left, top, item, lines, idToItem);
    }

    private float GetSignatureHeight(Graphics g)
    {
      return myFont.GetHeight(g) * 1.5f;
    }

    private void PaintItem(Graphics g, ref float left, float top, ChangeSignatureItem item, Dictionary<ChangeSignatureItem, RectangleF> surrounds,
                           List<ChangeSignatureItem> idToItem)
    {
      // height is the bare text line height, while signatureHeight is 1.5 times that and is the
      // height of the outline.
      var height = myFont.GetHeight(g);
      var signatureHeight = GetSignatureHeight(g);
      var width = CalcWidth(item, g, out var gap, idToItem);
      // gap is half a signature height when the item gets an outline, which leaves room for the
      // rounded ends. Otherwise it is 0.
      var left1 = left + gap;

      Color? color = null;
      IconId imageId = null;
      switch (item.State)
      {
        case ChangeSignatureState.Added:
          imageId = ourAddedParameterImage;
          color = ADDED_COLOR;
          break;
        case ChangeSignatureState.Removed:
          imageId = ourRemovedParameterImage;
          color = REMOVED_COLOR;
          break;
      }

      // Linking by an arrow overrides the added or removed color with MODIFIED_COLOR but keeps the
      // icon.
      if (myModel.Arrows.Any(a => myModel.OldItems[a.From] == item || myModel.NewItems[a.To] == item))
      {
        // We need to draw surround cause we draw arrow from it
        color = MODIFIED_COLOR;
      }

      if (imageId != null)
      {
        var image = myThemedIconManager.Icons[imageId].CurrentGdipBitmapNotSure();
        // The icon is centered vertically in the signature height, and the cursor moves past it
        // plus IMAGE_GAP, matching what CalcWidth added.
        g.DrawImage(image, left1, top + (float) (signatureHeight - image.Height) / 2);
        left1 += image.Width + IMAGE_GAP;
      }

      if (item.Children.IsEmpty())
      {
        var font = item.IsChanged ? myModifiedFont : myFont;
        if (item.IsBold)
        {
          // A bold leaf is expected to be unchanged, and bold wins the font choice either way.
          Logger.Assert(!item.IsChanged, "!leafItem.HasChanged");
          font = myBoldFont;
        }

        var textColor = item.IsChanged ? MODIFIED_COLOR : NORMAL_COLOR;
        using (var brush = new SolidBrush(textColor))
          g.DrawString(item.Text, font, brush, left1, top + (float) (signatureHeight - height) / 3);
      }
      else
      {
        foreach (var itemChild in item.Children)
        {
          var child = idToItem[itemChild];
          // Each child advances left1 by its own width, so children are laid out left to right in
          // the order listed.
          PaintItem(g, ref left1, top, child, surrounds, idToItem);
        }
      }

      if (color.HasValue)
      {
        var right = left + width;
        var bottom = top + signatureHeight;
        using (var pen = new Pen(color.Value, 2))
        {
          // Draws a capsule: the straight top and bottom edges between the gaps, then left and
          // right half circles with a diameter of signatureHeight - 2 that fill those gaps.
          g.DrawLine(pen, left + gap, top + 1, right - gap, top + 1);
          g.DrawLine(pen, left + gap, bottom - 1, right - gap, bottom - 1);
          var reCtangleToConstruct = ((float) signatureHeight) - 2;
          g.DrawArc(pen, left + 1, top + 1, reCtangleToConstruct, reCtangleToConstruct, 90, 180);
          g.DrawArc(pen, right - signatureHeight - 1, top + 1, reCtangleToConstruct, reCtangleToConstruct, -90, 180);
        }

        // Keyed by item with Add, so one item can be outlined only once per paint. The dictionary
        // is rebuilt on every OnPaint.
        surrounds.Add(item, new RectangleF(left + gap, top, width - gap * 2, signatureHeight));
      }

      // Advances the caller's cursor by the measured width, which includes both gaps.
      left += width;
    }

    /// <summary>
    /// Recurses through children using the same index lookup as PaintItem. It adds the icon width
    /// plus IMAGE_GAP for added or removed items and two gaps for any outlined item, mirroring
    /// PaintItem's layout.
    /// </summary>
    private float CalcWidth(ChangeSignatureItem item, Graphics g, out float gap, List<ChangeSignatureItem> idToItems)
    {
      float width;
      if (item.Children.IsEmpty())
      {
        var text = item.Text;
        var font = item.IsBold ? myBoldFont : myFont;
        width = MeasureStringCorrectly(g, text, font);
      }
      else
      {
        width = 0;
        foreach (var child in item.Children)
        {
          width += CalcWidth(idToItems[child], g, out _, idToItems);
        }
      }

      var needDecoration = false;
      switch (item.State)
      {
        case ChangeSignatureState.Added:
          width += myThemedIconManager.Icons[ourAddedParameterImage].MeasureGdip().Width + IMAGE_GAP;
          needDecoration = true;
          break;
        case ChangeSignatureState.Removed:
          width += myThemedIconManager.Icons[ourRemovedParameterImage].MeasureGdip().Width + IMAGE_GAP;
          needDecoration = true;
          break;
      }

      if (myModel.Arrows.Any(a => myModel.OldItems[a.From] == item || myModel.NewItems[a.To] == item))
      {
        // We need to draw surround cause we draw arrow from it
        needDecoration = true;
      }

      gap = needDecoration ? GetSignatureHeight(g)/2 : 0; 
      return width + 2 * gap;
    }

    private static float MeasureStringCorrectly(Graphics g, string text, Font font)
    {
      // Strips one trailing space, measures the rest, and adds the width of a lone space. For
      // example, "int " measures as "int" plus " ", so trailing spaces count toward the width. A
      // single " " stops the recursion.
      if (text.EndsWith(" ") && text != " ")
      {
        return MeasureStringCorrectly(g, text.Substring(0, text.Length - 1), font) + g.MeasureString(" ", font).Width;
      }

      return g.MeasureString(text, font).Width;
    }

    /// <summary>
    /// A closed horizontal interval used to place arrows between outlines.
    /// </summary>
    private class Range
    {
      public readonly float Min;
      public readonly float Max;


      public Range(float min, float max)
      {
        Min = min;
        Max = max;
      }

      public float Center => (Min + Max) / 2;

      public float Length => Max - Min;

      public bool IntersectsWith(Range range)
      {
        // Inclusive: ranges that only touch at an edge count as intersecting.
        return !(range.Max < Min) &&
               !(range.Min > Max);
      }
    }

    private static void DrawArrow(Graphics g, RectangleF source, RectangleF target)
    {
      var sourceRange = new Range(source.Left, source.Right);
      var targetRange = new Range(target.Left, target.Right);
      float sourceX, targetX;
      // When the outlines overlap horizontally, the arrow is vertical at the average of their
      // centers.
      if (sourceRange.IntersectsWith(targetRange))
        sourceX = targetX = (sourceRange.Center + targetRange.Center) / 2;
      else if (sourceRange.Max < targetRange.Min)
      {
        // Otherwise both ends move one fifth of the width in from the facing edges. For example,
        // source [0,100] and target [200,300] give 80 and 220.
        sourceX = sourceRange.Max - sourceRange.Length / 5;
        targetX = targetRange.Min + targetRange.Length / 5;
      }
      else
      {
        sourceX = sourceRange.Min + sourceRange.Length / 5;
        targetX = targetRange.Max - targetRange.Length / 5;
      }

      var beginPoint = new PointF(sourceX, source.Bottom);
      // Ends one pixel above the target outline so the arrowhead does not overlap its top edge.
      var endPoint = new PointF(targetX, target.Top - 1);

      using (var pen = new Pen(MODIFIED_COLOR, 2))
      {
        g.DrawLine(pen, beginPoint, endPoint);
        DrawArrowEnd(g, pen, beginPoint, endPoint);
      }
    }

    private static void DrawArrowEnd(Graphics g, Pen pen, PointF source, PointF target)
    {
      var dx = target.X - source.X;
      var dy = target.Y - source.Y;
      // The line's direction in degrees, which Matrix.Rotate expects.
      var angle = (float) (System.Math.Atan2(dy, dx) * 180 / System.Math.PI);

      using var path = new GraphicsPath();
      // A chevron with its tip at the origin, pointing along +X, with arms one unit back and 0.3
      // units to each side.
      var arrowPoint1 = new PointF(-1, 0.3f);
      var arrowPoint2 = new PointF(0, 0);
      var arrowPoint3 = new PointF(-1, -0.3f);
      path.AddLine(arrowPoint1, arrowPoint2);
      path.AddLine(arrowPoint2, arrowPoint3);

      using var m = new Matrix();
      // In the default prepend order, the points are rotated first, then scaled by 10 and moved to
      // the target. For a line pointing straight down, (-1, 0.3) becomes (-3, -10) relative to the
      // tip.
      m.Translate(target.X, target.Y);
      m.Scale(10, 10);
      m.Rotate(angle);
      path.Transform(m);

      g.DrawPath(pen, path);
    }
  }
}
