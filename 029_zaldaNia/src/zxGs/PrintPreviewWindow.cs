using System;
using System.ComponentModel;
using System.Windows;

namespace zxGs
{
    /// <summary>
    /// Internal window for built-in print preview.
    /// </summary>
    internal sealed class PrintPreviewWindow : Window
    {
        private zaldaNia.Controls.CanvasControl canvas;
        private static bool isModalOpen;

        /// <summary>
        /// Gets the canvas that is attached to this print preview.
        /// </summary>
        public zaldaNia.Controls.CanvasControl GetCanvas()
        {
            return canvas;
        }

        /// <summary>
        /// Sets the canvas that is attached to this print preview.
        /// </summary>
        public void SetCanvas(zaldaNia.Controls.CanvasControl value)
        {
            // The handler is moved from the old canvas to the new one, so only one canvas
            // repositions this window.
            if (canvas != null)
            {
                canvas.LayoutUpdated -= OnPlacementChanged;
            }
            canvas = value;
            if (canvas != null)
            {
                canvas.LayoutUpdated += OnPlacementChanged;
            }
            // The owner handler is removed before it is added, so repeated calls keep a single
            // subscription.
            if (Owner != null)
            {
                Owner.LocationChanged -= OnPlacementChanged;
                Owner.LocationChanged += OnPlacementChanged;
            }
        }

        private void OnPlacementChanged(object sender, EventArgs e)
        {
            // neww holds the canvas height and newh holds its width, despite the names.
            double neww = canvas.ActualHeight;
            double newh = canvas.ActualWidth;

            double heig = ActualHeight;
            double widt = ActualWidth;

            // If the preview does not fit inside the canvas on either axis, it is centred over the
            // owner window instead, when there is one.
            if (Owner != null && (heig > neww || widt > newh)) // Preview is higher or wider than canvas, center to owner control
            {
                System.Windows.Point p = Owner.PointToScreen(new System.Windows.Point(0, 0));
                Top = p.Y + Owner.ActualHeight/2 - heig/2;
                Left = p.X + Owner.ActualWidth/2 - widt/2;
            }
            else // Center to canvas
            {
                System.Windows.Point p = canvas.PointToScreen(new System.Windows.Point(0, 0));
                Top = p.Y + neww/2 - heig/2;
                Left = p.X + newh/2 - widt/2;
            }
        }

        /// <inheritdoc />
        protected override void OnClosing(CancelEventArgs e)
        {
            // Handlers are removed on closing so the canvas and owner stop moving a closed window.
            base.OnClosing(e);

            if (canvas != null)
            {
                canvas.LayoutUpdated -= OnPlacementChanged;
            }
            if (Owner != null)
            {
                Owner.LocationChanged -= OnPlacementChanged;
            }
        }

        /// <summary>
        /// Gets whether this window is already opened as modal dialog.
        /// </summary>
        public static bool GetIsModalOpen()
        {
            return isModalOpen;
        }

        /// <summary>
        /// Sets whether this window is already opened as modal dialog.
        /// </summary>
        public static void SetIsModalOpen(bool value)
        {
            isModalOpen = value;
        }
    }
}
