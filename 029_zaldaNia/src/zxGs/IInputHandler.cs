/*
 * Input handler with a precedence that either parses data from an XML node or applies a default.
 */
using System.Xml.Linq;

namespace zxGs
{
    public interface IInputHandler
    {
        P3pr Precedence { get; }
        void ParseData([Fxfb] YxaD context, [Fxfb] XObject node);
        void ApplyDefault([Fxfb] YxaD context);
    }
}
