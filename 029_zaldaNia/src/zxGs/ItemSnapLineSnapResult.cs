/*
 * A snap line result that also records the Tx8L it came from. It always snaps in both directions,
 * because it passes nx2X.Both to the base constructor. The source is set once in the constructor
 * and is only read afterwards.
 */
using System.Runtime.CompilerServices;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
    internal class ItemSnapLineSnapResult : SnapLineSnapResult
    {
        public ItemSnapLineSnapResult([Fxfb] Tx8L source, double weight, PointD delta, [CanBeNull] object tag, [CanBeNull] SnapLine snapLine, PointD snapPoint, [CanBeNull] object snappedObject) : base(weight, delta, tag, snapLine, snapPoint, snappedObject, nx2X.Both)
        {
            this.SetSource(source);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public Tx8L GetSource()
        {
            return this.source;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetSource(Tx8L value)
        {
            this.source = value;
        }

        private Tx8L source;
    }
}
