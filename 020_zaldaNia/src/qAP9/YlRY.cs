/*
 * Holds the rules for where a label may sit relative to an edge: bit-flag sbyte fields for
 * placement, side, side reference, angle reference, rotation and offset, plus an angle and a
 * distance. Setters mask their input to the bits each field uses and reject reference, rotation
 * and offset values that mask to zero. Every setter throws InvalidOperationException once Freeze
 * has been called. The query methods each test one bit, and they treat a zero placement or side as
 * every bit set. SlRu hands out frozen shared instances from a 256-entry cache keyed by a combined
 * placement-and-side byte, which CreateFrozen splits into the two fields.
 */
using System;

namespace qAP9
{
    public class YlRY
    {
        /// <summary>
        /// Placement uses the low five bits (1, 2, 4, 8 and 16). Side uses the bits above them: 32,
        /// 64 and 0x80, which is -128 as a signed byte.
        /// </summary>
        private sbyte placement;
        private sbyte side;
        private sbyte sideReference;
        private double angle;
        private sbyte angleReference;
        private sbyte angleRotation;
        private sbyte angleOffset;
        private double distance;
        /// <summary>
        /// Set only by Freeze and never cleared. Equals, GetHashCode and the copy constructor all
        /// ignore it.
        /// </summary>
        private bool frozen;

        /// <summary>
        /// Defaults are placement 4, side 32, each reference, rotation and offset field 1, angle 0
        /// and distance -1.
        /// </summary>
        public YlRY()
        {
            placement = 4;
            side = 32;
            sideReference = 1;
            angle = 0.0;
            angleReference = 1;
            angleRotation = 1;
            angleOffset = 1;
            distance = -1.0;
        }

        /// <summary>
        /// Copies every setting except frozen, so a copy of a frozen shared descriptor starts out
        /// mutable and can be changed.
        /// </summary>
        public YlRY([NotNull] YlRY descriptor)
        {
            placement = descriptor.placement;
            side = descriptor.side;
            sideReference = descriptor.sideReference;
            angle = descriptor.angle;
            angleReference = descriptor.angleReference;
            angleRotation = descriptor.angleRotation;
            angleOffset = descriptor.angleOffset;
            distance = descriptor.distance;
        }

        public virtual DqQL gjfq()
        {
            return (DqQL)placement;
        }

        public virtual void pjfl(DqQL value)
        {
            this.CheckMutable();
            // Only the low five bits are kept, so any side bits in value are dropped. Example:
            // 0x24 (36) stores placement 4.
            placement = (sbyte)(((sbyte)value) & 0x1F);
        }

        public virtual DqQL LjfR()
        {
            return (DqQL)side;
        }

        public virtual void qjfG(DqQL value)
        {
            this.CheckMutable();
            // Keeps every bit outside 0x1F, so any placement bits in value are dropped. Example:
            // 0x24 stores side 32.
            side = (sbyte)(((sbyte)value) & ~0x1F);
        }

        public virtual Aqzd qjfj()
        {
            return (Aqzd)sideReference;
        }

        public virtual void rjfY(Aqzd value)
        {
            this.CheckMutable();
            // Only the low three bits are kept, and a value with none of them set throws
            // ArgumentException. Example: 9 stores 1, while 8 throws.
            int h = ((sbyte)value) & 0x7;
            if (h == 0)
            {
                throw new ArgumentException(Convert.ToString((sbyte)value));
            }

            sideReference = (sbyte)h;
        }

        public virtual double hjay
        {
            get
            {
                return angle;
            }
            set
            {
                this.CheckMutable();
                // The stored angle always lies in the range [0, 2π).
                angle = NormalizeAngle(value);
            }
        }

        private static double NormalizeAngle(double value)
        {
            // Subtracts the whole turns found by flooring. Example: -π/2 gives -π/2 - 2π·(-1) =
            // 3π/2, and 7 gives about 0.717.
            return value - 2 * Math.PI * Math.Floor(value / (2 * Math.PI));
        }

        public virtual AngleReference GetAngleReference()
        {
            return (AngleReference)angleReference;
        }

        public virtual void SetAngleReference(AngleReference value)
        {
            this.CheckMutable();
            // Same rule as the side reference, but with two bits: 5 stores 1, while 4 throws.
            int h = ((sbyte)value) & 0x3;
            if (h == 0)
            {
                throw new ArgumentException(Convert.ToString((sbyte)value));
            }

            angleReference = (sbyte)h;
        }

        public virtual vqzX Ojfm()
        {
            return (vqzX)angleRotation;
        }

        public virtual void pjfp(vqzX value)
        {
            this.CheckMutable();
            int h = ((sbyte)value) & 0x3;
            if (h == 0)
            {
                throw new ArgumentException(Convert.ToString((sbyte)value));
            }

            angleRotation = (sbyte)h;
        }

        public virtual pqzC YjfU()
        {
            return (pqzC)angleOffset;
        }

        public virtual void njfF(pqzC value)
        {
            this.CheckMutable();
            int h = ((sbyte)value) & 0x3;
            if (h == 0)
            {
                throw new ArgumentException(Convert.ToString((sbyte)value));
            }

            angleOffset = (sbyte)h;
        }

        public virtual double ejf0()
        {
            return distance;
        }

        public virtual void sjf6(double value)
        {
            // The NaN and infinity test runs before CheckMutable, so a frozen instance given NaN
            // throws ArgumentException rather than InvalidOperationException. Negative values
            // pass, including the default -1.
            if (double.IsInfinity(value) || double.IsNaN(value))
            {
                throw new ArgumentException(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            }

            this.CheckMutable();
            distance = value;
        }

        private sbyte EffectivePlacement()
        {
            sbyte g = (sbyte)gjfq();
            // A zero placement counts as 31, with all five bits set, so each placement query
            // returns true for it.
            return g != 0 ? g : (sbyte)31;
        }

        public virtual bool KjfB()
        {
            return (EffectivePlacement() & 1) != 0;
        }

        public virtual bool sjfe()
        {
            return (EffectivePlacement() & 4) != 0;
        }

        public virtual bool Sjfb()
        {
            return (EffectivePlacement() & 2) != 0;
        }

        public virtual bool AjfM()
        {
            return (EffectivePlacement() & 8) != 0;
        }

        public virtual bool sjf7()
        {
            return (EffectivePlacement() & 16) != 0;
        }

        private sbyte EffectiveSide()
        {
            sbyte g = (sbyte)LjfR();
            // A zero side becomes -32, which as a byte is 0xE0 with bits 32, 64 and 128 set, so
            // all three side queries return true.
            return g != 0 ? g : (sbyte)-32;
        }

        public virtual bool Ujfc()
        {
            return (EffectiveSide() & 64) != 0;
        }

        public virtual bool Ljfx()
        {
            return (EffectiveSide() & 32) != 0;
        }

        public virtual bool Gjf5()
        {
            // The sbyte is sign-extended to int before the mask is applied. A stored 0x80 (-128)
            // therefore still has bit 128 set, and this returns true.
            return (EffectiveSide() & 128) != 0;
        }

        public virtual bool UjfW()
        {
            return (GetAngleReference() & AngleReference.Absolute) != 0;
        }

        public virtual bool LjfJ()
        {
            return (GetAngleReference() & AngleReference.RelativeToEdgeFlow) != 0;
        }

        public virtual bool vjfC()
        {
            return (Ojfm() & vqzX.Clockwise) != 0;
        }

        public virtual bool ajft()
        {
            return (Ojfm() & vqzX.CounterClockwise) != 0;
        }

        public virtual bool Bjfn()
        {
            return (YjfU() & pqzC.None) != 0;
        }

        public virtual bool ljfa()
        {
            return (YjfU() & pqzC.Plus180) != 0;
        }

        public virtual bool Jjf8()
        {
            return (qjfj() & Aqzd.RelativeToEdgeFlow) != 0;
        }

        public virtual bool Ejff()
        {
            return (qjfj() & Aqzd.AbsoluteLeftInNorth) != 0;
        }

        public virtual bool yjfZ()
        {
            return (qjfj() & Aqzd.AbsoluteRightInNorth) != 0;
        }

        public override string ToString()
        {
            // The output has the form "placement=center, side=onEdge, ...". A zero placement or
            // side prints "anywhere".
            var g = new System.Text.StringBuilder();
            g.Append("placement=");
            AppendPlacement(g, (sbyte)gjfq());
            g.Append(", side=");
            AppendSide(g, (sbyte)LjfR());
            g.Append(", sideReference=");
            AppendSideReference(g, (sbyte)qjfj());
            g.Append(", angle=");
            g.Append(hjay);
            g.Append(", angleReference=");
            AppendAngleReference(g, (sbyte)GetAngleReference());
            g.Append(", angleRotation=");
            AppendAngleRotation(g, (sbyte)Ojfm());
            g.Append(", angleOffset=");
            this.AppendAngleOffset(g, (sbyte)YjfU());
            g.Append(", distance=");
            g.Append(ejf0());
            return g.ToString();
        }

        public override bool Equals(object g)
        {
            // Equality requires the exact same runtime type, equal flag fields, and a() returning
            // 0 for both angle and distance. frozen is not compared.
            if (this == g)
            {
                return true;
            }

            if (g == null)
            {
                return false;
            }

            if (GetType() != g.GetType())
            {
                return false;
            }

            YlRY h = (YlRY)g;
            return placement == h.placement && side == h.side && sideReference == h.sideReference && a(h.angle, angle) == 0 && angleReference == h.angleReference && angleRotation == h.angleRotation && angleOffset == h.angleOffset && a(h.distance, distance) == 0;
        }

        public override int GetHashCode()
        {
            // Combines the fields with multiplier 31, in the same order Equals compares them. Each
            // double is folded to an int by xoring the two halves of gqw7.f's 64-bit result. 0.0
            // skips the call and contributes 0, and because -0.0 != 0.0 is false in C#, -0.0
            // contributes 0 as well.
            int g = placement;
            g = (31 * g) + side;
            g = (31 * g) + sideReference;
            long i = angle != 0.0 ? gqw7.f(angle) : 0L;
            g = (31 * g) + (int)(i ^ (i >> 32));
            g = (31 * g) + angleReference;
            g = (31 * g) + angleRotation;
            g = (31 * g) + angleOffset;
            long h = distance != 0.0 ? gqw7.f(distance) : 0L;
            g = (31 * g) + (int)(h ^ (h >> 32));
            return g;
        }

        private void AppendPlacement(System.Text.StringBuilder builder, sbyte flags)
        {
            if (flags == 0)
            {
                builder.Append("anywhere");
                return;
            }

            // Names are written in the order source_port, source, center, target, target_port,
            // which is not bit order. Example: 10 (8|2) prints "source_port|target".
            if ((flags & 8) != 0)
            {
                this.AppendFlag(builder, "source_port");
            }

            if ((flags & 1) != 0)
            {
                this.AppendFlag(builder, "source");
            }

            if ((flags & 4) != 0)
            {
                this.AppendFlag(builder, "center");
            }

            if ((flags & 2) != 0)
            {
                this.AppendFlag(builder, "target");
            }

            if ((flags & 16) != 0)
            {
                this.AppendFlag(builder, "target_port");
            }
        }

        private void AppendSide(System.Text.StringBuilder builder, sbyte flags)
        {
            if (flags == 0)
            {
                builder.Append("anywhere");
                return;
            }

            if ((flags & 64) != 0)
            {
                this.AppendFlag(builder, "left");
            }

            if ((flags & 32) != 0)
            {
                this.AppendFlag(builder, "onEdge");
            }

            // 0x80 needs unchecked to fit in sbyte as -128. Because flags is promoted to int with
            // sign extension, the bit test still works for negative values.
            if ((flags & unchecked((sbyte)0x80)) != 0)
            {
                this.AppendFlag(builder, "right");
            }
        }

        private void AppendSideReference(System.Text.StringBuilder builder, sbyte flags)
        {
            // No zero case is needed here, because the setter rejects values that mask to zero, so
            // at least one name is always printed.
            if ((flags & 2) != 0)
            {
                this.AppendFlag(builder, "absolute_left_in_north");
            }

            if ((flags & 4) != 0)
            {
                this.AppendFlag(builder, "absolute_right_in_north");
            }

            if ((flags & 1) != 0)
            {
                this.AppendFlag(builder, "relative_to_edge_flow");
            }
        }

        private void AppendAngleReference(System.Text.StringBuilder builder, sbyte flags)
        {
            if ((flags & 1) != 0)
            {
                this.AppendFlag(builder, "absolute");
            }

            if ((flags & 2) != 0)
            {
                this.AppendFlag(builder, "relative_to_edge_flow");
            }
        }

        private void AppendAngleRotation(System.Text.StringBuilder builder, sbyte flags)
        {
            if ((flags & 1) != 0)
            {
                this.AppendFlag(builder, "qAP9.zA56");
            }

            if ((flags & 2) != 0)
            {
                this.AppendFlag(builder, "counter");
            }
        }

        private void AppendAngleOffset(System.Text.StringBuilder builder, sbyte flags)
        {
            if ((flags & 1) != 0)
            {
                this.AppendFlag(builder, "0");
            }

            if ((flags & 2) != 0)
            {
                this.AppendFlag(builder, "180");
            }
        }

        private void AppendFlag(System.Text.StringBuilder builder, string flag)
        {
            // A '|' goes between names but not straight after the '=' that opens a field, so
            // "side=" is followed directly by the first name.
            if (builder.Length != 0)
            {
                if (builder[builder.Length - 1] != '=')
                {
                    builder.Append('|');
                }
            }

            builder.Append(flag);
        }

        public virtual bool ajfy()
        {
            return frozen;
        }

        public virtual void Freeze()
        {
            frozen = true;
        }

        private void CheckMutable()
        {
            if (ajfy())
            {
                throw new InvalidOperationException("Immutable instance!");
            }
        }

        /// <summary>
        /// Delegates to Mqfm.a. Equals treats a result of 0 as equal.
        /// </summary>
        internal static int a(double A_0, double A_1)
        {
            return Mqfm.a(A_0, A_1);
        }

        [NotNull]
        public static YlRY SlRu(DqQL g)
        {
            // Lookup and creation both happen under the array's lock, so concurrent callers with
            // the same flags receive one shared instance.
            lock (SharedDescriptors)
            {
                // Masking with 0xFF turns a negative sbyte into an index from 128 to 255. Example:
                // flags -124 (0x84) use index 132.
                int j = ((sbyte)g) & 0xFF;
                YlRY k = SharedDescriptors[j];
                if (k == null)
                {
                    // The cached instance is frozen, so its setters throw. Callers that need
                    // changes must copy it with the copy constructor.
                    k = CreateFrozen((sbyte)g);
                    SharedDescriptors[j] = k;
                }

                return k;
            }
        }

        private static YlRY CreateFrozen(sbyte flags)
        {
            var g = new YlRY();
            // The setters must run before Freeze, because they would throw after it.
            g.pjfl((DqQL)((sbyte)(flags & 0x1F)));
            g.qjfG((DqQL)((sbyte)(flags & ~0x1F)));
            g.Freeze();
            return g;
        }

        /// <summary>
        /// Has one slot per possible byte value. SlRu fills the slots lazily and never clears them.
        /// </summary>
        private static readonly YlRY[] SharedDescriptors = new YlRY[256];
    }

}
