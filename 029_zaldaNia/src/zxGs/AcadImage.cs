/*
 * Declares a cloneable style that exposes a Nxna renderer, and a type with settable width and
 * height.
 */
namespace zxGs
{
    public interface IVisualStyle : System.ICloneable
    {
        [Fxfb]
        Nxna Renderer { get; }
    }
}

namespace zxGs
{
    public interface ISizable : fxog
    {
        double Width { get; set; }
        double Height { get; set; }
    }
}
