/*
 * Holds layout settings for a radial tree substructure: the constructor fixes the distances,
 * centre alignment, a root data key and a custom mode. Before each run, one further distance is
 * derived from the largest node, and then the base layout is called.
 */
namespace qAP9
{
    internal sealed class oVnj : qVn3
    {
        private readonly double horizontalDistance;
        private readonly double verticalDistance;

        /// <summary>
        /// Initializes a new instance of the <see cref="oVnj"/> class.
        /// </summary>
        /// <param name="horizontalNodeDistance">The horizontal node distance.</param>
        /// <param name="verticalNodeDistance">The vertical node distance.</param>
        internal oVnj(double horizontalNodeDistance, double verticalNodeDistance)
        {
            this.horizontalDistance = horizontalNodeDistance;
            this.verticalDistance = verticalNodeDistance;
            this.hjXG(0.0);
            this.wj7H(this.horizontalDistance);
            this.DjXl(this.horizontalDistance);
            this.fjcS(wl72.Center);
            this.RjXT = "RadialTreeSubstructure.TREE_ROOT";
            this.TjXF(gl7U.Custom);
        }

        public override void Yji9(LqyC g)
        {
            double maxRadius = 0.0;
            for (gqJh nodeCursor = g.Vjbm(); nodeCursor.vj5N(); nodeCursor.fj57())
                maxRadius = System.Math.Max(maxRadius, GetRadius(nodeCursor.qjnJ, g));
            // Sets the largest node diameter plus the larger of the two distances. For example, a
            // 40×20 node with distances 10 and 30 gives 2·20 + 30 = 70.
            this.IjXY(2.0 * maxRadius + System.Math.Max(this.verticalDistance, this.horizontalDistance));
            base.Yji9(g);
        }

        /// <summary>
        /// Half of the longer side of the node's bounds, so a non-square node is sized by its
        /// longer side.
        /// </summary>
        private static double GetRadius(rAp6 node, LqyC graph)
        {
            Bhm5 bounds = graph.Hja9(node);
            return System.Math.Max(bounds.Width, bounds.Height) * 0.5;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override double UjXA()
        {
            return 0.0;
        }
    }
}
