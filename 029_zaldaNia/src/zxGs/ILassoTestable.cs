/*
 * Lets an item report whether it lies inside a given lasso path.
 */
namespace zxGs
{
    public interface ILassoTestable
    {
        bool IsInPath([Fxfb] ex9E context, [Fxfb] dxfu lassoPath);
    }
}
