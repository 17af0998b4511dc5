/*
 * Represents four fixed directions, coded 0 to 3 clockwise from Up, with quarter turns, reversal
 * and axis queries. The constructor is private and only the four static instances exist, so the
 * code is always 0 to 3 and instances can be compared by reference.
 */
namespace zaldaNia.jalsaTro.Layout
{
    public sealed class Direction {
        private readonly int code;
        private Direction(int code) {
            this.code = code;
        }
        /// <summary>
        /// A clockwise quarter turn is code plus one modulo 4, so Left wraps to Up.
        /// </summary>
        public Direction TurnCW {
            get {
                switch (this.code) {
                case 0:
                    return Right;
                case 1:
                    return Down;
                case 2:
                    return Left;
                case 3:
                    return Up;
                default:
                    break;
                }
                throw new System.ArgumentException("Invalid direction: " + this.code);
            }
        }
        /// <summary>
        /// A counter-clockwise quarter turn is code minus one modulo 4, so Up wraps to Left.
        /// </summary>
        public Direction TurnCCW {
            get {
                switch (this.code) {
                case 0:
                    return Left;
                case 1:
                    return Up;
                case 2:
                    return Right;
                case 3:
                    return Down;
                default:
                    break;
                }
                throw new System.ArgumentException("Invalid direction: " + this.code);
            }
        }
        /// <summary>
        /// Returns the opposite direction, code plus two modulo 4: Up and Down swap, and Right and
        /// Left swap.
        /// </summary>
        public Direction Mirror {
            get {
                switch (this.code) {
                case 0:
                    return Down;
                case 1:
                    return Left;
                case 2:
                    return Up;
                case 3:
                    return Right;
                default:
                    break;
                }
                throw new System.ArgumentException("Invalid direction: " + this.code);
            }
        }
        /// <summary>
        /// True for Right and Left, the odd codes; Vertical covers the even codes.
        /// </summary>
        public bool Horizontal {
            get {
                return this.code == 1 || this.code == 3;
            }
        }
        public bool Vertical {
            get {
                return this.code == 0 || this.code == 2;
            }
        }
        public int GetCode() {
            return this.code;
        }
        /// <summary>
        /// Returns one arrow character for each code, in the same clockwise order as the codes.
        /// </summary>
        public override string ToString() {
            switch (this.code) {
            case 0:
                return "^";
            case 1:
                return ">";
            case 2:
                return "v";
            case 3:
                return "<";
            default:
                break;
            }
            throw new System.ArgumentException("Invalid direction: " + this.code);
        }
        public static readonly Direction Up = new Direction(0);
        public static readonly Direction Right = new Direction(1);
        public static readonly Direction Down = new Direction(2);
        public static readonly Direction Left = new Direction(3);
    }
}
