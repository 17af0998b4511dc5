/*
 * Builds the on-screen control for a SnapLineSnapResult, choosing the control class by the
 * resource key of the result's snap line. Keys with no matching control fall back to the visual
 * from fx2C.Ex2q. UpdateVisual keeps an old IV7Q control and hands it the current result instead
 * of rebuilding it.
 */
using System.Windows;
using System.Windows.Media;
using zaldaNia.Controls.Input;

namespace zxGs
{
    internal sealed class SnapLineSnapResultVisualCreator : hVO9, mx2Q
    {
        /// <summary>
        /// uu and uv read and set the result to draw. It must be set before CreateVisual, which
        /// returns null when the result or its line is missing.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        public SnapLineSnapResult uu()
        {
            return this.snapResult;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public void uv(SnapLineSnapResult value)
        {
            this.snapResult = value;
        }

        public global::System.Windows.Media.Visual CreateVisual(BxAn context)
        {
            SnapLineSnapResult snapResult = this.uu();
            if (snapResult == null)
            {
                return null;
            }
            SnapLine snapLine = snapResult.GetSnapLine();
            if (snapLine == null)
            {
                return null;
            }
            // The key is compared with == against the known SnapLine keys. Fixed, grid, variable,
            // extended and blank lines share the single-line control, while edge segments,
            // in-between spacing and fixed distance each get their own control.
            global::System.Windows.ResourceKey key = snapLine.cVCj;
            IV7Q control;
            if (key == SnapLine.SnapLineFixedLineKey || key == SnapLine.GridLineFixedLineKey || key == SnapLine.SnapLineVariableLineKey || key == SnapLine.SnapLineExtendedVariableLineKey || key == SnapLine.SnapLineBlankVariableLineKey)
            {
                control = new SingleLineSnapLineControl();
            }
            else if (key == SnapLine.SnapLineEdgeSegmentKey)
            {
                control = new EdgeSegmentSnapLineControl();
            }
            else if (key == SnapLine.SnapLineEqualDistanceBetweenBoundsKey || key == SnapLine.SnapLineEqualDistanceBetweenCentersKey || key == SnapLine.SnapLineCenterBetweenBoundsKey || key == SnapLine.SnapLineCenterBetweenCentersKey)
            {
                control = new InBetweenSnapLineControl();
            }
            else if (key == SnapLine.SnapLineFixedDistanceKey)
            {
                control = new FixedDistanceSnapLineControl();
            }
            else
            {
                return fx2C.Ex2q.CreateVisual(context);
            }
            // The control receives the result first, then the context's p05I transform, then the
            // style looked up under the same key. A lookup that is not a Style sets a null style.
            control.ut(context, snapResult);
            ((UIElement)control).RenderTransform = context.p05I;
            ((FrameworkElement)control).Style = context.Q0Zo.qxIg(key) as Style;
            return (global::System.Windows.Media.Visual)control;
        }

        public global::System.Windows.Media.Visual UpdateVisual(BxAn context, global::System.Windows.Media.Visual oldVisual)
        {
            // When the old visual is not an IV7Q, a new visual is created, which may be null or
            // the fallback visual.
            IV7Q control = oldVisual as IV7Q;
            if (control != null)
            {
                control.ut(context, this.uu());
                return oldVisual;
            }
            return this.CreateVisual(context);
        }

        private SnapLineSnapResult snapResult;
    }
}
