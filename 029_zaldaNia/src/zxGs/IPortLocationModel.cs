/*
 * Port location model in which CreateParameter turns an owner and a location into a fxZm
 * parameter. GetLocation and GetContext then evaluate that parameter for a port.
 */
using zaldaNia.Geometry;

namespace zxGs
{
    public interface IPortLocationModel : VxaX
    {
        PointD GetLocation([Fxfb] YxZ2 port, [Fxfb] fxZm locationParameter);
        [Fxfb]
        fxZm CreateParameter([Fxfb] Lx9w owner, PointD location);
        [Fxfb]
        VxaX GetContext([Fxfb] YxZ2 port, [Fxfb] fxZm locationParameter);
    }
}
