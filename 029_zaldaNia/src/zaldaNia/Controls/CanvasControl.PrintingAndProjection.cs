/*
 * Prints the canvas content, keeps the state that a projection transform needs in step with the
 * view, quantizes input coordinates and supplies the viewport visual and lookup helpers of
 * CanvasControl. Printing takes a queue and ticket from a dialog or from the local default queue,
 * builds a one-page fixed document and either writes it to the queue or shows it in a modal
 * preview; the preview's print command reuses the queue and ticket kept in jx6r and Ex6o until the
 * window closes. A change of Projection clears the cached projected bounds in xx6U, recomputes the
 * per-pixel world sizes in nx65 and wx64, shifts ViewPoint so the view centre stays on the same
 * world point, and keeps a snapshot in ix69 for the next change. Lookups go through the bx6L
 * chain, which the nested lookup classes extend and expose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using zaldaNia.Canvas;
using zaldaNia.Geometry;

namespace zaldaNia.Controls {
  /// <summary> 
  /// Represents the control that displays a <see cref="zaldaNia.Canvas.CanvasGroup"/> and all its <see cref="zaldaNia.Canvas.ICanvasObject"/>s. 
  /// </summary>
  public partial class CanvasControl : Control, ILookup {

    #region Print-Methods

    /// <summary>
    /// Prints the content described by the given points with the specified options.
    /// </summary>
    /// <param name="points">The points that describe the area to print.</param>
    /// <param name="showPrintDialog">Specifies whether or not a <see cref="PrintDialog"/> is shown.</param>
    /// <param name="showPreview">Specifies whether or not a <see cref="DocumentViewer"/> is shown.</param>
    /// <param name="pageMargins">
    /// The margins of the printed pages. If <see langword="null"/>, the margins are derived from the
    /// imageable area of the selected page.
    /// </param>
    /// <returns>True if the document has been printed and false otherwise.</returns>
    /// <remarks>In the preview window, the print command prints the document to the selected print queue.</remarks>
    [SecurityCritical]
    public virtual bool Print([NotNull] IEnumerable<PointD> points, bool showPrintDialog, bool showPreview, InsetsD? pageMargins) {
      // The dialog path and the default-queue path both fill these three locals, so the code below
      // does not care which one supplied the queue and ticket.
      PrintTicket printTicket;
      PrintQueue printQueue;
      bool doPrint;
      if (showPrintDialog) {
        // Page ranges are allowed while the dialog is open and switched off again right after it
        // returns; the document is always built for the single range 1 to 1.
        PrintDialog printDialog = new PrintDialog { PageRangeSelection = PageRangeSelection.AllPages, UserPageRangeEnabled = true };
        bool? dialogResult = printDialog.ShowDialog();
        printDialog.UserPageRangeEnabled = false;
        printTicket = printDialog.PrintTicket;
        printQueue = printDialog.PrintQueue;
        // A cancelled or closed dialog gives false or null, so only an explicit confirmation leads
        // to printing.
        doPrint = dialogResult == true;
      } else {
        GetDefaultPrintQueue(out printQueue, out printTicket);
        // If there is no default print queue, nothing is printed and false is returned.
        doPrint = printQueue != null && printTicket != null;
      }
      // Returns before any document is created, so a cancelled dialog or a missing default queue
      // has no side effects.
      if (!doPrint) {
        return false;
      }
      // The clip points define the area of the content that the document renders.
      CanvasPrintDocument printDocument = CreatePrintDocument();
      printDocument.ClipPoints = points;
      if (showPreview) {
        DocumentViewer documentViewer = new DocumentViewer();
        Window previewWindow = new Window { Owner = Window.GetWindow(this), Content = documentViewer };
        // Lays out the viewer once at a fixed 200 by 200 size before the document is added and the
        // window is shown.
        documentViewer.Arrange(new Rect(0, 0, 200, 200));
        PageImageableArea imageableArea = printQueue.GetPrintCapabilities(printTicket).PageImageableArea;
        PageMediaSize mediaSize = GetOrientedPageMediaSize(printTicket);
        // Without explicit margins, each margin is the part of the page outside the imageable
        // area. Example: media width 816, OriginWidth 48 and ExtentWidth 720 give left 48 and
        // right 816 - 48 - 720 = 48. A missing media width or height gives a margin of 0 on that
        // side.
        InsetsD margins = pageMargins.HasValue
                            ? pageMargins.Value
                            : new InsetsD(imageableArea.OriginWidth, imageableArea.OriginHeight,
                                          mediaSize.Width.HasValue ? mediaSize.Width.Value - imageableArea.OriginWidth - imageableArea.ExtentWidth : 0,
                                          mediaSize.Height.HasValue ? mediaSize.Height.Value - imageableArea.OriginHeight - imageableArea.ExtentHeight : 0);
        FixedDocument fixedDocument = printDocument.CreateDocument(new PageRange(1, 1), imageableArea, InsetsD.FromThickness((Thickness)margins), mediaSize);
        ((IAddChild)documentViewer).AddChild(fixedDocument);
        // Queue and ticket are stored before the blocking ShowDialog call because the print
        // command handler runs while the preview is open and reads them from these fields.
        jx6r = printTicket;
        Ex6o = printQueue;
        // The binding sits on the viewer itself, so the preview's print command is routed to
        // OnPreviewPrintExecuted.
        documentViewer.CommandBindings.Add(new CommandBinding(ApplicationCommands.Print, OnPreviewPrintExecuted));
        // The Closed handler clears the stored queue and ticket and detaches itself once the
        // preview ends.
        previewWindow.Closed += OnPreviewWindowClosed;
        previewWindow.ShowDialog();
      } else {
        PageImageableArea imageableArea = printQueue.GetPrintCapabilities(printTicket).PageImageableArea;
        PageMediaSize mediaSize = GetOrientedPageMediaSize(printTicket);
        InsetsD margins = pageMargins.HasValue
                            ? pageMargins.Value
                            : new InsetsD(imageableArea.OriginWidth, imageableArea.OriginHeight,
                                          mediaSize.Width.HasValue ? mediaSize.Width.Value - imageableArea.OriginWidth - imageableArea.ExtentWidth : 0,
                                          mediaSize.Height.HasValue ? mediaSize.Height.Value - imageableArea.OriginHeight - imageableArea.ExtentHeight : 0);
        // Without a preview, the same margin rule applies and the document is written straight to
        // the queue with the chosen ticket.
        PrintQueue.CreateXpsDocumentWriter(printQueue).Write(printDocument.CreateDocument(new PageRange(1, 1), imageableArea, InsetsD.FromThickness((Thickness)margins), mediaSize), printTicket);
      }
      return true;
    }

    /// <summary>
    /// Creates the document that renders the content of this control for printing.
    /// </summary>
    /// <returns>A new print document for this control.</returns>
    [NotNull]
    protected virtual CanvasPrintDocument CreatePrintDocument() {
      // The document is switched into printing mode and takes over the control's current
      // Projection, so the printed content is projected the same way as on screen.
      CanvasPrintDocument printDocument = new CanvasPrintDocument(this);
      printDocument.SetPrinting(true);
      printDocument.Projection = Projection;
      return printDocument;
    }

    /// <summary>
    /// Releases the queue and ticket kept for the preview and removes the handler so the closed
    /// window keeps no reference to it.
    /// </summary>
    [SecurityCritical]
    private void OnPreviewWindowClosed(object sender, EventArgs e) {
      Ex6o = null;
      jx6r = null;
      ((Window)sender).Closed -= OnPreviewWindowClosed;
    }

    /// <summary>
    /// Prints the document shown in the viewer through its paginator, using the queue and ticket
    /// stored when the preview was opened.
    /// </summary>
    [SecurityCritical]
    private void OnPreviewPrintExecuted(object sender, ExecutedRoutedEventArgs e) {
      DocumentViewer documentViewer = (DocumentViewer)sender;
      PrintQueue.CreateXpsDocumentWriter(Ex6o).Write(documentViewer.Document.DocumentPaginator, jx6r);
      // Marking the command as handled stops it from being routed any further.
      e.Handled = true;
    }

    /// <summary>
    /// For landscape and reverse landscape the media width and height are swapped so the document
    /// matches the rotated page; e.g. 816 by 1056 becomes 1056 by 816. A named size keeps its name,
    /// and a size with a missing dimension is returned unchanged.
    /// </summary>
    [SecuritySafeCritical]
    private static PageMediaSize GetOrientedPageMediaSize(PrintTicket printTicket) {
      PageMediaSize mediaSize = printTicket.PageMediaSize;
      if (printTicket.PageOrientation == PageOrientation.Landscape || printTicket.PageOrientation == PageOrientation.ReverseLandscape) {
        if (mediaSize.PageMediaSizeName.HasValue) {
          if (mediaSize.Height.HasValue && mediaSize.Width.HasValue) {
            mediaSize = new PageMediaSize(mediaSize.PageMediaSizeName.Value, mediaSize.Height.Value, mediaSize.Width.Value);
          }
        } else if (mediaSize.Height.HasValue && mediaSize.Width.HasValue) {
          mediaSize = new PageMediaSize(mediaSize.Height.Value, mediaSize.Width.Value);
        }
      }
      return mediaSize;
    }

    /// <summary>
    /// Leaves both outputs null when the local print server has no default queue; the caller treats
    /// that as nothing to print.
    /// </summary>
    [SecuritySafeCritical]
    private void GetDefaultPrintQueue(out PrintQueue printQueue, out PrintTicket printTicket) {
      printTicket = null;
      // The queue marked as the system default on the local print server is used.
      printQueue = new LocalPrintServer().DefaultPrintQueue;
      if (printQueue == null) {
        return;
      }
      printTicket = printQueue.DefaultPrintTicket;
    }

    /// <summary>
    /// Prints the whole content after showing a print dialog.
    /// </summary>
    /// <remarks>
    /// If a projection is set, the projected content is printed, otherwise the <see cref="ContentRect"/>.
    /// </remarks>
    /// <returns><see langword="true" /> if the document has been printed and false otherwise.</returns>
    [SecurityCritical]    
    public virtual bool Print() {
      // No margins are passed here, so the margins are derived from the imageable area.
      return HasProjection
               ? Print(GetProjectedContentPoints(), true, false, null)
               : Print(ContentRect, true, false, null);
    }
    #endregion

    #region Content visual retrieval

    /// <summary>
    /// Gets the visual creator of the given canvas object.
    /// </summary>
    /// <param name="canvasObject">The canvas object.</param>
    /// <returns>The visual creator that the descriptor of the canvas object provides.</returns>
    [NotNull]
    public IVisualCreator GetVisualCreator([NotNull] ICanvasObject canvasObject) {
      // The canvas object's descriptor decides which visual creator is used, based on the object's
      // user object.
      return canvasObject.Descriptor.GetVisualCreator(canvasObject.UserObject);
    }

    /// <summary>
    /// The canvas object is not used to narrow the update; the whole control is invalidated.
    /// </summary>
    internal void InvalidateCanvasObject([NotNull] ICanvasObject canvasObject) {
      Invalidate();
    }
    #endregion

    #region ContentRect support

    /// <summary>
    /// Adds the given rectangle to the content rectangle.
    /// </summary>
    /// <remarks>
    /// If a projection is set, the projected corners of the rectangle are also added to the projected content bounds.
    /// </remarks>
    /// <param name="rect">The rectangle to add to the content rectangle.</param>
    public void AddToContentRect(RectD rect) {
      // The world-space content rectangle is enlarged first; with a projection the cached
      // projected bounds are enlarged as well.
      ContentRect += rect;
      if (HasProjection) {
        // Reads the cached projected bounds, which are rebuilt from all canvas objects if the
        // cache is empty.
        RectD contentRect = GetProjectedContentRect(default(InsetsD), false);
        // All four corners are projected because a rotating or skewing projection can move any
        // corner to the outside, so the new bounds enclose every projected corner.
        contentRect += (PointD)Projection.Transform((Point)rect.TopLeft);
        contentRect += (PointD)Projection.Transform((Point)rect.TopRight);
        contentRect += (PointD)Projection.Transform((Point)rect.BottomLeft);
        contentRect += (PointD)Projection.Transform((Point)rect.BottomRight);
        xx6U = contentRect;
      }
    }

    #endregion

    #region Lookup support

    /// <summary>
    /// Queries the lookup chain of this control for an implementation of the given type.
    /// </summary>
    /// <param name="type">The type to lookup.</param>
    /// <returns>An instance of the type or <code>null</code> if the type is not supported by this control.</returns>
    public virtual object Lookup(Type type) {
      // Delegates to the bx6L chain with this control as the context object.
      return bx6L.Lookup(this, type);
    }

    #endregion

    #region Resources

    /// <summary>
    /// Gets the host of the content of this control.
    /// </summary>
    [HiddenApi]
    public CanvasContentHost GetContentHost() {
      return cx6y;
    }

    internal object TryFindResourceByKey(ResourceKey key) {
      return base.TryFindResource(key);
    }

    internal object FindResourceByKey(ResourceKey key) {
      return base.FindResource(key);
    }

    #endregion

    #region Projection support

    /// <summary>
    /// Maps world to view coordinates: subtract p, then scale by Zoom. Example: p = (10, 20) and
    /// Zoom 2 map world (15, 20) to view (10, 0).
    /// </summary>
    private Transform CreateViewTransform(PointD p) {
      double num = Zoom;
      return new MatrixTransform(num, 0.0, 0.0, num, -p.X * num, -p.Y * num);
    }

    /// <summary>
    /// The view transform is applied first and the projection after it, giving the full
    /// world-to-screen mapping.
    /// </summary>
    private Transform CreateFullTransform() {
      TransformGroup transformGroup = new TransformGroup();
      transformGroup.Children.Add(CreateViewTransform(ViewPoint));
      transformGroup.Children.Add(Projection);
      return transformGroup;
    }

    #region Input Quantization

    /// <summary>
    /// Gets or sets whether input coordinates are quantized depending on the zoom level.
    /// </summary>
    [Description("Whether input coordinates (mouse and touch) are quantized depending on the zoom level to give nicer values (e.g. 326.75 instead of 326.76821937283548) that still look the same.")]
    [DefaultValue(true)]
    [Category("Behavior")]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public bool QuantizeInputCoordinates {
      get { return (bool)GetValue(QuantizeInputCoordinatesProperty); }
      set { SetValue(QuantizeInputCoordinatesProperty, value); }
    }

    /// <summary>
    /// Rounds a location to a power-of-two step no larger than a quarter of the world size of one
    /// pixel. Example: Zoom 2 gives 0.125, the step halves from 0.5 down to 0.125, and 326.76821
    /// becomes round(2614.15) * 0.125 = 326.75.
    /// </summary>
    internal PointD QuantizeInputLocation(PointD controlLocation) {
      if (!QuantizeInputCoordinates)
        return controlLocation;
      double pixelLevel;
      // With a projection one pixel can cover different world distances in x and y, so each axis
      // uses its own size from nx65 and wx64.
      if (HasProjection) {
        pixelLevel = nx65 * 0.25;
        double d = wx64 * 0.25;
        return new PointD(Quantize(controlLocation.X, pixelLevel), Quantize(controlLocation.Y, d));
      }
      pixelLevel = 1.0 / Zoom * 0.25;
      // At Zoom 0.25 or lower a quarter pixel is at least one world unit, so coordinates are
      // rounded to whole numbers.
      if (pixelLevel >= 1.0) {
        return new PointD(Math.Round(controlLocation.X), Math.Round(controlLocation.Y));
      }
      double pixelStep = 0.5;
      while (pixelStep > pixelLevel) {
        pixelStep *= 0.5;
      }
      double x = Math.Round(controlLocation.X / pixelStep) * pixelStep;
      double y = Math.Round(controlLocation.Y / pixelStep) * pixelStep;
      return new PointD(x, y);
    }

    /// <summary>
    /// Measures how far apart in world coordinates two view points one pixel apart are,
    /// horizontally and vertically; QuantizeInputLocation uses these values while a projection is
    /// set.
    /// </summary>
    private void UpdatePixelSizes() {
      PointD p = ViewToWorld(new PointD(0.0, 0.0));
      PointD a = ViewToWorld(new PointD(1.0, 0.0));
      PointD b = ViewToWorld(new PointD(0.0, 1.0));
      nx65 = p.DistanceTo(a);
      wx64 = p.DistanceTo(b);
    }

    /// <summary>
    /// Same halving search as the unprojected path, but with an externally supplied pixel level;
    /// e.g. 0.3 gives the step 0.25, and 10.4 becomes 10.5.
    /// </summary>
    private double Quantize(double location, double pixelLevel) {
      if (pixelLevel >= 1.0) {
        return Math.Round(location);
      }
      double pixelStep = 0.5;
      while (pixelStep > pixelLevel) {
        pixelStep *= 0.5;
      }
      return Math.Round(location / pixelStep) * pixelStep;
    }
    #endregion

    #region HandleMissingMouseEvents support

    /// <summary>
    /// Gets or sets how missing mouse events are handled.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [DefaultValue(MissingMouseEventsHandling.Auto)]
    public MissingMouseEventsHandling HandleMissingMouseEvents {
      get { return (MissingMouseEventsHandling)GetValue(HandleMissingMouseEventsProperty); }
      set { SetValue(HandleMissingMouseEventsProperty, value); }
    }

    #endregion

    /// <summary>
    /// Determines whether the given transformation has no translation part.
    /// </summary>
    /// <param name="transformation">The transformation to check.</param>
    /// <returns><see langword="true" /> if the transform is the identity, a rotation, a scale, a skew or has no offset.</returns>
    internal static bool IsScreenSpaceTransform(object transformation) {
      // Identity is matched by reference, and the rotate, scale and skew types count without
      // looking at their values. Any other object must be a Transform or the cast below throws.
      if (transformation == Transform.Identity || transformation is RotateTransform || transformation is ScaleTransform || transformation is SkewTransform) {
        return true;
      }
      Matrix value = ((Transform)transformation).Value;
      // For other transforms only the translation part of the current matrix decides.
      return value.OffsetX == 0 && value.OffsetY == 0;
    }

    /// <summary>
    /// Runs when Projection changes. It keeps the world point at the centre of the view in place
    /// across the change.
    /// </summary>
    private static void OnProjectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      CanvasControl control = (CanvasControl)d;
      if (control != null) {
        control.Invalidate();
        // Emptying the cache forces GetProjectedContentRect to rebuild the projected bounds with
        // the new projection.
        control.xx6U = RectD.Empty;
        // Pixel sizes depend on the new projection, so they are recomputed before any input is
        // quantized.
        control.UpdatePixelSizes();
        Transform oldProjection = control.ix69;
        PointD viewCenter = new PointD(control.ActualWidth / 2, control.ActualHeight / 2);
        // The view centre is mapped back through the inverse of the previous projection kept in
        // ix69, which yields the world point that was centred before the change.
        Point oldCenter = oldProjection.Inverse.Transform((Point)viewCenter);
        PointD oldWorldCenter = control.FromIntermediateCoordinates((PointD)oldCenter);
        PointD newWorldCenter = control.ViewToWorld(viewCenter);
        // Shifting ViewPoint by the difference brings the previously centred world point back to
        // the view centre under the new projection.
        control.ViewPoint += oldWorldCenter - newWorldCenter;
        // The handler is copied to a local so that a concurrent removal cannot make it null
        // between the check and the call.
        DependencyPropertyChangedEventHandler handler = control.Fx67;
        if (handler != null) {
          handler(control, e);
        }
        // A snapshot of the current value is stored so that later changes to the projection object
        // do not alter what the next change treats as the previous projection.
        control.ix69 = control.Projection.CloneCurrentValue();
      }
    }

    /// <summary>
    /// Gets or sets a transform that is applied to the viewport.
    /// </summary>
    [Category("Appearance")]
    [NotNull]
    [Description("Specifies a transform that is applied to the viewport.")]
    public Transform Projection {
      get { return (Transform)GetValue(xx6Q); }
      set { SetValue(xx6Q, value); }
    }

    /// <summary>
    /// Occurs when the <see cref="Projection"/> has changed.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public event DependencyPropertyChangedEventHandler ProjectionChanged {
      // Lock-free subscription: the combined delegate is only stored if Fx67 still holds the value
      // it was built from; otherwise the loop retries with the newer value.
      add {
        DependencyPropertyChangedEventHandler current = Fx67;
        DependencyPropertyChangedEventHandler previous;
        do {
          previous = current;
          DependencyPropertyChangedEventHandler combined = (DependencyPropertyChangedEventHandler)Delegate.Combine(previous, value);
          current = Interlocked.CompareExchange(ref Fx67, combined, previous);
        } while (current != previous);
      }
      // Removal uses the same compare-and-retry loop, so concurrent add and remove calls do not
      // lose each other's changes.
      remove {
        DependencyPropertyChangedEventHandler current = Fx67;
        DependencyPropertyChangedEventHandler previous;
        do {
          previous = current;
          DependencyPropertyChangedEventHandler reduced = (DependencyPropertyChangedEventHandler)Delegate.Remove(previous, value);
          current = Interlocked.CompareExchange(ref Fx67, reduced, previous);
        } while (current != previous);
      }
    }

    /// <summary>
    /// Without a projection the world size is returned unchanged.
    /// </summary>
    internal SizeD GetViewSize(RectD rect) {
      if (!HasProjection) {
        return rect.Size;
      }
      PointD topLeft = ToIntermediateCoordinates(rect.TopLeft);
      PointD topRight = ToIntermediateCoordinates(rect.TopRight);
      PointD bottomLeft = ToIntermediateCoordinates(rect.BottomLeft);
      // The fourth corner is completed as a parallelogram from the other three, which is exact for
      // an affine projection.
      PointD bottomRight = topRight + (bottomLeft - topLeft);
      RectD bounds = RectD.Empty + topLeft + topRight + bottomLeft + bottomRight;
      // This matrix only scales by 1/Zoom and translates, so the lengths measured below equal the
      // bounds' width and height divided by Zoom; e.g. a 200 wide box at Zoom 2 gives 100.
      Matrix2D matrix = new Matrix2D(1 / Zoom, 0, 0, 1 / Zoom, -ViewPoint.X, -ViewPoint.Y);
      PointD boundsTopLeft = matrix.Transform(bounds.TopLeft);
      PointD boundsTopRight = matrix.Transform(bounds.TopRight);
      PointD boundsBottomLeft = matrix.Transform(bounds.BottomLeft);
      return new SizeD((boundsTopRight - boundsTopLeft).VectorLength, (boundsBottomLeft - boundsTopLeft).VectorLength);
    }

    /// <summary>
    /// Returns the cached projected bounds, rebuilding them when the cache is empty or when asked
    /// to; the insets are added to the result only and never stored in the cache.
    /// </summary>
    internal RectD GetProjectedContentRect(InsetsD insets = default(InsetsD), bool recalculate = false) {
      if (xx6U == RectD.Empty | recalculate) {
        UpdateProjectedContentRect();
      }
      return xx6U + insets;
    }

    /// <summary>
    /// Builds the union of the projected corners of every canvas object's bounds. Objects with
    /// bounds that are not finite are skipped. If no object contributes, the cache stays empty, so
    /// the next read rebuilds it again.
    /// </summary>
    internal void UpdateProjectedContentRect() {
      RectD bounds = RectD.Empty;
      Matrix2D projection = (Matrix2D)Projection;
      foreach (ICanvasObject canvasObject in EnumerateCanvasObjects(ContentGroup)) {
        RectD objectBounds = canvasObject.Descriptor.GetBoundsProvider(canvasObject.UserObject).GetBounds(CanvasContext);
        if (objectBounds.IsFinite()) {
          bounds += projection.Transform(objectBounds.TopLeft);
          bounds += projection.Transform(objectBounds.TopRight);
          bounds += projection.Transform(objectBounds.BottomLeft);
          bounds += projection.Transform(objectBounds.BottomRight);
        }
      }
      xx6U = bounds;
    }

    internal bool HasProjection {
      // A reference comparison: only the shared Projections.Identity instance counts as no
      // projection, so another transform equal to the identity still counts as one.
      get { return (object)Projection != (object)Projections.Identity; }
    }
    #endregion

    #region Projection Support

    /// <summary>
    /// Transforms a point to the control's coordinate system.
    /// </summary>
    /// <param name="point">The <see cref="PointD"/> in world coordinates.</param>
    /// <returns>The <see cref="PointD"/> in the control's coordinate system.</returns>
    internal PointD TransformToControl(PointD point) {
      // World coordinates go to control coordinates the same way as to view coordinates.
      return WorldToView(point);
    }

    /// <summary>
    /// Transforms a point from the control's coordinate system.
    /// </summary>
    /// <param name="point">The <see cref="PointD"/> in the control's coordinate system.</param>
    /// <returns>The <see cref="PointD"/> in world coordinates.</returns>
    internal PointD TransformFromControl(PointD point) {
      return ControlToWorld(point);
    }
    #endregion

    /// <summary>
    /// Visual that places its content with the view transform followed by the projection, and keeps
    /// the inverse of the view transform ready for mapping back.
    /// </summary>
    internal sealed class ViewportVisual : VisualGroup {
      private Visual content;
      
      private Transform inverseViewTransform;

      private Transform viewTransform;

      /// <summary>
      /// Update depends on this layout: ViewTransform holds the translation at index 0 and the
      /// scale at index 1, and Transform holds the view transform at index 0 and the projection at
      /// index 1.
      /// </summary>
      public ViewportVisual(PointD offset, double zoom, Transform projection) {
        ScaleTransform scaleTransform = new ScaleTransform(zoom, zoom);
        TranslateTransform translateTransform = new TranslateTransform(-offset.X, -offset.Y);
        TransformGroup transformGroup1 = new TransformGroup();
        transformGroup1.Children.Add(translateTransform);
        transformGroup1.Children.Add(scaleTransform);
        ViewTransform = transformGroup1;
        TransformGroup transformGroup2 = new TransformGroup();
        transformGroup2.Children.Add(transformGroup1);
        transformGroup2.Children.Add(projection);
        Transform = transformGroup2;
        // The inverse is frozen, so it can no longer be modified.
        Matrix matrix = transformGroup1.Value;
        matrix.Invert();
        MatrixTransform matrixTransform = new MatrixTransform() { Matrix = matrix };
        matrixTransform.Freeze();
        InverseViewTransform = matrixTransform;
      }

      public Transform InverseViewTransform {
        get { return inverseViewTransform; }
        set { inverseViewTransform = value; }
      }

      public Transform ViewTransform {
        get { return viewTransform; }
        set { viewTransform = value; }
      }

      public Transform CombinedTransform {
        get { return Transform; }
      }

      public Visual Content {
        get { return content; }
        // The old child is removed before the new one is added, so the visual never holds more
        // than one content child; assigning null only removes.
        set {
          if (content != null) {
            Remove(content);
          }
          content = value;
          if (content != null) {
            Add(content);
          }
        }
      }

      /// <summary>
      /// Measures the content with the size of the rect stored in the
      /// CanvasControlArrangeRectProperty attached value; a rect with neither a positive width nor
      /// a positive height is skipped, as is content that is not a UIElement.
      /// </summary>
      internal void MeasureContent() {
        UIElement element = content as UIElement;
        if (element == null) {
          return;
        }
        Rect rect = (Rect)element.GetValue(CanvasControlArrangeRectProperty);
        if (rect.Width > 0 || rect.Height > 0) {
          element.Measure(new Size(rect.Width, rect.Height));
        }
      }

      /// <summary>
      /// Arranges the content with the same stored rect and skips it under the same conditions as
      /// MeasureContent.
      /// </summary>
      internal void ArrangeContent() {
        UIElement element = content as UIElement;
        if (element == null) {
          return;
        }
        Rect rect = (Rect)element.GetValue(CanvasControlArrangeRectProperty);
        if (rect.Width > 0 || rect.Height > 0) {
          element.Arrange(rect);
        }
      }

      /// <summary>
      /// Mutates the existing transforms in place instead of rebuilding them, and recomputes the
      /// frozen inverse only when zoom or offset actually changed.
      /// </summary>
      internal void Update(PointD offset, double zoom, Transform projection) {
        TransformGroup transform = (TransformGroup)ViewTransform;
        ScaleTransform scale = (ScaleTransform)transform.Children[1];
        TranslateTransform translate = (TranslateTransform)transform.Children[0];
        bool changed = false;
        // ScaleX and ScaleY are always set together, so checking ScaleX alone is enough.
        if (scale.ScaleX != zoom) {
          scale.ScaleY = zoom;
          scale.ScaleX = zoom;
          changed = true;
        }
        if (translate.X != -offset.X) {
          translate.X = -offset.X;
          changed = true;
        }
        if (translate.Y != -offset.Y) {
          translate.Y = -offset.Y;
          changed = true;
        }
        if (changed) {
          Matrix matrix = transform.Value;
          matrix.Invert();
          MatrixTransform matrixTransform = new MatrixTransform(matrix);
          matrixTransform.Freeze();
          InverseViewTransform = matrixTransform;
        }
        TransformGroup fullTransform = (TransformGroup)Transform;
        // The projection is only replaced when a different instance is passed.
        if (projection != fullTransform.Children[1]) {
          fullTransform.Children[1] = projection;
        }
      }
    }

    private class ControlContextLookup : ContextLookup {
      private readonly CanvasControl canvasControl;

      public ControlContextLookup(CanvasControl control) {
        this.canvasControl = control;
      }

      /// <summary>
      /// Answers for the control itself through the control's own Lookup, and gives out
      /// contextLookupChain to any provider that asks for a LookupChain.
      /// </summary>
      public override object Lookup(object provider, Type type) {
        if (provider == canvasControl) {
          return canvasControl.Lookup(type);
        }
        if (type == typeof(LookupChain)) {
          return canvasControl.contextLookupChain;
        }
        return null;
      }
    }

    private class ControlLookup : ContextLookup {
      private readonly CanvasControl canvasControl;

      public ControlLookup(CanvasControl control) {
        this.canvasControl = control;
      }

      /// <summary>
      /// Checks run in order: the control itself first, then inputContext, then the bx6L chain and
      /// finally a decorator that adds links to that chain.
      /// </summary>
      public override object Lookup(object provider, Type type) {
        if (type.IsInstanceOfType(canvasControl)) {
          return canvasControl;
        }
        if (type.IsInstanceOfType(canvasControl.inputContext)) {
          return canvasControl.inputContext;
        }
        if (type == typeof(LookupChain)) {
          return canvasControl.bx6L;
        }
        if (type == typeof(ILookupDecorator)) {
          return new LookupDecorator(canvasControl);
        }
        return null;
      }

      private class LookupDecorator : ILookupDecorator {
        private readonly CanvasControl canvasControl;

        public LookupDecorator(CanvasControl control) {
          this.canvasControl = control;
        }

        /// <summary>
        /// Accepts CanvasControl and every type derived from it.
        /// </summary>
        public bool CanDecorate(Type targetType) {
          return typeof(CanvasControl).IsAssignableFrom(targetType);
        }

        /// <summary>
        /// Links for incompatible target types are ignored, while RemoveLookup removes the given
        /// link from bx6L without checking the target type.
        /// </summary>
        public void AddLookup(Type targetType, IContextLookupChainLink lookupToRegisterWhenTargetIsCompatible) {
          if (CanDecorate(targetType))
            canvasControl.bx6L.Add(lookupToRegisterWhenTargetIsCompatible);
        }

        public void RemoveLookup(Type targetType, IContextLookupChainLink lookupToUnregisterWhenTargetWasIncompatible) {
          canvasControl.bx6L.Remove(lookupToUnregisterWhenTargetWasIncompatible);
        }
      }
    }

    /// <summary>
    /// Canvas context bound to a control; zoom and hit test radius are read live from the control
    /// on every access.
    /// </summary>
    private class ControlContext : ICanvasContext, ILookup {
      private readonly CanvasControl canvasControl;

      private readonly LookupChain lookupChain;

      public ControlContext(CanvasControl control) {
        this.canvasControl = control;
        this.lookupChain = new LookupChain();
      }

      public double Zoom {
        get { return canvasControl.Zoom; }
      }

      public double HitTestRadius {
        get {
          // The touch radius is used while touch input is active. Dividing by Zoom converts screen
          // pixels to world units; e.g. 3 pixels at Zoom 2 give 1.5.
          double radius = canvasControl.touchInputActive ? canvasControl.HitTestRadiusTouch : canvasControl.HitTestRadius;
          return radius / canvasControl.Zoom;
        }
      }

      public CanvasControl CanvasControl {
        get { return canvasControl; }
      }

      /// <summary>
      /// Links in the context's own chain are asked first, so they can override the control and
      /// chain returned below.
      /// </summary>
      public object Lookup(Type type) {
        object result = lookupChain.Lookup(this, type);
        if (result != null) {
          return result;
        }
        if (type == typeof(CanvasControl)) {
          return canvasControl;
        }
        if (type == typeof(LookupChain)) {
          return lookupChain;
        }
        return null;
      }
    }
  }
}
