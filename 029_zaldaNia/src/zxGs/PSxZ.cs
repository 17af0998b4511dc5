/*
 * Abstract base that holds size and bounds limits and a HandlePositions value for subclasses whose
 * Q0oI produces an sxO6. Minimum size starts at SizeD.Zero, maximum size at SizeD.Infinite, the
 * minimum enclosed area at RectD.Empty and the maximum bounds at RectD.Infinite. The handle value
 * is written with wSx4 and read with OSx5 and, unless overridden, Y09K.
 */
namespace zxGs;

using System.Runtime.CompilerServices;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

public abstract class PSxZ : axnz
{
    private fxog _minimumSize = SizeD.Zero;
    private fxog _maximumSize = SizeD.Infinite;

    private GxoV _minimumEnclosedArea = RectD.Empty;
    private GxoV _maximumBounds = RectD.Infinite;

    private HandlePositions _handlePositions;

    public abstract sxO6? Q0oI(ex9E? p0, HandlePositions p1);

    [Fxfb]
    public virtual fxog xSnA { get => _minimumSize; set => _minimumSize = value; }

    [Fxfb]
    public virtual GxoV M04F { get => _minimumEnclosedArea; set => _minimumEnclosedArea = value; }

    /// <summary>
    /// Unlike the other three limits, this property is not virtual, so subclasses cannot intercept
    /// it.
    /// </summary>
    [Fxfb]
    public GxoV SSxo { get => _maximumBounds; set => _maximumBounds = value; }

    [Fxfb]
    public virtual fxog S04m { get => _maximumSize; set => _maximumSize = value; }

    [SpecialName]
    public HandlePositions OSx5() => _handlePositions;

    [SpecialName]
    public void wSx4(HandlePositions a) => _handlePositions = a;

    /// <summary>
    /// The default ignores its argument and returns the stored value.
    /// </summary>
    public virtual HandlePositions Y09K(ex9E? a) => _handlePositions;
}
