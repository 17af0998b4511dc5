using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using zaldaNia.Annotations;
using zaldaNia.Controls;
using System.IO;
using System.IO.Packaging;

namespace zxGs
{
	/// <summary>
    /// Exports the view of a canvas to an XPS document.
    /// </summary>
    public class XpsExporter : XgJj
    {
        private readonly vVBn configurator;

        /// <summary>
        /// Creates a new instance with the given configuration.
        /// </summary>
        /// <param name="configurator"></param>
        public XpsExporter([Fxfb] vVBn configurator)
        {
            this.configurator = configurator;
        }

        /// <summary>
        /// Gets the configurator used when exporting
        /// </summary>
        public vVBn i0A5()
        {
            return configurator;
        }

        private Brush background;

        /// <summary>
        /// Defines the background brush of the exported image which defaults to null.
        /// A <see langword="null" /> or transparent brush will leave the background transparent.
        /// </summary>
        [CanBeNull]
        public Brush Background
        {
            get
            {
                return background;
            }
            set
            {
                background = value;
            }
        }

        /// <summary>
        /// Exports the current view of the provided <see cref="CanvasControl"/>
        /// to the <paramref name="stream"/>.
        /// </summary>
        [System.Security.SecurityCritical]
        public virtual void Export(CanvasControl canvas, Stream stream)
        {
            // FileMode.Create overwrites any existing package content in the stream. The document
            // is closed before the package so its parts are flushed first.
            Package package = System.IO.Packaging.Package.Open(stream, FileMode.Create);
            try
            {
                XpsDocument document = new XpsDocument(package);
                try
                {
                    Export(canvas, document);
                }
                finally
                {
                    document.Close();
                }
            }
            finally
            {
                package.Close();
            }
        }

        /// <summary>
        /// Exports the current view of the provided <see cref="CanvasControl"/>
        /// to the <paramref name="document"/>.
        /// </summary>
        [System.Security.SecurityCritical]
        public virtual void Export([Fxfb] CanvasControl canvas, [Fxfb] XpsDocument document)
        {
            lxAF contentElement = new lxAF();

            var ctx = configurator.H0l0(canvas);
            int w = configurator.OVbB();
            int h = configurator.tVbR();

            // A zero size is allowed and yields an empty page; only negative sizes are rejected.
            if (w < 0)
            {
                throw new System.InvalidOperationException("The width and height of the image must not be negative.");
            }
            if (h < 0)
            {
                throw new System.InvalidOperationException("The width and height of the image must not be negative.");
            }

            // if a visible background brush is defined, draw it behind the canvas visual
            if (Background != null && Background != Brushes.Transparent) 
            {
                var rectangle = new Rectangle();
                rectangle.Fill = Background;
                rectangle.Width = w;
                rectangle.Height = h;
                rectangle.Arrange(new Rect(0,0,w,h));
                contentElement.pxT3.Add(rectangle);
            }

            // the base drawing
            var backDrawingVisual = new DrawingVisual();
            using (DrawingContext ctx2 = backDrawingVisual.RenderOpen())
            {
                this.DrawBehind(configurator, ctx2, w, h);
            }

            // the main drawing
            var mainDrawingVisual = new DrawingVisual();
            using (var ctx2 = mainDrawingVisual.RenderOpen())
            {
                this.DrawInFront(configurator, ctx2, w, h);
            }

            // the canvas content
            Transform transform = configurator.wVBt();

            // The order is configurator transform, then the context transform, then the offset to
            // the bounds' top-left, so the bounds' origin lands at the page origin.
            TransformGroup tg = new TransformGroup();
            tg.Children.Add(transform);
            tg.Children.Add(ctx.b052);
            tg.Children.Add(new TranslateTransform(i0A5().tVb0().Left,i0A5().tVb0().Top));
            TransformGroup transformGroup = tg;

            Visual mainVisual = canvas.y0lQ(ctx);
            lxAF mainPrintElement = new lxAF();
            mainPrintElement.Add(mainVisual);
            mainPrintElement.KxTW(BitmapScalingMode.HighQuality);
            mainPrintElement.Transform = transformGroup;
            mainPrintElement.Clip = configurator.y06A();

            // add custom drawing group to the content
            contentElement.pxT3.Add(backDrawingVisual);
            // For right-to-left layout the content is mirrored about the page width, e.g. with w =
            // 500 an x of 100 maps to 400.
            if (canvas.FlowDirection == FlowDirection.RightToLeft)
            {
                // mirror the canvas content
                lxAF mirrorElement = new lxAF();
                mirrorElement.pxT3.Add(mainPrintElement);
                mirrorElement.Transform = new MatrixTransform(-1, 0, 0, 1, w, 0);
                mainPrintElement = mirrorElement;
            }
            contentElement.pxT3.Add(mainPrintElement);
            contentElement.pxT3.Add(mainDrawingVisual);

            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(document);
            double width = w;
            double height = h;

            FixedPage page = new FixedPage();

            // add visual content to the fixed page
            lxAF printElement = new lxAF();
            printElement.pxT3.Add(contentElement);
            FixedPage.SetLeft(printElement, 0);
            FixedPage.SetTop(printElement, 0);
            page.Width = width;
            page.Height = height;
            page.Children.Add(printElement);
            page.ContentBox = new Rect(0, 0, width, height);

            // rxIp selects the write mode: 3200 writes synchronously, 3201 lays out here and
            // writes through the dispatcher, and any other value uses LayoutAndWrite.
            if (canvas.rxIp() == 3200) 
            {
                // synchronous variant, may block the dispatcher thread for a while
                // measure and arrange page
                page.Measure(new Size(width, height));
                page.Arrange(new Rect(0, 0, width, height));

                // write to stream
                Dgin(writer, page);
            } 
            else 
            {
                // Without a dispatcher, the code falls back to the synchronous layout and write.
                if (canvas.Dispatcher != null) 
                {
                    if (canvas.rxIp() == 3201)
                    {
                        // measure and arrange page
                        page.Measure(new Size(width, height));
                        page.Arrange(new Rect(0, 0, width, height));

                        // write to stream in the dispatcher thread
                        canvas.Dispatcher.Invoke(DispatcherPriority.Loaded, new Action(() => Dgin(writer, page)));
                    }
                    else
                    {
                        LayoutAndWrite(canvas, writer, page, width, height);
                    }
                } 
                else 
                {
                    // synchronous variant, may block the dispatcher thread for a while
                    // measure and arrange page
                    page.Measure(new Size(width, height));
                    page.Arrange(new Rect(0, 0, width, height));

                    // write to stream
                    Dgin(writer, page);
                }
            }
        }

        private static void Dgin(XpsDocumentWriter writer, FixedPage page)
        {
            // write to stream
            writer.Write(page);
        }

        private void LayoutAndWrite(CanvasControl canvas, XpsDocumentWriter writer, FixedPage page, double width, double height)
        {
            // lay out page
            dxTS.NxTe(page, new Rect(0, 0, width, height));
            // Measure and arrange are invalidated after NxTe, then qg63 runs before the write.
            page.InvalidateMeasure();
            page.InvalidateArrange();
            Pgiz.qg63(page);

            // write to stream
            Dgin(writer, page);
        }


        /// <summary>
        /// Overrides this method to customize the export by drawing additional content behind the canvas content.
        /// </summary>
        /// <remarks>
        /// The content is drawn onto a surface of <c>width</c> pixels wide and <c>height</c> pixels high.
        /// The content drawn beyond these limits will be clipped.
        /// </remarks>
        protected virtual void DrawBehind([Fxfb] vVBn configurator, [Fxfb] DrawingContext context, double width, double height)
        {
        }

        /// <summary>
        /// Overrides this method to customize the export by drawing additional content in front of the canvas content.
        /// </summary>
        /// <remarks>
        /// The content is drawn onto a surface of <c>width</c> pixels wide and <c>height</c> pixels high.
        /// The content drawn beyond these limits will be clipped.
        /// </remarks>
        protected virtual void DrawInFront([Fxfb] vVBn configurator, [Fxfb] DrawingContext context, double width, double height)
        {
        }
	}
}
