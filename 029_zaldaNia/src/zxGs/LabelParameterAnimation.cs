/*
 * Moves a label from its current layout parameter to a target parameter. For the duration of the
 * animation the label uses a FreeLabelModel parameter built on an m3lT, and each frame recomputes
 * that m3lT's size, up vector and center from the layouts R0LH yields for the two parameters.
 * Initialize must run before Animate, since it records the start parameter and creates the m3lT.
 * Nothing happens when both parameters are the same object or graph.BSo8 returns false for the
 * label.
 */
using System;
using zaldaNia.Geometry;
using zaldaNia.Graph.LabelModels;

namespace zxGs
{
    /// <summary>
    /// Implements <see cref="jVVj"/> to move a label from its current layout parameter to a target parameter.
    /// </summary>
    internal sealed class LabelParameterAnimation : jVVj
    {
        private readonly TimeSpan preferredDuration;
        private readonly ox6I graph;
        private readonly sxyv label;
        private readonly Tx8L targetParameter;
        private m3lT layout;
        /// <summary>
        /// Read from the label in Initialize, so the start is the parameter the label has when the
        /// animation begins.
        /// </summary>
        private Tx8L startParameter;

        /// <summary>
        /// Initializes a new instance of the <see cref="LabelParameterAnimation"/> class.
        /// </summary>
        /// <param name="graph">The graph that contains the label.</param>
        /// <param name="label">The label to animate.</param>
        /// <param name="targetParameter">The layout parameter the label ends with.</param>
        /// <param name="animationDuration">The total duration of the animation.</param>
        public LabelParameterAnimation([Fxfb] ox6I graph, [Fxfb] sxyv label, [Fxfb] Tx8L targetParameter, TimeSpan animationDuration)
        {
            this.preferredDuration = animationDuration;
            this.graph = graph;
            this.label = label;
            this.targetParameter = targetParameter;
        }

        /// <inheritdoc />
        public void Initialize()
        {
            this.startParameter = this.label.LayoutParameter;
            if (!ReferenceEquals(this.startParameter, this.targetParameter) && this.graph.BSo8(this.label))
            {
                this.layout = new m3lT(0, 0, 10, 10, 0, -1);
                this.layout.M3lD(Xx6i.Lxv3(this.label));
                this.graph.d0oy(this.label, FreeLabelModel.Instance.h3qz(this.layout));
            }
        }

        /// <inheritdoc />
        public void Animate(double x)
        {
            if (ReferenceEquals(this.targetParameter, this.startParameter) || !this.graph.BSo8(this.label))
            {
                return;
            }

            // At the end the exact target parameter is set instead of an interpolated layout.
            if (x >= 1)
            {
                this.graph.d0oy(this.label, this.targetParameter);
                return;
            }

            // Both parameters are turned into layouts on every frame, and width, height, up vector
            // and center are blended between these two results.
            qxot from = this.startParameter.D0L6.R0LH(this.label, this.startParameter);
            qxot to = this.targetParameter.D0L6.R0LH(this.label, this.targetParameter);
            double remaining = 1 - x;

            this.layout.Width = Interpolate(x, remaining, from.Width, to.Width);
            this.layout.Height = Interpolate(x, remaining, from.Height, to.Height);

            if (to.UpX == from.UpX && to.UpY == from.UpY)
            {
                this.layout.P0LQ(to.UpX, to.UpY);
            }
            else
            {
                // rotate along the smaller angle
                double fromAngle = Math.Atan2(from.UpY, from.UpX) + 2 * Math.PI;
                double toAngle = Math.Atan2(to.UpY, to.UpX) + 2 * Math.PI;
                // Both angles are shifted by 2π so they are positive; if they differ by more than
                // π, the smaller one gains another 2π. E.g. 170° and −170° become 530° and 190°,
                // then 550°, so the label turns 20° instead of 340°.
                if (Math.Abs(fromAngle - toAngle) > Math.PI)
                {
                    if (fromAngle < toAngle)
                    {
                        fromAngle += 2 * Math.PI;
                    }
                    else
                    {
                        toAngle += 2 * Math.PI;
                    }
                }

                double angle = toAngle * x + fromAngle * (1 - x);
                this.layout.P0LQ(Math.Cos(angle), Math.Sin(angle));
            }

            PointD fromCenter = G3OP.W3Oe(from);
            PointD toCenter = G3OP.W3Oe(to);
            G3OP.s3O3(this.layout, new PointD(Interpolate(x, remaining, fromCenter.X, toCenter.X), Interpolate(x, remaining, fromCenter.Y, toCenter.Y)));
        }

        private static double Interpolate(double progress, double remaining, double from, double to)
        {
            // Equal values are returned unchanged, so rounding in the blend cannot move them.
            if (from != to)
            {
                return from * remaining + to * progress;
            }
            return from;
        }

        /// <inheritdoc />
        public void CleanUp()
        {
            // Sets the target even when the last frame had x below 1.
            if (!ReferenceEquals(this.targetParameter, this.startParameter) && this.graph.BSo8(this.label))
            {
                this.graph.d0oy(this.label, this.targetParameter);
            }
        }

        /// <inheritdoc />
        public TimeSpan PreferredDuration => this.preferredDuration;
    }
}
