/*
 * Snapping helper for labels: one method adds snap lines to a snap context, and the other snaps a
 * suggested label layout.
 */
namespace zxGs
{
    public interface ILabelSnapHelper
    {
        void AddSnapLines([Fxfb] i3Aa snapContext, [Fxfb] ex9E inputModeContext, [Fxfb] sxyv label);
        void SnapLabel([Fxfb] i3Aa context, [Fxfb] QxOc args, [Fxfb] qxot suggestedLayout, [Fxfb] sxyv label);
    }
}
