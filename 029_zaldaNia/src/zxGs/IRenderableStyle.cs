/*
 * Cloneable style that exposes a cxDn renderer, shaped like IVisualStyle.
 */
namespace zxGs
{
    public interface IRenderableStyle : System.ICloneable
    {
        [Fxfb]
        cxDn Renderer { get; }
    }
}
