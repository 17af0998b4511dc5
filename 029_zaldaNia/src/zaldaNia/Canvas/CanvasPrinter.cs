/*
 * Prints or previews a CanvasControl's PrintRectangle as a grid of pages built into a WPF
 * FixedDocument. The Print overloads get a PrintDialog, then either send the document to the
 * printer or show it in a modal DocumentViewer window. CreateFixedDocument reads page and
 * imageable sizes from the chosen queue. LayoutPages must run first, because it sets the row and
 * column counts, may change Scale when fitting is on, and stores the world-space layout rectangle.
 * Each page then renders the canvas through a PageRenderer for that page's slice of the rectangle,
 * with optional overlay, right-to-left mirroring and page marks.
 */
namespace zaldaNia.Canvas {
    public class CanvasPrinter {
        private CanvasControl canvas;
        /// <summary>
        /// World-space area to print; it defaults to the control's ContentRect, or to a 300 by 300
        /// square at the origin when built without a control.
        /// </summary>
        private zaldaNia.Canvas.Geometry.Structs.RectD printRectangle;
        /// <summary>
        /// Whole grid area in world coordinates, written by LayoutPages and split into page slices
        /// by GetPageBounds.
        /// </summary>
        private zaldaNia.Canvas.Geometry.Structs.RectD layoutBounds;
        private bool scaleUpToFitPage;
        private bool pageMarkPrinting;
        /// <summary>
        /// Only holds a dialog while a preview window opened with hidePrinterSettings is showing,
        /// so OnPreviewPrint can reach its queue and ticket.
        /// </summary>
        private System.Windows.Controls.PrintDialog previewPrintDialog;
        private bool addOverlay;
        public CanvasPrinter() : this((CanvasControl)null) {
        }
        private int columnCount = 1;
        private int rowCount = 1;
        private double scale = 1d;
        private bool centerContent = true;
        private bool scaleDownToFitPage = true;
        public CanvasPrinter(CanvasControl control) {
            canvas = control;
            // Nothing else in this class refreshes the rectangle when Canvas is set later, so
            // PrintRectangle has to be assigned separately.
            printRectangle = control != null ? control.ContentRect : new zaldaNia.Canvas.Geometry.Structs.RectD(0d, 0d, 300d, 300d);
        }
        public CanvasControl Canvas {
            get {
                return canvas;
            }
            set {
                canvas = value;
            }
        }
        public double Scale {
            get {
                return scale;
            }
            set {
                scale = value;
            }
        }
        public zaldaNia.Canvas.Geometry.Structs.RectD PrintRectangle {
            get {
                return printRectangle;
            }
            set {
                printRectangle = value;
            }
        }
        /// <summary>
        /// The ColumnCount and RowCount setters reject values below 1, so PageCount and the
        /// divisions in GetPageBounds always have a positive grid size.
        /// </summary>
        protected int ColumnCount {
            get {
                return this.columnCount;
            }
            set {
                if (value < 1) {
                    throw new System.ArgumentOutOfRangeException("value", "Column count must be positive.");
                }
                this.columnCount = value;
            }
        }
        protected int RowCount {
            get {
                return rowCount;
            }
            set {
                if (value < 1) {
                    throw new System.ArgumentOutOfRangeException("value", "Row count must be positive.");
                }
                rowCount = value;
            }
        }
        /// <summary>
        /// Predicts the page grid without changing any state. It uses the media size minus margins,
        /// falls back to 100 for each missing media dimension, and returns columns as Width and
        /// rows as Height. Example: PrintRectangle 960 wide, Scale 1, factor 100/96, content 1000
        /// wide, page 400 wide gives a ceiling of 2.5, so 3 columns. With either fit flag the
        /// answer is always 1 by 1.
        /// </summary>
        [System.Security.SecurityCritical]
        public virtual System.Windows.Size CalculatePageGrid(System.Printing.PageMediaSize size, zaldaNia.Canvas.Geometry.Structs.InsetsD margins) {
            double mediaWidth = size.Width.HasValue ? size.Width.GetValueOrDefault() : 100d;
            double mediaHeight = size.Height.HasValue ? size.Height.GetValueOrDefault() : 100d;
            zaldaNia.Canvas.Geometry.Structs.RectD area = new zaldaNia.Canvas.Geometry.Structs.RectD(margins.Left, margins.Top, mediaWidth - margins.HorizontalInsets, mediaHeight - margins.VerticalInsets);
            double pageWidth = area.Width;
            double pageHeight = area.Height;
            double factor = Scale * 100d / 96d;
            double contentWidth = PrintRectangle.Width * factor;
            double contentHeight = PrintRectangle.Height * factor;
            int columns, rows;
            if (ScaleDownToFitPage || ScaleUpToFitPage) {
                rows = columns = 1;
            } else {
                columns = (int)System.Math.Ceiling(contentWidth / pageWidth);
                rows = (int)System.Math.Ceiling(contentHeight / pageHeight);
            }
            return new System.Windows.Size((double)columns, (double)rows);
        }
        public bool CenterContent {
            get {
                return this.centerContent;
            }
            set {
                this.centerContent = value;
            }
        }
        /// <summary>
        /// Only meaningful after LayoutPages has set the counts; before that it is 1.
        /// </summary>
        public int PageCount {
            get {
                return rowCount * this.columnCount;
            }
        }
        /// <summary>
        /// Sets RowCount, ColumnCount and layoutBounds for the imageable area minus margins, and
        /// must run before any page is created. With a fit flag, fit is the smaller page-to-content
        /// ratio, nudged slightly below the exact ratio. It is applied only when shrinking with
        /// ScaleDownToFitPage or growing with ScaleUpToFitPage. Applying it writes back into Scale,
        /// so a later layout starts from the changed value.
        /// </summary>
        [System.Security.SecurityCritical]
        protected virtual void LayoutPages(System.Printing.PageImageableArea printableArea, zaldaNia.Canvas.Geometry.Structs.InsetsD margins) {
            double pageWidth = printableArea.ExtentWidth - margins.Left - margins.Right;
            double pageHeight = printableArea.ExtentHeight - margins.Top - margins.Bottom;
            double factor = Scale * 100d / 96d;
            double contentWidth = PrintRectangle.Width * factor;
            double contentHeight = PrintRectangle.Height * factor;
            int columns, rows;
            if (ScaleDownToFitPage || ScaleUpToFitPage) {
                // Example: page 500 by 700 and content 1000 by 1000 gives ratios 0.5 and 0.7, so
                // fit is just under 0.5 and Scale roughly halves.
                double fit = System.Math.Min(pageWidth / contentWidth, pageHeight / contentHeight) * 0.9999999;
                if ((fit < 1d && ScaleDownToFitPage) || (fit > 1d && ScaleUpToFitPage)) {
                    Scale *= (float)fit;
                    factor *= fit;
                }
                rows = columns = 1;
            } else {
                // Zero-sized content gives 0 here, and the ColumnCount or RowCount setter below
                // then throws ArgumentOutOfRangeException.
                columns = (int)System.Math.Ceiling(contentWidth / pageWidth);
                rows = (int)System.Math.Ceiling(contentHeight / pageHeight);
            }
            RowCount = rows;
            ColumnCount = columns;
            double totalWidth = columns * pageWidth;
            double totalHeight = rows * pageHeight;
            // The grid is converted back to world units, so it is usually larger than
            // PrintRectangle. Example: 3 columns of 400 at factor 1.0417 give 1152 world units.
            double worldWidth = totalWidth / factor;
            double worldHeight = totalHeight / factor;
            if (this.centerContent) {
                // Centring splits the extra space evenly. With 1152 available and 960 printed, the
                // grid starts 96 units left of PrintRectangle.X.
                layoutBounds = new zaldaNia.Canvas.Geometry.Structs.RectD(PrintRectangle.X - (worldWidth - PrintRectangle.Width) * 0.5, PrintRectangle.Y - (worldHeight - PrintRectangle.Height) * 0.5, worldWidth, worldHeight);
            } else {
                layoutBounds = new zaldaNia.Canvas.Geometry.Structs.RectD(PrintRectangle.X, PrintRectangle.Y, worldWidth, worldHeight);
            }
        }
        public bool PageMarkPrinting {
            get {
                return pageMarkPrinting;
            }
            set {
                pageMarkPrinting = value;
            }
        }
        [System.Security.SecurityCritical]
        public virtual bool Print(bool showPrintDialog, bool showPreview) {
            // Uses 20-unit margins on every side and a description taken from resources.
            return Print(showPrintDialog, showPreview, new zaldaNia.Canvas.Geometry.Structs.InsetsD(20d, 20d, 20d, 20d), Resources.GetString("PrintJob.Description"));
        }
        /// <summary>
        /// Returns false only when the shown dialog is cancelled. Without the dialog, the result
        /// counts as accepted. showPrintDialog is passed on as hidePrinterSettings, so a preview
        /// after the user has already chosen a printer prints straight to that choice.
        /// </summary>
        [System.Security.SecurityCritical]
        public virtual bool Print(bool showPrintDialog, bool showPreview, zaldaNia.Canvas.Geometry.Structs.InsetsD margins, [zaldaNia.Support.Annotations.NotNull] string description) {
            System.Windows.Controls.PrintDialog dialog = CreatePrintDialog(description);
            // This turns page-range input off again after CreatePrintDialog turned it on, so this
            // path always prints all pages unless an override changes it.
            dialog.UserPageRangeEnabled = false;
            System.Nullable<bool> result = showPrintDialog ? dialog.ShowDialog() : true;
            if (result == true) {
                Print(dialog, showPrintDialog, showPreview, margins, description);
                return true;
            }
            return false;
        }
        [zaldaNia.Support.Annotations.NotNull]
        [System.Security.SecurityCritical]
        protected virtual System.Windows.Controls.PrintDialog CreatePrintDialog([zaldaNia.Support.Annotations.NotNull] string description) {
            return new System.Windows.Controls.PrintDialog(){PageRangeSelection = System.Windows.Controls.PageRangeSelection.AllPages, UserPageRangeEnabled = true};
        }
        /// <summary>
        /// Preview builds the document and blocks in a modal window. Otherwise the document goes
        /// straight to PrintDocument with the description as the job name.
        /// </summary>
        [System.Security.SecurityCritical]
        public virtual void Print([zaldaNia.Support.Annotations.NotNull] System.Windows.Controls.PrintDialog printDialog, bool hidePrinterSettings, bool showPreview, zaldaNia.Canvas.Geometry.Structs.InsetsD margins, [zaldaNia.Support.Annotations.NotNull] string description) {
            if (showPreview) {
                System.Windows.Documents.FixedDocument document = CreateFixedDocument(printDialog, margins);
                ShowPrintPreview(printDialog, hidePrinterSettings, document);
                return;
            }
            printDialog.PrintDocument(CreateFixedDocument(printDialog, margins).DocumentPaginator, description);
        }
        /// <summary>
        /// When hidePrinterSettings is set, the viewer's Print command is rebound to OnPreviewPrint
        /// so printing skips the viewer's own printer dialog. The close handler removes itself and
        /// clears previewPrintDialog once the window closes. ShowDialog blocks until then.
        /// </summary>
        [System.Security.SecurityCritical]
        protected virtual void ShowPrintPreview(System.Windows.Controls.PrintDialog printDialog, bool hidePrinterSettings, System.Windows.Documents.FixedDocument document) {
            System.Windows.Controls.DocumentViewer viewer = CreatePreviewViewer();
            System.Windows.Window previewWindow = new System.Windows.Window();
            previewWindow.Title = Resources.GetString("PrintPreview.DocumentViewer.Window.Title");
            previewWindow.Content = viewer;
            if (hidePrinterSettings) {
                previewPrintDialog = printDialog;
                viewer.CommandBindings.Add(new System.Windows.Input.CommandBinding(System.Windows.Input.ApplicationCommands.Print, new System.Windows.Input.ExecutedRoutedEventHandler(OnPreviewPrint)));
            }
            viewer.Document = document;
            if (hidePrinterSettings) {
                System.EventHandler closeHandler = null;
                closeHandler = delegate {
                    previewPrintDialog = null;
                    previewWindow.Closed -= closeHandler;
                };
                previewWindow.Closed += closeHandler;
            }
            previewWindow.ShowDialog();
        }
        [System.Security.SecurityCritical]
        private void OnPreviewPrint(object sender, System.Windows.Input.ExecutedRoutedEventArgs args) {
            System.Windows.Controls.DocumentViewer viewer = (System.Windows.Controls.DocumentViewer)sender;
            System.Windows.Xps.XpsDocumentWriter writer = System.Printing.PrintQueue.CreateXpsDocumentWriter(previewPrintDialog.PrintQueue);
            writer.Write(viewer.Document.DocumentPaginator, previewPrintDialog.PrintTicket);
            args.Handled = true;
        }
        [System.Security.SecurityCritical]
        protected virtual System.Windows.Controls.DocumentViewer CreatePreviewViewer() {
            return new System.Windows.Controls.DocumentViewer();
        }
        public bool ScaleDownToFitPage {
            get {
                return this.scaleDownToFitPage;
            }
            set {
                this.scaleDownToFitPage = value;
            }
        }
        public bool ScaleUpToFitPage {
            get {
                return scaleUpToFitPage;
            }
            set {
                scaleUpToFitPage = value;
            }
        }
        /// <summary>
        /// Builds media size from the queue's oriented page size. Each missing dimension falls back
        /// to the imageable extent plus its origin offset. AllPages becomes the range 1 to
        /// int.MaxValue, which CreateFixedDocumentForPages clamps to PageCount.
        /// </summary>
        [System.Security.SecurityCritical]
        public virtual System.Windows.Documents.FixedDocument CreateFixedDocument(System.Windows.Controls.PrintDialog dlg, zaldaNia.Canvas.Geometry.Structs.InsetsD margins) {
            System.Printing.PrintCapabilities capabilities = dlg.PrintQueue.GetPrintCapabilities(dlg.PrintTicket);
            System.Printing.PageImageableArea imageableArea = capabilities.PageImageableArea;
            System.Printing.PageMediaSize mediaSize;
            System.Windows.Controls.PageRange range;
            System.Nullable<double> mediaWidth = capabilities.OrientedPageMediaWidth;
            double width = mediaWidth.HasValue ? mediaWidth.GetValueOrDefault() : imageableArea.ExtentWidth + imageableArea.OriginWidth;
            System.Nullable<double> mediaHeight = capabilities.OrientedPageMediaHeight;
            mediaSize = new System.Printing.PageMediaSize(width, mediaHeight.HasValue ? mediaHeight.GetValueOrDefault() : imageableArea.ExtentHeight + imageableArea.OriginHeight);
            range = dlg.PageRangeSelection == System.Windows.Controls.PageRangeSelection.AllPages ? new System.Windows.Controls.PageRange(1, int.MaxValue) : dlg.PageRange;
            return CreateFixedDocumentForPages(range, imageableArea, margins, mediaSize);
        }
        /// <summary>
        /// LayoutPages runs first because PageCount and every page's bounds depend on it. The range
        /// is 1-based and the loop is 0-based. Example: 6 pages with range 2 to 4 adds pages 1, 2
        /// and 3. A PageTo of 0 or less means no upper limit.
        /// </summary>
        [System.Security.SecurityCritical]
        public virtual System.Windows.Documents.FixedDocument CreateFixedDocumentForPages(System.Windows.Controls.PageRange pageRange, System.Printing.PageImageableArea imageableArea, zaldaNia.Canvas.Geometry.Structs.InsetsD margins, System.Printing.PageMediaSize mediaSize) {
            LayoutPages(imageableArea, margins);
            System.Windows.Documents.FixedDocument document = CreateEmptyDocument(pageRange, mediaSize);
            int lastPage = PageCount;
            if (pageRange.PageTo > 0) {
                lastPage = System.Math.Min(lastPage, pageRange.PageTo);
            }
            for (int page = System.Math.Max(0, pageRange.PageFrom - 1); page < lastPage; page++) {
                document.Pages.Add(CreatePageContent(page, imageableArea, margins, mediaSize));
            }
            return document;
        }
        [System.Security.SecurityCritical]
        protected virtual System.Windows.Documents.PageContent CreatePageContent(int page, System.Printing.PageImageableArea imageableArea, zaldaNia.Canvas.Geometry.Structs.InsetsD margins, System.Printing.PageMediaSize mediaSize) {
            System.Windows.Documents.PageContent content = new System.Windows.Documents.PageContent();
            ((System.Windows.Markup.IAddChild)content).AddChild(CreatePage(page, imageableArea, margins, mediaSize));
            return content;
        }
        /// <summary>
        /// The host is sized to the media minus margins and placed at the margin offsets, while
        /// ContentBox marks the printer's imageable area. Measure, Arrange and UpdateLayout lay the
        /// page out before it is added to the document, since it is not shown in a window.
        /// </summary>
        [System.Security.SecurityCritical]
        protected virtual System.Windows.Documents.FixedPage CreatePage(int page, System.Printing.PageImageableArea imageableArea, zaldaNia.Canvas.Geometry.Structs.InsetsD margins, System.Printing.PageMediaSize mediaSize) {
            System.Windows.Documents.FixedPage fixedPage = new System.Windows.Documents.FixedPage();
            double width = mediaSize.Width.HasValue ? mediaSize.Width.GetValueOrDefault() : imageableArea.ExtentWidth;
            double height = mediaSize.Height.HasValue ? mediaSize.Height.GetValueOrDefault() : imageableArea.ExtentHeight;
            System.Windows.UIElement host = CreatePageHost(page, new System.Windows.Size(width - margins.Left - margins.Right, height - margins.Top - margins.Bottom));
            System.Windows.Documents.FixedPage.SetLeft(host, margins.Left);
            System.Windows.Documents.FixedPage.SetTop(host, margins.Top);
            fixedPage.Width = width;
            fixedPage.Height = height;
            fixedPage.Children.Add(host);
            fixedPage.ContentBox = new System.Windows.Rect(imageableArea.OriginWidth, imageableArea.OriginHeight, imageableArea.ExtentWidth, imageableArea.ExtentHeight);
            fixedPage.Measure(new System.Windows.Size(width, height));
            fixedPage.Arrange(new System.Windows.Rect(0d, 0d, width, height));
            fixedPage.UpdateLayout();
            return fixedPage;
        }
        /// <summary>
        /// Clips everything to the printable area. A null visual leaves the layer empty, although
        /// page marks can still be added.
        /// </summary>
        protected virtual System.Windows.UIElement CreatePageHost(int page, System.Windows.Size printableArea) {
            CanvasLayer layer = new CanvasLayer();
            System.Windows.Media.RectangleGeometry clip = new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0d, 0d, printableArea.Width, printableArea.Height));
            clip.Freeze();
            layer.Clip = clip;
            System.Windows.Media.Visual pageVisual = GetPageVisual(page);
            if (pageVisual != null) {
                // Right-to-left canvases are mirrored: the matrix maps x to width minus x, so the
                // printout matches the on-screen mirrored view.
                if (canvas.FlowDirection == System.Windows.FlowDirection.RightToLeft) {
                    CanvasLayer mirror = new CanvasLayer(){Children = { pageVisual }};
                    pageVisual = mirror;
                    mirror.Transform = new System.Windows.Media.MatrixTransform(-1d, 0d, 0d, 1d, printableArea.Width, 0d);
                }
                layer.Children.Add(pageVisual);
                if (AddOverlay) {
                    // A transparent rectangle with explicit bounds covers the whole printable area
                    // on top of the page visual.
                    System.Windows.Shapes.Rectangle overlay = new System.Windows.Shapes.Rectangle(){Width = printableArea.Width, Height = printableArea.Height, Fill = System.Windows.Media.Brushes.Transparent};
                    zaldaNia.Support.Windows.WindowsExtensions.SetBounds(overlay, new System.Windows.Rect(0d, 0d, overlay.Width, overlay.Height));
                    layer.Children.Add(overlay);
                }
            }
            if (PageMarkPrinting) {
                // Marks are drawn by a sibling element, so they are not cut by the layer's clip.
                return new System.Windows.Controls.Canvas(){Children = { layer, new CanvasPrinter.PageMarkElement(this, page, printableArea) }};
            }
            return layer;
        }
        public bool AddOverlay {
            get {
                return addOverlay;
            }
            set {
                addOverlay = value;
            }
        }
        [System.Security.SecurityCritical]
        protected virtual System.Windows.Documents.FixedDocument CreateEmptyDocument(System.Windows.Controls.PageRange range, System.Printing.PageMediaSize mediaSize) {
            return new System.Windows.Documents.FixedDocument();
        }
        /// <summary>
        /// Returns null without a canvas. The renderer supplies the transform from world to page,
        /// but its clip is replaced, so drawing stays within PrintRectangle in world coordinates.
        /// </summary>
        [zaldaNia.Support.Annotations.CanBeNull]
        protected virtual System.Windows.Media.Visual GetPageVisual(int pageNumber) {
            if (canvas != null) {
                PageRenderer renderer = CreatePageRenderer(pageNumber);
                System.Windows.Media.Geometry clip;
                System.Windows.Media.Transform transform;
                zaldaNia.Canvas.Drawing.IPaintContext context = renderer.CreateRenderContext(canvas, out transform, out clip);
                clip = new System.Windows.Media.RectangleGeometry(PrintRectangle.ToWpfRect());
                System.Windows.Media.Visual visual = canvas.CreateRenderVisual(context);
                return new CanvasLayer(){Children = { visual }, Transform = transform, Clip = clip};
            }
            return null;
        }
        /// <summary>
        /// Uses the same Scale times 100/96 factor as LayoutPages, read after any fit adjustment,
        /// with zero margin because the page margins are applied in CreatePage.
        /// </summary>
        protected virtual PageRenderer CreatePageRenderer(int pageNumber) {
            zaldaNia.Canvas.Geometry.Structs.RectD bounds = GetPageBounds(pageNumber);
            return new PageRenderer(bounds){Margin = new zaldaNia.Canvas.Geometry.Structs.InsetsD(0d, 0d, 0d, 0d), Scale = scale * 100d / 96d, WorldBounds = bounds};
        }
        /// <summary>
        /// Pages run row by row. Example: with 3 columns, page 4 is column 1, row 1, and covers the
        /// second third of layoutBounds horizontally and the second row vertically.
        /// </summary>
        protected virtual zaldaNia.Canvas.Geometry.Structs.RectD GetPageBounds(int page) {
            int column = page % ColumnCount;
            int row = page / ColumnCount;
            return new zaldaNia.Canvas.Geometry.Structs.RectD(layoutBounds.X + layoutBounds.Width * column / this.columnCount, layoutBounds.Y + layoutBounds.Height * row / RowCount, layoutBounds.Width / this.columnCount, layoutBounds.Height / RowCount);
        }
        /// <summary>
        /// Draws 30-unit lines starting 15 units outside each edge. Vertical ticks go above and
        /// below at the left, centre and right, and horizontal ticks go left and right at the top,
        /// centre and bottom. They land in the margin around the host rectangle.
        /// </summary>
        protected virtual void DrawPageMarks(int page, System.Windows.Media.DrawingContext context, zaldaNia.Canvas.Geometry.Structs.RectD bounds) {
            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1d);
            double centerX = bounds.X + bounds.Width * 0.5;
            context.DrawLine(pen, new System.Windows.Point(centerX, bounds.Y - 15d), new System.Windows.Point(centerX, bounds.Y - 30d - 15d));
            context.DrawLine(pen, new System.Windows.Point(centerX, bounds.MaxY + 15d), new System.Windows.Point(centerX, bounds.MaxY + 30d + 15d));
            context.DrawLine(pen, new System.Windows.Point(bounds.X, bounds.Y - 15d), new System.Windows.Point(bounds.X, bounds.Y - 30d - 15d));
            context.DrawLine(pen, new System.Windows.Point(bounds.X, bounds.MaxY + 15d), new System.Windows.Point(bounds.X, bounds.MaxY + 30d + 15d));
            context.DrawLine(pen, new System.Windows.Point(bounds.MaxX, bounds.Y - 15d), new System.Windows.Point(bounds.MaxX, bounds.Y - 30d - 15d));
            context.DrawLine(pen, new System.Windows.Point(bounds.MaxX, bounds.MaxY + 15d), new System.Windows.Point(bounds.MaxX, bounds.MaxY + 30d + 15d));
            double centerY = bounds.Y + bounds.Height * 0.5;
            context.DrawLine(pen, new System.Windows.Point(bounds.X - 15d, centerY), new System.Windows.Point(bounds.X - 15d - 30d, centerY));
            context.DrawLine(pen, new System.Windows.Point(bounds.MaxX + 15d, centerY), new System.Windows.Point(bounds.MaxX + 15d + 30d, centerY));
            context.DrawLine(pen, new System.Windows.Point(bounds.X - 15d, bounds.Y), new System.Windows.Point(bounds.X - 15d - 30d, bounds.Y));
            context.DrawLine(pen, new System.Windows.Point(bounds.X - 15d, bounds.MaxY), new System.Windows.Point(bounds.X - 15d - 30d, bounds.MaxY));
            context.DrawLine(pen, new System.Windows.Point(bounds.MaxX + 15d, bounds.Y), new System.Windows.Point(bounds.MaxX + 15d + 30d, bounds.Y));
            context.DrawLine(pen, new System.Windows.Point(bounds.MaxX + 15d, bounds.MaxY), new System.Windows.Point(bounds.MaxX + 15d + 30d, bounds.MaxY));
        }
        /// <summary>
        /// Calls back into the printer's virtual DrawPageMarks on render, so a subclass that
        /// overrides it changes the marks on every page.
        /// </summary>
        private sealed class PageMarkElement : System.Windows.FrameworkElement {
            private readonly CanvasPrinter printer;
            private readonly int page;
            private readonly System.Windows.Size size;
            public PageMarkElement(CanvasPrinter printer, int page, System.Windows.Size size) {
                this.printer = printer;
                this.page = page;
                this.size = size;
            }
            protected override void OnRender(System.Windows.Media.DrawingContext drawingContext) {
                base.OnRender(drawingContext);
                printer.DrawPageMarks(page, drawingContext, new zaldaNia.Canvas.Geometry.Structs.RectD(0d, 0d, size.Width, size.Height));
            }
        }
    }
}
