/*
 * Render context built around an optional CanvasControl. It reports zoom, hit-test radius, view
 * and projection transforms and coordinate conversions, and uses fixed defaults when the control
 * is null. Lookup also owns the context's EVep callback store, which is created on the first
 * request for JVME.
 */
using System.Windows;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zxGs
{
    internal class   rVMV : BxAn, rxOl, VxaX
    {
        private readonly CanvasControl canvasControl;

        private EVep visualCallbacks;

        public rVMV([CanBeNull] CanvasControl canvasControl)
        {
            this.canvasControl = canvasControl;
        }

        public object Lookup(System.Type type)
        {
            if (type == typeof(JVME))
            {
                if (visualCallbacks == null)
                {
                    visualCallbacks = new EVep();
                }
                return visualCallbacks;
            }
            // Asking for UVMc returns the same EVep only if a JVME request has already created it;
            // before that it returns null.
            if (type == typeof(UVMc))
            {
                return visualCallbacks;
            }
            // Other types go to the control, or return null when there is none.
            if (canvasControl == null)
            {
                return null;
            }
            return canvasControl.Lookup(type);
        }

        public double j0yN()
        {
            if (canvasControl == null)
            {
                // Without a control, the zoom is 1 and the hit-test radius is 3.
                return 1.0;
            }
            return canvasControl.Zoom;
        }

        public double a0yi()
        {
            if (canvasControl == null)
            {
                return 3.0;
            }
            return canvasControl.CanvasContext.R0Zr;
        }

        public CanvasControl P0yI()
        {
            return canvasControl;
        }

        public RectD u05N()
        {
            return RectD.Empty;
        }

        public Transform b05i()
        {
            // Inverse of the view transform, with WPF's GeneralTransform result cast back to
            // Transform.
            return (Transform)GetViewTransform().Inverse;
        }

        public Transform b05v()
        {
            return (Transform)GetProjectedViewTransform().Inverse;
        }

        private Transform GetViewTransform()
        {
            double zoom = j0yN();
            PointD viewPoint;
            if (canvasControl == null)
            {
                viewPoint = PointD.Origin;
            }
            else
            {
                viewPoint = canvasControl.ViewPoint;
            }
            // Maps p to (p - viewPoint) * zoom: with zoom 2 and view point (10, 5), the point (12,
            // 6) becomes (4, 2).
            return new MatrixTransform(zoom, 0.0, 0.0, zoom, (0.0 - viewPoint.X) * zoom, (0.0 - viewPoint.Y) * zoom);
        }

        private Transform GetProjectedViewTransform()
        {
            if (canvasControl == null)
            {
                return GetViewTransform();
            }
            // The view transform is applied first and the control's Projection after it.
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(GetViewTransform());
            transformGroup.Children.Add(canvasControl.Projection);
            return transformGroup;
        }

        public Transform E05H()
        {
            if (canvasControl == null)
            {
                return TransformFactory.Identity;
            }
            return canvasControl.Projection;
        }

        public PointD r05J(PointD point)
        {
            // Goes through both the view transform and the projection; L051 below applies the view
            // transform only.
            return (PointD)GetProjectedViewTransform().Transform((Point)point);
        }

        public PointD L051(PointD point)
        {
            return (PointD)GetViewTransform().Transform((Point)point);
        }

        public PointD r05k(PointD point)
        {
            if (canvasControl == null)
            {
                return point;
            }
            // Conversion is delegated to the control's AxNl; without a control the point is
            // returned unchanged.
            return canvasControl.AxNl(point);
        }
    }

}
