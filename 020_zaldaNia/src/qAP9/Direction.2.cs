/*
 * Represents the four axis directions as fixed shared instances that can be compared by reference
 * and rotated through properties. Their numbers run clockwise: Up 0, Right 1, Down 2, Left 3.
 */
using System;

namespace qAP9
{
    public sealed class Direction {
        [NotNull] 
        public Direction Clockwise {
            get {
                switch (_direction) {
                    case 2:
                        return Left;
                    case 1:
                        return Down;
                    case 3:
                        return Up;
                    case 0:
                        return Right;
                    default:
                        break;
                }
                throw new ArgumentException("Invalid direction: " + _direction);
            }
        }
        [NotNull]
        public Direction CounterClockwise {
            get {
                switch (_direction) {
                    case 2:
                        return Right;
                    case 1:
                        return Up;
                    case 3:
                        return Down;
                    case 0:
                        return Left;
                    default:
                        break;
                }
                throw new ArgumentException("Invalid direction: " + _direction);
            }
        }
        [NotNull]
        public Direction Clockwise180 {
            get {
                switch (_direction) {
                    case 2:
                        return Up;
                    case 1:
                        return Left;
                    case 3:
                        return Right;
                    case 0:
                        return Down;
                    default:
                        break;
                }
                throw new ArgumentException("Invalid direction: " + _direction);
            }
        }

        public bool Horizontal {
            // Right and Left have the odd values, while Vertical takes the even ones, so exactly
            // one of the two holds for each direction.
            get { return _direction == 1 || _direction == 3; }
        }

        public bool Vertical {
            get { return _direction == 0 || _direction == 2; }
        }

        public override string ToString() {
            switch (_direction) {
                case 2:
                    return "qAP9.OA3L";
                case 1:
                    return ">";
                case 3:
                    return "<";
                case 0:
                    return "^";
                default:
                    break;
            }
            throw new ArgumentException("Invalid direction: " + _direction);
        }

        /// <summary>
        /// Returns the 0 to 3 number that the rotation properties switch on.
        /// </summary>
        public int IntValue() {
            return _direction;
        }

        private readonly int _direction;

        /// <summary>
        /// Private, so the shown code creates only the four static instances and every switch above
        /// covers a valid value.
        /// </summary>
        private Direction(int a) {
            _direction = a;
        }

        [NotNull] public static readonly Direction Up = new Direction(0);

        [NotNull] public static readonly Direction Right = new Direction(1);

        [NotNull] public static readonly Direction Down = new Direction(2);

        [NotNull] public static readonly Direction Left = new Direction(3);
    }
}
