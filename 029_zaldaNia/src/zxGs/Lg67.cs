namespace zxGs {
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Shapes;
  using System.Windows.Markup;
  using System.Collections.Generic;
  using zaldaNia.Controls;
  using zaldaNia.Geometry;
  using System.Windows.Documents;
  using System.Security;
  using System.Windows.Input;
  using System.Printing;

  /// <summary>
  /// Prints the contents of a canvas on one or more pages.
  /// </summary>
  public class Lg67 {
    private CanvasControl canvasControl;
    private RectD contentRect;
    private bool autoScaleMode;
    private bool drawPageCuts;
    private PrintDialog dialogForPreview;
    private string descriptionForPreview;
    private bool hidePrinterSettingsForPreview;
    private Transform projection;
    private IEnumerable<PointD> points;
    private bool fillPage;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public Lg67() : this(null) {
    }

    private int column = 1;
    private int row = 1;
    private double scale = 1;
    private bool pageCentering = true;
    private bool pageFitting = true;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    public Lg67([Nullable] CanvasControl canvas) {
      canvasControl = canvas;
      ContentRect = canvas != null ? canvas.ContentRect : new RectD(0, 0, 300, 300);
      projection = canvas != null ? canvas.Projection : Transform.Identity;
    }

    /// <summary>
    /// Gets or sets the canvas whose projection and export is to be printed.
    /// </summary>
    /// <value>The default value is <see langword="null"/>.</value>
    /// <remarks>
    /// <para>
    /// Setting this property also sets the default <see cref="Projection"/> of the printer appropriately.
    /// </para>
    /// </remarks>
    [Nullable]
    public CanvasControl Canvas {
      get { return canvasControl; }
      set {
        if (value != null) {
          projection = value.Projection;
        }
        canvasControl = value;
      }
    }

    /// <summary>
    /// Gets or sets the scaling to apply to the printed export.
    /// </summary>
    /// <value>The default value is 1.</value>
    /// <remarks>
    /// <para>
    /// This is the zoom the printed data is displayed with on the printed page. <see cref="PageFitting"/>
    /// may reduce this value and <see cref="AutoScale"/> may enlarge it to accommodate the printed page.
    /// </para>
    /// </remarks>
    public double Scale {
      get { return scale; }
      set {
        if (value <= 0) {
          throw new ArgumentException("Scale must be positive", "value");
        }
        scale = value;
      }
    }

    /// <summary>
    /// Gets or sets the content that is being printed.
    /// </summary>
    /// <value>The default value is the content rectangle of the canvas or a 300 by 300 rectangle.</value>
    public RectD ContentRect {
      // The getter rebuilds the bounds from Content with no projection, so after Content is set to
      // arbitrary points this returns their bounding box, not a stored rectangle.
      get { return transformBounds(Content, false); }
      set { Content = new[] {
            value.TopLeft,
            value.TopRight,
            value.BottomRight,
            value.BottomLeft
          }; }
    }

    /// <summary>
    /// Gets or sets the content that is being printed.
    /// </summary>
    /// <value>The default value holds the corners of <see cref="ContentRect"/>.</value>
    [NotNull]
    public IEnumerable<PointD> Content {
      get { return points; }
      set { if (value == null) { throw new ArgumentNullException(); } points = value; }
    }

    /// <summary>
    /// Gets or sets the projection used when printing data.
    /// </summary>
    /// <value>The default value is <see cref="Canvas"/>'s rendering transformation or the identity.</value>
    /// <remarks>
    /// The intended usage of this projection is to set a different zoom for the printed representation.
    /// </remarks>
    [NotNull]
    public Transform Projection {
      get { return projection; }
      set {
        if (value == null) {
          throw new ArgumentNullException();
        } else if (!CanvasControl.cxIb(value)) {
          throw new ArgumentException("The projection must not have a translation component");
        }

        projection = value;
      }
    }

    /// <summary>
    /// Transforms the bounds of the given list of points.
    /// </summary>
    private RectD transformBounds(IEnumerable<PointD> points, bool performProjection = true) {
      RectD result = RectD.Empty;
      using (IEnumerator<PointD> enumerator = points.GetEnumerator()) {
        while (enumerator.MoveNext()) {
          PointD point = enumerator.Current;
          if (performProjection) {
            result += (PointD)Projection.Transform(point);
          } else {
            result += point;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Gets or sets the number of columns to print.
    /// </summary>
    /// <value>The default value is 1.</value>
    protected int Columns {
      get { return column; }
      set { if (value < 1) { throw new ArgumentOutOfRangeException("value", "Column count must be positive."); } else { column = value; } }
    }

    /// <summary>
    /// Gets or sets the number of rows to print.
    /// </summary>
    /// <value>The default value is 1.</value>
    protected int Rows {
      get { return row; }
      set { if (value < 1) { throw new ArgumentOutOfRangeException("value", "Row count must be positive."); } else { row = value; } }
    }

    /// <summary>
    /// Determines the number of columns and rows that are needed to print all of the content
    /// with the current <see cref="Scale"/>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Calling this method prior to a printing operation, e.g. <see cref="Print(bool,bool)"/> allows to consider the number of pages that
    /// will be printed with the current scale and margin settings.
    /// </para>
    /// </remarks>
    /// <returns>The number of columns and rows respectively that are necessary to print the content.</returns>
    [SecurityCritical]
    public virtual Size GetPageNumbers([NotNull] PageMediaSize size, InsetsD margins) {
      double marginLeft = margins.Left;
      double marginTop = margins.Top;

      // A missing media width or height falls back to 100 so the page count can still be
      // estimated.
      double pageWidth = size.Width ?? 100;
      double pageHeight = size.Height ?? 100;

      RectD availableSize = new RectD(marginLeft, marginTop, pageWidth - margins.HorizontalInsets,
          pageHeight - margins.VerticalInsets);
      double availableWidth = availableSize.Width;
      double availableHeight = availableSize.Height;
      double scale = Scale;
      RectD unscaledContentRect = transformBounds(Content);
      double contentWidth = unscaledContentRect.Width * scale;
      double contentHeight = unscaledContentRect.Height * scale;

      int columns, rows;
      // In fitting or auto-scale mode everything goes on one page, matching ConfigureTransform.
      if (pageFitting || autoScaleMode) {
        columns = rows = 1;
      } else {
        columns = (int)Math.Ceiling(contentWidth / availableWidth);
        rows = (int)Math.Ceiling(contentHeight / availableHeight);
      }

      return new Size(columns, rows);
    }

    /// <summary>
    /// Gets or sets whether to center the content on the page.
    /// </summary>
    /// <value>The default value is <see langword="true"/>.</value>
    public bool CenterContent {
      get { return pageCentering; }
      set { pageCentering = value; }
    }

    /// <summary>
    /// Gets the number of pages that is printed in each call to <see cref="Print(bool,bool)"/>.
    /// </summary>
    /// <value>The default value is 1.</value>
    /// <remarks>Holds the product of <see cref="Rows"/> and <see cref="Columns"/>.</remarks>
    public int PageCount {
      get { return row * column; }
    }

    /// <summary>
    /// Determines the scale, the number of pages and the printed content area for the given printable area.
    /// </summary>
    /// <param name="imageableArea">Contains the size of the area that is available to draw on using the printer.</param>
    /// <param name="margins">An instance holding the page margins.</param>
    [SecurityCritical]
    protected virtual void ConfigureTransform([NotNull] PageImageableArea imageableArea, InsetsD margins) {
      double contentWidth = imageableArea.ExtentWidth - margins.Left - margins.Right;
      double contentHeight = imageableArea.ExtentHeight - margins.Top - margins.Bottom;
      double scale = Scale;
      RectD unscaledContentRect = transformBounds(Content);
      double contentWidthUnscaled = unscaledContentRect.Width * scale;
      double contentHeightUnscaled = unscaledContentRect.Height * scale;
      int columns, rows;
      if (!pageFitting && !autoScaleMode) {
        // Pages needed per axis at the current scale, rounded up. Example: content 1200 wide at
        // scale 1 on 500 wide pages gives 3 columns.
        columns = (int)Math.Ceiling(contentWidthUnscaled / contentWidth);
        rows = (int)Math.Ceiling(contentHeightUnscaled / contentHeight);
      } else {
        // The ratio that makes the scaled content just fill the available area on both axes; the
        // smaller axis wins. The factor slightly below 1 keeps the result a hair under the page so
        // rounding cannot push it onto a second page. Example: 500 by 800 available, content 1000
        // by 1000 gives min(0.5, 0.8) = 0.49999995.
        double zoom = Math.Min((contentWidth) / (contentWidthUnscaled), (contentHeight) / (contentHeightUnscaled)) * 0.9999999;
        // Shrinking is applied only with PageFitting and enlarging only with AutoScale; in either
        // mode the result is one page, even if the zoom is left unused.
        if ((zoom < 1 && pageFitting) || (zoom > 1 && autoScaleMode)) {
          // The property and the local are both updated: the property keeps the new scale for
          // later pages and calls, the local is used for the rest of this computation.
          Scale = Scale * (float)zoom;
          scale *= zoom;
        }
        columns = rows = 1;
      }

      Rows = rows;
      Columns = columns;

      // The printable area across all pages, divided by the scale to get the part of the content
      // it covers; this may be larger than the content itself.
      double actualPageWidth = columns * contentWidth;
      double actualPageHeight = rows * contentHeight;
      double adjustedContentWidth = actualPageWidth / scale;
      double adjustedContentHeight = actualPageHeight / scale;

      if (pageCentering) {

        // The leftover space is split evenly on both sides so the content sits in the middle of
        // the page grid. Example: content 400 wide in a 500 wide area shifts X left by 50.
        contentRect = new RectD(
            unscaledContentRect.X - (adjustedContentWidth - unscaledContentRect.Width) * 0.5,
            unscaledContentRect.Y - (adjustedContentHeight - unscaledContentRect.Height) * 0.5,
            adjustedContentWidth,
            adjustedContentHeight
            );

      } else {

        contentRect = new RectD(
            unscaledContentRect.X,
            unscaledContentRect.Y,
            adjustedContentWidth,
            adjustedContentHeight
            );

      }
    }

    /// <summary>
    /// Gets or sets whether cut marks are drawn around the content of each page.
    /// </summary>
    /// <value>The default value is <see langword="false"/>.</value>
    public bool DrawPageCuts {
      get { return drawPageCuts; }
      set { drawPageCuts = value; }
    }

    /// <summary>
    /// Shows the system dialog and prints the export if accepted.
    /// </summary>
    /// <returns>Whether the print dialog has been shown and the user accepted it respectively.</returns>
    /// <remarks>
    /// The print dialog is configured to allow to print all pages
    /// in the page range selection mode. User changes to this configuration are ignored and page range
    /// selection mode and settings are overwritten.
    /// </remarks>
    [SecurityCritical()]
    public virtual bool Print(bool showPrintDialog, bool showPreview) {
      // Uses 20 unit margins on every side and a localized job description.
      return Print(showPrintDialog, showPreview, new InsetsD(20,20,20,20), Y35W.d("PrintJob.Description"));
    }

    /// <summary>
    /// Shows the system dialog and prints the export if accepted.
    /// <param name="showPreview">Whether to show a preview to influence paging and scaling.</param>
    /// <param name="showPrintDialog">Whether to show the print dialog before printing.</param>
    /// <param name="margins">The page margins.</param>
    /// <param name="description">The description of the print job.</param>
    /// <returns>Whether the print dialog has been shown and the user accepted it respectively.</returns>
    /// <remarks>
    /// The print dialog is configured to allow to print all pages
    /// in the page range selection mode. User changes to this configuration are ignored and page range
    /// selection mode and settings are overwritten.
    /// </remarks>
    /// <see cref="GetPrintDialog"/>
    /// </summary>
    [SecurityCritical()]
    public virtual bool Print(bool showPrintDialog, bool showPreview, InsetsD margins, [NotNull] string description) {
      PrintDialog printDialog = GetPrintDialog(description);

      // We do not allow printing a selection
      printDialog.UserPageRangeEnabled = false;

      // Shows a system dialog that enables user to specify printer settings like resolution, printers etc
      bool? result;
      if (showPrintDialog) {
        result = printDialog.ShowDialog();
      } else {
        result = true;
      }

      if (result == true) {
        Print(printDialog, showPrintDialog, showPreview, margins, description);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Creates the configured dialog for printing.
    /// </summary>
    /// <returns>The dialog to show.</returns>
    [SecurityCritical()]
    [NotNull]
    protected virtual PrintDialog GetPrintDialog([NotNull] string description) {
      PrintDialog dialog = new PrintDialog();
      dialog.PageRangeSelection = PageRangeSelection.AllPages;
      dialog.UserPageRangeEnabled = true;

      return dialog;
    }

    /// <summary>
    /// Previews or prints the export.
    /// </summary>
    /// <remarks>
    /// Allows to specify whether the printer settings are hidden in the preview.
    /// </remarks>
    [SecurityCritical()]
    public virtual void Print([NotNull] PrintDialog printDialog, bool hidePrinterSettings, bool showPreview, InsetsD margins, [NotNull] string description) {
      if (showPreview) {
        FixedDocument document = GetDocument(printDialog, margins);
        Preview(printDialog, hidePrinterSettings, document, description);
      } else {
        printDialog.PrintDocument(GetDocument(printDialog, margins).DocumentPaginator, description);
      }
    }

    /// <summary>
    /// Previews the export.
    /// </summary>
    [SecurityCritical()]
    protected virtual void Preview([NotNull] PrintDialog dialog, bool hidePrinterSettings, [NotNull] FixedDocument document, [NotNull] string description) {
      DocumentViewer documentViewer = CreateDocumentViewer();

      Window previewWindow = new Window();
      previewWindow.Title = Y35W.d("PrintPreview.DocumentViewer.Window.Title");
      previewWindow.Content = documentViewer;

      // Kept in fields so the print command of the viewer can reach the dialog and description;
      // they are cleared when the window closes.
      dialogForPreview = dialog;
      descriptionForPreview = description;
      hidePrinterSettingsForPreview = hidePrinterSettings;

      // Customize the document viewer so that it prints the custom document
      documentViewer.CommandBindings.Add(new CommandBinding(ApplicationCommands.Print, Print_Executed));
      documentViewer.Document = document;

      EventHandler handler = null;
      handler = (sender, args) => {
        dialogForPreview = null;
        descriptionForPreview = null;
        // The handler removes itself so the window keeps no reference to this printer after
        // closing.
        previewWindow.Closed -= handler;
      };
      previewWindow.Closed += handler;
      previewWindow.ShowDialog();

    }

    [SecurityCritical()]
    private void Print_Executed(object sender, ExecutedRoutedEventArgs e) {
      DocumentPaginator documentPaginator = ((DocumentViewer)sender).Document.DocumentPaginator;

      // When settings are hidden the document goes straight to the queue with the current ticket
      // and no dialog is shown.
      if (hidePrinterSettingsForPreview) {
        // Send the custom document paginator to the print queue
        PrintQueue.CreateXpsDocumentWriter(dialogForPreview.PrintQueue).Write(documentPaginator, dialogForPreview.PrintTicket);
      } else {
        // We need to ask user explicitly to show PrintDialog
        bool? result = dialogForPreview.ShowDialog();
        if (result == true) {
          dialogForPreview.PrintDocument(documentPaginator, descriptionForPreview);
        }
      }

      // Marks the command handled so the viewer's built-in printing does not also run.
      e.Handled = true;
    }

    /// <summary>
    /// Creates the document viewer to use for previewing.
    /// </summary>
    [SecurityCritical()]
    [NotNull]
    protected virtual DocumentViewer CreateDocumentViewer() {
      return new DocumentViewer();
    }

    /// <summary>
    /// Gets or sets whether the content is shrunk to fit onto a single page.
    /// </summary>
    /// <value>The default value is <see langword="true"/>.</value>
    public bool PageFitting {
      get { return pageFitting; }
      set { pageFitting = value; }
    }

    /// <summary>
    /// Gets or sets whether the content is printed on a single page and enlarged if there is space left.
    /// </summary>
    /// <value>The default value is <see langword="false"/>.</value>
    public bool AutoScale {
      get { return autoScaleMode; }
      set { autoScaleMode = value; }
    }

    /// <summary>
    /// Prints the content in multiple pages if necessary.
    /// </summary>
    [NotNull]
    [SecurityCritical()]
    public virtual FixedDocument GetDocument([NotNull] PrintDialog dialog, InsetsD margins) {
      PrintCapabilities capabilities = dialog.PrintQueue.GetPrintCapabilities(dialog.PrintTicket);

      PageImageableArea imageableArea = capabilities.PageImageableArea;

      // Without an oriented media size the page size is rebuilt from the imageable extent plus its
      // origin.
      PageMediaSize size = new PageMediaSize(
          (capabilities.OrientedPageMediaWidth ?? imageableArea.ExtentWidth + imageableArea.OriginWidth),
          (capabilities.OrientedPageMediaHeight ?? imageableArea.ExtentHeight + imageableArea.OriginHeight)
        );

      // With all pages selected an open-ended range is used and later clipped to PageCount.
      PageRange pageRange = dialog.PageRangeSelection == PageRangeSelection.AllPages ?
          new PageRange(1, int.MaxValue) : dialog.PageRange;

      FixedDocument document = GetDocument(pageRange, imageableArea, margins, size);
      return document;
    }

    /// <summary>
    /// Prints the content in multiple pages if necessary.
    /// </summary>
    [SecurityCritical()]
    [NotNull]
    public virtual FixedDocument GetDocument(PageRange range, [NotNull] PageImageableArea imageableArea, InsetsD margins, [NotNull] PageMediaSize mediaSize) {
      // Must run first: it sets Rows, Columns, the scale and the content rectangle that PageCount
      // and every page below depend on.
      ConfigureTransform(imageableArea, margins);

      FixedDocument document = GetFixedDocument(range, mediaSize);

      int currentPage = PageCount;
      int rangeTo = range.PageTo;
      int rangeFrom = range.PageFrom;
      // PageFrom is 1-based and becomes a 0-based start; the end is capped at PageCount so a range
      // of 1 to int.MaxValue prints only the pages that exist. A PageTo of zero or less prints
      // through the last page.
      if (rangeTo > 0) {
        rangeFrom = Math.Max(0, rangeFrom - 1);
        currentPage = Math.Min(currentPage, rangeTo);
      } else {
        rangeFrom = Math.Max(0, rangeFrom - 1);
      }

      for (int i = rangeFrom; i < currentPage; ++i) {
        document.Pages.Add(GetPageContent(i, imageableArea, margins, mediaSize));
      }
      return document;
    }

    /// <summary>
    /// Gets the page content for the given page of the printed document.
    /// </summary>
    /// <param name="page">The page index</param>
    /// <param name="imageableArea">The printable area.</param>
    /// <param name="margins">The margins of the pages.</param>
    /// <param name="mediaSize">The physical page size.</param>
    /// <returns>The page for the document.</returns>
    [SecurityCritical()]
    [NotNull]
    protected virtual PageContent GetPageContent(int page, [NotNull] PageImageableArea imageableArea, InsetsD margins, [NotNull] PageMediaSize mediaSize) {
      PageContent pageContent = new PageContent();
      ((IAddChild)pageContent).AddChild(CreateFixedPage(page, imageableArea, margins, mediaSize));
      return pageContent;
    }

    /// <summary>
    /// Creates a new page.
    /// </summary>
    /// <param name="page">The page index</param>
    /// <param name="imageableArea">The printable area.</param>
    /// <param name="margins">The margins of the pages.</param>
    /// <param name="mediaSize">The physical page size.</param>
    /// <returns>An instance of page that will hold the content.</returns>
    [SecurityCritical()]
    [NotNull]
    protected virtual FixedPage CreateFixedPage(int page, [NotNull] PageImageableArea imageableArea, InsetsD margins, [NotNull] PageMediaSize mediaSize) {
      FixedPage result = new FixedPage();

      double width = (mediaSize.Width ?? imageableArea.ExtentWidth);
      double height = (mediaSize.Height ?? imageableArea.ExtentHeight);

      // Wrap the Visual to print in a clipped element to prevent overflowing to the next/previous page
      UIElement visual = CreatePageContent(page, new Size(width - margins.Left - margins.Right, height - margins.Top - margins.Bottom));
      FixedPage.SetLeft(visual, margins.Left);
      FixedPage.SetTop(visual, margins.Top);

      result.Width = width;
      result.Height = height;
      result.Children.Add(visual);
      result.ContentBox = new Rect(imageableArea.OriginWidth, imageableArea.OriginHeight, imageableArea.ExtentWidth, imageableArea.ExtentHeight);

      // A fixed page is not laid out by a window, so it is measured and arranged here before
      // printing.
      result.Measure(new Size(width, height));
      result.Arrange(new Rect(0, 0, width, height));

      return result;
    }

    [NotNull]
    protected virtual UIElement CreatePageContent(int pageIndex, Size pageSize) {
      lxAF result = new lxAF();

      // Clipping to the page keeps content from spilling past its own page.
      RectangleGeometry clipGeometry = new RectangleGeometry(new Rect(0, 0, pageSize.Width, pageSize.Height));
      clipGeometry.Freeze();
      result.Clip = clipGeometry;

      Visual visual = GetContentAt(pageIndex);
      if (visual != null) {

        // For right-to-left canvases the content is mirrored horizontally within the page width so
        // it prints the way it is shown.
        if (canvasControl.FlowDirection == FlowDirection.RightToLeft) {
          lxAF mirroredBorder = new lxAF { pxT3 = { visual } };
          visual = mirroredBorder;
          mirroredBorder.Transform = new MatrixTransform(-1, 0, 0, 1, pageSize.Width, 0);
        }
        result.pxT3.Add(visual);

        if (FillPage) {
          // Transparent content spanning the whole page
          Rectangle transparentRect = new Rectangle {
            Width = pageSize.Width,
            Height = pageSize.Height,
            Fill = Brushes.Transparent
          };
          dxTS.NxTe(transparentRect, new Rect(0, 0, transparentRect.Width, transparentRect.Height));
          result.pxT3.Add(transparentRect);
        }
      }

      if (DrawPageCuts) {
        System.Windows.Controls.Canvas canvas = new System.Windows.Controls.Canvas();
        canvas.Children.Add(result);
        canvas.Children.Add(new PageCutsElement(this, pageIndex, pageSize));
        return canvas;
      }
      return result;
    }

    /// <summary>
    /// Gets or sets whether a transparent rectangle spanning the whole page is added to the printed content.
    /// </summary>
    /// <value>The default value is <see langword="false"/>.</value>
    public bool FillPage {
      get { return fillPage; }
      set { fillPage = value; }
    }

    /// <summary>
    /// Creates the document that holds the printed pages.
    /// </summary>
    /// <param name="range">The range of pages to print.</param>
    /// <param name="mediaSize">The physical page size.</param>
    /// <returns>An empty document.</returns>
    [SecurityCritical()]
    [NotNull]
    protected virtual FixedDocument GetFixedDocument(PageRange range, [NotNull] PageMediaSize mediaSize) {
      return new FixedDocument();
    }

    /// <summary>
    /// Returns the visual to print for a particular page.
    /// </summary>
    /// <remarks>
    /// Returns <see langword="null"/> if there is no <see cref="Canvas"/>.
    /// </remarks>
    [Nullable]
    protected virtual Visual GetContentAt(int page) {
      if (canvasControl != null) {

        vVBn visualSettings = CreateVisualExportSettings(page);
        BxAn visualResult = visualSettings.H0l0(canvasControl);

        RectD targetRectUnscaled = GetContentRect(page);

        TransformGroup transformGroup = new TransformGroup();
        transformGroup.Children.Add(Projection);
        // Projects the content, moves this page's part to the origin, then applies the print
        // scale; the order matters because the translation is in projected units.
        transformGroup.Children.Add(new TranslateTransform(-targetRectUnscaled.X, -targetRectUnscaled.Y));
        transformGroup.Children.Add(new ScaleTransform(Scale, Scale));

        Transform visualExportTransform = (Transform)transformGroup.GetAsFrozen();

        // The export is limited to the projected content bounds so nothing outside Content is
        // printed on edge pages.
        RectangleGeometry contentGeometry = new RectangleGeometry((Rect)transformBounds(Content));
        contentGeometry.Transform = (Transform)Projection.Inverse;

        Geometry clip = new CombinedGeometry(GeometryCombineMode.Intersect, visualSettings.y06A(), contentGeometry);

        Visual content = canvasControl.y0lQ(visualResult);

        return new lxAF {
          pxT3 = { content },
          Transform = visualExportTransform,
          Clip = clip,
        };
      }
      return null;
    }

    /// <summary>
    /// Creates the settings to determine which visual to export.
    /// </summary>
    /// <param name="page">The page for which the determine the export content.</param>
    /// <returns>Determines the export settings.</returns>
    [NotNull]
    protected virtual vVBn CreateVisualExportSettings(int page) {
      RectD currentRect = GetContentRect(page);

      var inverse = Projection.Inverse;
      vVBn visualSettings = new vVBn(new[] {
        (PointD)inverse.Transform(currentRect.TopLeft),
        (PointD)inverse.Transform(currentRect.TopRight),
        (PointD)inverse.Transform(currentRect.BottomLeft),
        (PointD)inverse.Transform(currentRect.BottomRight)
      });

      visualSettings.hVbe(new InsetsD(0, 0, 0, 0));
      visualSettings.nVbx = scale;
      visualSettings.Projection = Projection;
      return visualSettings;
    }

    /// <summary>
    /// Returns the bounds of the content of the given page with the inverse canvas projection applied.
    /// </summary>
    /// <param name="page">The page index</param>
    /// <returns>The content bounds for the page index.</returns>
    protected virtual RectD GetWorldContentRect(int page) {
      RectD currentRect = GetContentRect(page);
      // A missing canvas or projection counts as the identity so the inverse always exists.
      Transform tx = canvasControl != null ? (canvasControl.Projection ?? Transform.Identity) : Transform.Identity;

      // apply the inverse canvas projection so the result does not depend on the current projection
      return (RectD)tx.Inverse.TransformBounds((Rect)currentRect);
    }

    /// <summary>
    /// Returns the part of the printed content that is shown on the given page.
    /// </summary>
    private RectD GetContentRect(int page) {
      // split into rows and columns
      int column = page % Columns;
      int row = page / Columns;
      // Each page takes an equal share of the content rectangle set by ConfigureTransform.
      return new RectD(contentRect.X + contentRect.Width * column / this.column, contentRect.Y + contentRect.Height * row / Rows,
          contentRect.Width / this.column,
          contentRect.Height / Rows);
    }

    /// <summary>
    /// Allows to draw additional components on a page.
    /// </summary>
    /// <param name="page">The page index</param>
    /// <param name="context">The <see cref="DrawingContext"/> to draw to.</param>
    /// <param name="layout">The rectangle for the margins on the page.</param>
    protected virtual void RenderDecoration(int page, [NotNull] DrawingContext context, RectD layout) {
      // Visualize the page cuts
      Pen pen = new Pen(Brushes.Black, 1);

      // Each mark is 30 long and starts 15 outside the page edge, so it never overlaps the printed
      // content.
      double horizontalCenter = layout.X + layout.Width * 0.5;
      // Top-center
      context.DrawLine(pen, new Point(horizontalCenter, layout.Y - 15), new Point(horizontalCenter, layout.Y - 30 - 15));
      // Bottom-center
      context.DrawLine(pen, new Point(horizontalCenter, layout.kxrY + 15), new Point(horizontalCenter, layout.kxrY + 30 + 15));

      // Top-left
      context.DrawLine(pen, new Point(layout.X, layout.Y - 15), new Point(layout.X, layout.Y - 30 - 15));
      // Bottom-left
      context.DrawLine(pen, new Point(layout.X, layout.kxrY + 15), new Point(layout.X, layout.kxrY + 30 + 15));

      // Top-right
      context.DrawLine(pen, new Point(layout.QxrF, layout.Y - 15), new Point(layout.QxrF, layout.Y - 30 - 15));
      // Bottom-right
      context.DrawLine(pen, new Point(layout.QxrF, layout.kxrY + 15), new Point(layout.QxrF, layout.kxrY + 30 + 15));

      double verticalCenter = layout.Y + layout.Height * 0.5;
      // Left-center
      context.DrawLine(pen, new Point(layout.X - 15, verticalCenter), new Point(layout.X - 15 - 30, verticalCenter));
      // Right-center
      context.DrawLine(pen, new Point(layout.QxrF + 15, verticalCenter), new Point(layout.QxrF + 15 + 30, verticalCenter));

      // Left-top
      context.DrawLine(pen, new Point(layout.X - 15, layout.Y), new Point(layout.X - 15 - 30, layout.Y));
      // Left-bottom
      context.DrawLine(pen, new Point(layout.X - 15, layout.kxrY), new Point(layout.X - 15 - 30, layout.kxrY));

      // Right-top
      context.DrawLine(pen, new Point(layout.QxrF + 15, layout.Y), new Point(layout.QxrF + 15 + 30, layout.Y));
      // Right-bottom
      context.DrawLine(pen, new Point(layout.QxrF + 15, layout.kxrY), new Point(layout.QxrF + 15 + 30, layout.kxrY));
    }

    /// <summary>
    /// An element that renders page cuts.
    /// </summary>
    private sealed class PageCutsElement : FrameworkElement {
      private readonly Lg67 owner;
      private readonly int page;
      private readonly Size size;
      public PageCutsElement(Lg67 owner, int page, Size size) {
        this.owner = owner;
        this.page = page;
        this.size = size;
      }
      protected override void OnRender(DrawingContext drawingContext) {
        base.OnRender(drawingContext);
        owner.RenderDecoration(page, drawingContext, new RectD(0, 0, size.Width, size.Height));
      }
    }


  }
}
