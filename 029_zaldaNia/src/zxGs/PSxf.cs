/*
 * Concrete PSxZ over a fixed cxkp rectangle; Q0oI ignores its ex9E argument and returns a new FSxU
 * built from the requested handle positions and that rectangle, carrying over all four limits.
 */
namespace zxGs;

using zaldaNia.Controls.Input;

public class PSxf : PSxZ
{
    [Fxfb]
    protected cxkp Rectangle { get; private set; }

    public PSxf([Fxfb] cxkp rectangle, HandlePositions a = HandlePositions.Border)
    {
        Rectangle = rectangle;
        // Stored through wSx4, so OSx5 and Y09K report Border when the caller passes no value.
        wSx4(a);
    }

    public override sxO6 Q0oI(ex9E? a, HandlePositions c) => new FSxU(c, Rectangle)
    {
        MinimumSize = xSnA,
        QSxF = S04m,
        jSxp = M04F,
        KSxm = SSxo
    };
}
