/*
 * Adjusts a requested visible rectangle so that it stays within an optional limiting rectangle.
 * Q06p is the entry point. It asks u06X for the limits, which by default are the bounds set
 * through vVRk. It does nothing when ExrU accepts both corners of the request. Otherwise
 * LimitToBounds computes a plainly constrained rectangle. Unless the caller or the FVRX policy
 * asks for that result directly, KeepFocus then tries to keep the point being zoomed around in
 * place, using the current canvas viewport. jVRJ decides whether constraining preserves the
 * requested aspect ratio or fills the canvas's inner size instead.
 */
using System;
using zaldaNia.Controls;
using zaldaNia.Geometry;

namespace zxGs
{
    public class QVRq
    {
        private bool limitStrictly;
        /// <summary>
        /// Null means no limits, so Q06p returns every request unchanged.
        /// </summary>
        private RectD? bounds = null;
        private Jgk5 policy;

        /// <summary>
        /// Sets the same defaults that the DefaultValue attributes on jVRJ and FVRX declare.
        /// </summary>
        public QVRq()
        {
            jVRJ = true;
            FVRX = Jgk5.VisibleRectangle;
        }

        /// <summary>
        /// Returns a, a limited version of a, or a focus-preserving version, depending on the
        /// limits, on c and on FVRX. Passing c as true skips the focus step.
        /// </summary>
        public virtual RectD Q06p([Fxfb] CanvasControl canvas, RectD a, bool c = false)
        {
            // Limits are re-queried on every call, so an override of u06X can depend on the canvas
            // or on the request.
            RectD? rect = u06X(canvas, a);
            if (rect != null
                && (!rect.Value.ExrU(a.TopLeft, 0)
                || !rect.Value.ExrU(a.BottomRight, 0)))
            {
                // Plain constraint first; KeepFocus falls back to this value when no zoom center
                // can be found.
                RectD limited = LimitToBounds(canvas, a);
                // A request that the constraint leaves unchanged needs no further work.
                if (a == limited)
                    return a;
                if (c || FVRX == Jgk5.None)
                    return limited;
                return KeepFocus(canvas, a, limited, rect.Value);
            }
            return a;
        }

        /// <summary>
        /// When exactly one end of start..end sticks out of the limits and value lies strictly
        /// inside them, moves value onto the limit on the overflowing side. Example: start -5, end
        /// 50, limits 0..100 and value 30 give 0.
        /// </summary>
        private static double PushOutside(double value, double start, double end, double limitStart, double limitEnd) => ((start < limitStart ^ end > limitEnd) && value > limitStart && value < limitEnd) ? ((start < limitStart) ? limitStart : limitEnd) : value;
        /// <summary>
        /// If min exceeds max, values below min return min and values above max return max.
        /// </summary>
        private static double Clamp(double value, double min, double max) => (value < min) ? min : ((value > max) ? max : value);

        /// <summary>
        /// Works inside the union of the current viewport and the limits, so a view already partly
        /// outside the limits is not snapped back. A size change is treated as a zoom around the
        /// point that FindFixedPoint finds. Zooming in keeps that point's relative position.
        /// Zooming out shrinks and clamps along the axes chosen by jVRJ and the aspect ratios. A
        /// pure pan is clamped into the union.
        /// </summary>
        private RectD KeepFocus(CanvasControl canvas, RectD requested, RectD fallback, RectD limits)
        {
            RectD viewport = canvas.Viewport;
            // The range over which x and y are clamped is the union of the viewport and the limits
            // on each axis.
            double minX = Math.Min(viewport.zxru, limits.zxru);
            double maxX = Math.Max(viewport.QxrF, limits.QxrF);
            double minY = Math.Min(viewport.zxoW, limits.zxoW);
            double maxY = Math.Max(viewport.kxrY, limits.kxrY);
            if (!NearlyEqual(viewport.Width, requested.Width) || !NearlyEqual(viewport.Height, requested.Height))
            {
                // With no fixed point the change is not a zoom around a point inside the viewport,
                // so the plain constrained rectangle is used.
                PointD? fixedPoint = FindFixedPoint(viewport, requested);
                if (!fixedPoint.HasValue)
                    return fallback;
                // Product of the width and height ratios; below 1 the request covers less area
                // than the viewport, meaning it zooms in.
                double scale = requested.Width / viewport.Width * (requested.Height / viewport.Height);
                PointD focus = fixedPoint.Value;
                double width = requested.Width;
                double height = requested.Height;
                if (scale < 1)
                {
                    // The result of gxyy on the limits becomes the anchor, and the new rectangle
                    // is placed so the anchor keeps its fractional position from the viewport.
                    // Example: anchor 30 in a viewport starting at 0 with width 100 gives ratio
                    // 0.3, so a width of 50 starts at 15.
                    PointD center = focus.gxyy(limits);
                    double ratioX = (center.X - viewport.X) / viewport.Width;
                    double ratioY = (center.Y - viewport.Y) / viewport.Height;
                    return new RectD(center.X - ratioX * width, center.Y - ratioY * height, width, height);
                }
                bool clampX;
                bool clampY;
                // In strict mode both axes are clamped. Otherwise only the axis along which the
                // limits are relatively wider than the canvas's inner size is clamped, and both
                // are clamped when the ratios match.
                if (jVRJ)
                {
                    clampX = true;
                    clampY = true;
                }
                else
                {
                    SizeD innerSize = canvas.InnerSize;
                    double limitsRatio = limits.Width / limits.Height;
                    double innerRatio = innerSize.Width / innerSize.Height;
                    if (NearlyEqual(limitsRatio, innerRatio))
                    {
                        clampX = clampY = true;
                    }
                    else
                    {
                        bool wider = innerRatio > limitsRatio;
                        clampX = !wider;
                        clampY = wider;
                    }
                }
                // Each factor is at most 1 and shrinks the request so that it fits inside the
                // union along that axis.
                double fitWidth = Math.Min(width, maxX - minX);
                double fitHeight = Math.Min(height, maxY - minY);
                double factorX = Math.Min(width, fitWidth) / width;
                double factorY = Math.Min(height, fitHeight) / height;
                // Using one factor for both dimensions keeps the requested aspect ratio. Example:
                // factors 0.8 and 0.5 with both axes clamped give 0.5.
                double factor = (clampX && clampY) ? Math.Min(factorX, factorY) : (clampY ? factorY : factorX);
                double newWidth = width * factor;
                double newHeight = height * factor;
                double x = ComputeStart(minX, maxX, newWidth, requested.zxru, requested.QxrF, limits.zxru, limits.QxrF, focus.X, viewport.X, viewport.Width, clampX);
                double y = ComputeStart(minY, maxY, newHeight, requested.zxoW, requested.kxrY, limits.zxoW, limits.kxrY, focus.Y, viewport.Y, viewport.Height, clampY);
                return new RectD(x, y, newWidth, newHeight);
            }
            // Same size as the viewport means a pan. Example: union 0..100 and width 40 turn a
            // requested x of 80 into 60.
            double clampedX = Clamp(requested.X, minX, maxX - requested.Width);
            double clampedY = Clamp(requested.Y, minY, maxY - requested.Height);
            return new RectD(clampedX, clampedY, requested.Width, requested.Height);
        }

        /// <summary>
        /// Relative tolerance of 1e-10. The exact-equality test covers two zeros, since a zero
        /// second value otherwise divides to infinity or NaN and compares unequal.
        /// </summary>
        private static bool NearlyEqual(double first, double second) => (first == second) || Math.Abs(1 - (first / second)) < 1e-10;

        /// <summary>
        /// Picks the start of a span of the given size so that the anchor keeps the same fraction
        /// of the span that it had in the viewport. When clamp is set, the start is then held
        /// within min..max-size.
        /// </summary>
        private static double ComputeStart(double min, double max, double size, double requestedStart, double requestedEnd, double limitStart, double limitEnd, double focus, double viewportStart, double viewportSize, bool clamp)
        {
            // The anchor is the focus, pushed to a limit edge when the request, clipped to the
            // union, overflows the limits on one side only.
            double anchor = PushOutside(focus, Math.Max(requestedStart, min), Math.Min(requestedEnd, max), limitStart, limitEnd);
            double ratio = (anchor - viewportStart) / viewportSize;
            double upper = max - size;
            double start = anchor - ratio * size;
            return clamp ? Clamp(start, min, upper) : start;
        }

        /// <summary>
        /// Finds the point that lies at the same fractional position in both rectangles, treating
        /// each axis independently. It returns null when either axis has none.
        /// </summary>
        private static PointD? FindFixedPoint(RectD oldRect, RectD newRect)
        {
            double? x = FindFixedCoordinate(oldRect.X, oldRect.QxrF, newRect.X, newRect.QxrF);
            double? y = FindFixedCoordinate(oldRect.Y, oldRect.kxrY, newRect.Y, newRect.kxrY);
            return x.HasValue && y.HasValue ? new PointD?(new PointD(x.Value, y.Value)) : default;
        }

        /// <summary>
        /// Solves oldStart + t*oldSize = newStart + t*newSize for t. Example: old 0..100 and new
        /// -50..150 give t = 50/100 = 0.5, which is the point 50.
        /// </summary>
        private static double? FindFixedCoordinate(double oldStart, double oldEnd, double newStart, double newEnd)
        {
            double newSize = newEnd - newStart;
            double oldSize = oldEnd - oldStart;
            if (NearlyEqual(oldSize, newSize))
            {
                // With equal sizes, an identical span leaves every point fixed and its midpoint is
                // returned; a shifted span has no fixed point.
                return NearlyEqual(oldStart, newStart) ? ((oldStart + oldEnd) * 0.5) : default(double?);
            }
            double t = (oldStart - newStart) / (newSize - oldSize);
            // Only t within 0..1 is accepted, so the point must lie inside the old span.
            return t < 0 ? default(double?) : ((t > 1) ? default : ((double?)(oldStart + t * oldSize)));
        }

        /// <summary>
        /// Constrains a request to the limits without reference to the viewport. A request larger
        /// than the limits along an axis is resized, and one that already fits is only shifted
        /// inside them. With no limits the request is returned as is.
        /// </summary>
        private RectD LimitToBounds(CanvasControl canvas, RectD requested)
        {
            RectD? limits = u06X(canvas, requested);
            RectD result = requested;
            if (limits != null)
            {
                RectD rt = limits.Value;
                if (requested.Width > rt.Width || requested.Height > rt.Height)
                {
                    double ratioW = rt.Width / requested.Width;
                    double ratioH = rt.Height / requested.Height;
                    // Non-strict mode derives sizes from canvas.InnerSize instead of preserving
                    // the requested aspect ratio, and a zero inner dimension divides by 1.
                    if (!jVRJ)
                    {
                        SizeD innerSize = canvas.InnerSize;
                        if (requested.Width > rt.Width)
                        {
                            // Too wide but not too tall: the height is kept and the width is
                            // derived from the inner aspect. The width is at least the limits'
                            // width, and the result is shifted so that it covers the limits
                            // horizontally.
                            if (requested.Height < rt.Height)
                            {
                                double height = requested.Height;
                                // Moves the kept height inside the limits vertically, preferring
                                // the requested top.
                                double top = Math.Min(rt.kxrY - requested.Height, Math.Max(rt.Y, requested.Y));
                                double fitWidth = innerSize.Width * height / ((innerSize.Height != 0.0) ? innerSize.Height : 1);
                                double boundsWidth = rt.Width;
                                double width = Math.Max(fitWidth, boundsWidth);
                                double left = requested.CenterX - fitWidth * 0.5;
                                if (left > rt.X)
                                {
                                    left = rt.X;
                                }
                                if (left + width < rt.QxrF)
                                {
                                    left = rt.QxrF - width;
                                }
                                return new RectD(left, top, width, height);
                            }
                        }
                        else if (requested.Width < rt.Width)
                        {
                            // Too tall but narrower than the limits: the mirror of the too-wide
                            // case, with the roles of width and height swapped.
                            double width = requested.Width;
                            double left = Math.Min(rt.QxrF - requested.Width, Math.Max(rt.X, requested.X));
                            double fitHeight = innerSize.Height * width / ((innerSize.Width != 0.0) ? innerSize.Width : 1);
                            double boundsHeight = rt.Height;
                            double height = Math.Max(fitHeight, boundsHeight);
                            double top = requested.CenterY - fitHeight * 0.5;
                            if (top > rt.Y)
                            {
                                top = rt.Y;
                            }
                            if (top + height < rt.kxrY)
                            {
                                top = rt.kxrY - height;
                            }
                            return new RectD(left, top, width, height);
                        }
                        // Every remaining oversized case fits the whole of the limits. It fills
                        // the axis with the smaller ratio of inner size to limits and centres the
                        // other axis using the inner aspect ratio.
                        if (innerSize.Width / rt.Width < innerSize.Height / rt.Height)
                        {
                            double width = rt.Width;
                            double left = rt.X;
                            double height = innerSize.Height * width / ((innerSize.Width != 0.0) ? innerSize.Width : 1);
                            double top = rt.CenterY - height * 0.5;
                            result = new RectD(left, top, width, height);
                        }
                        else
                        {
                            double height = rt.Height;
                            double top = rt.Y;
                            double width = innerSize.Width * height / ((innerSize.Height != 0.0) ? innerSize.Height : 1);
                            double left = rt.CenterX - width * 0.5;
                            result = new RectD(left, top, width, height);
                        }
                        return result;
                    }
                    // Strict mode scales by the smaller ratio, so the aspect ratio is kept and the
                    // request is centred and then shifted inside. Example: limits 0,0,100,100 and
                    // request -50,20,200,100 give ratio 0.5 and height 50, so the result is
                    // 0,45,100,50.
                    if (ratioW < ratioH)
                    {
                        double height = Math.Min(rt.Height, result.Height * ratioW);
                        double top = result.CenterY - height / 2;
                        result = new RectD(rt.X, top, rt.Width, height);
                        if (result.Y < rt.Y)
                        {
                            result = new RectD(result.X, rt.Y, result.Width, result.Height);
                        }
                        else if (result.kxrY > rt.kxrY)
                        {
                            result = new RectD(result.X, rt.kxrY - result.Height, result.Width, result.Height);
                        }
                    }
                    else
                    {
                        double width = Math.Min(rt.Width, result.Width * ratioH);
                        double left = result.CenterX - width / 2;
                        result = new RectD(left, rt.Y, width, rt.Height);
                        if (result.X < rt.X)
                            result = new RectD(rt.X, result.Y, result.Width, result.Height);
                        else if (result.QxrF > rt.QxrF)
                            result = new RectD(rt.QxrF - result.Width, result.Y, result.Width, result.Height);
                    }
                    return result;
                }
                // The request already fits; each axis is shifted inside independently, and the
                // left or top edge wins over the opposite one.
                if (requested.X < rt.X)
                {
                    result = new RectD(rt.X, result.Y, result.Width, result.Height);
                }
                else if (requested.QxrF > rt.QxrF)
                {
                    result = new RectD(rt.QxrF - requested.Width, result.Y, result.Width, result.Height);
                }
                if (requested.Y < rt.Y)
                {
                    result = new RectD(result.X, rt.Y, result.Width, result.Height);
                }
                else if (requested.kxrY > rt.kxrY)
                {
                    result = new RectD(result.X, rt.kxrY - requested.Height, result.Width, result.Height);
                }
                return result;
            }
            return requested;
        }

        /// <summary>
        /// Override point for the limits. The default returns the bounds set through vVRk.
        /// </summary>
        protected virtual RectD? u06X([Fxfb] CanvasControl canvas, RectD a) => iVR1();

        /// <summary>
        /// Selects the strict, aspect-preserving path in LimitToBounds and clamping of both axes in
        /// KeepFocus.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool jVRJ { get => limitStrictly; set => limitStrictly = value; }

        [System.Runtime.CompilerServices.SpecialName]
        public RectD? iVR1() => bounds;

        /// <summary>
        /// Passing null disables limiting altogether.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void vVRk(RectD? a) { bounds = a; }

        /// <summary>
        /// Jgk5.None makes Q06p return the plain constrained rectangle and skip KeepFocus.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(Jgk5.VisibleRectangle)]
        public Jgk5 FVRX { get => policy; set => policy = value; }
    }
}
