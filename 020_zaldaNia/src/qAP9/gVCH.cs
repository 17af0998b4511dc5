/*
 * Stands each group of nodes in for a single node and later expands the groups again. a() restores
 * each VVCq group's elements, lays them out with a circle layout, and gives the group's first node
 * the layout's HqD2 × VqDe size, saving the old size in aVCV; zVCh then hides the group's other
 * nodes. c() must follow a(): it restores hidden elements and each representative's size, turns
 * each group toward its neighbours outside the group, and shifts the group by how far its
 * representative moved. It then clears the per-run state.
 */
using System;

namespace qAP9
{
    internal class gVCH
    {
        internal LqyC FVCA;
        internal NqCc aVCV;
        internal chOO zVCh;
        /// <summary>
        /// VVCq is built from LVCl and indexed in parallel with it: entry i is laid out, and then
        /// the first node of LVCl[i] stands for that group.
        /// </summary>
        internal Phhn[] VVCq;
        internal Cqsf[] LVCl;
        internal bool JVCR;

        internal gVCH(LqyC d)
        {
            this.FVCA = d;
        }

        internal virtual void a()
        {
            this.aVCV = this.FVCA.IjbT();
            this.zVCh = new chOO(this.FVCA);
            this.LVCl = ahuU.hhuT(this.FVCA);
            this.VVCq = ahuU.IhuF(this.FVCA, this.LVCl);

            oqgx circleLayout = new oqgx();
            circleLayout.ejL4(360);
            this.zVCh.bY6B();

            for (int index1 = 0; index1 < this.VVCq.Length; ++index1)
            {
                Phhn phhn = this.VVCq[index1];
                // The group's nodes and edges are re-added before the circle layout runs.
                this.a(phhn.thhs());
                circleLayout.Yji9(this.FVCA);
                rAp6 firstNode = this.LVCl[index1].CqsZ();
                Bhm5 size = this.FVCA.Hja9(firstNode);
                CqDv layout = this.FVCA.Njax();
                // The representative takes the layout's HqD2 × VqDe size, and its old Width and
                // Height are stored in the layout object that aVCV keeps for c().
                this.FVCA.Mjem(firstNode, (double)layout.HqD2, (double)layout.VqDe);
                layout.a(gqw7.a(size.Width), gqw7.a(size.Height));
                this.aVCV.Set(firstNode, layout);
                // Calling xjbP on aApH until fAm4() reports true clears the graph, so the next
                // group is laid out on its own.
                while (!this.FVCA.fAm4())
                    this.FVCA.xjbP(this.FVCA.aApH);
            }
            // Everything is brought back, then every node of each group except its first is
            // hidden, leaving only the representatives.
            this.zVCh.xY6i();
            for (int index2 = 0; index2 < this.LVCl.Length; ++index2)
            {
                gqJh cursor = this.LVCl[index2].iqsw();
                if (cursor.vj5N())
                {
                    cursor.fj57();
                    while (cursor.vj5N())
                    {
                        this.zVCh.xjbP(cursor.qjnJ);
                        cursor.fj57();
                    }
                }
            }
        }

        internal virtual void b()
        {
            // b() does nothing before a() has created zVCh; c() relies on it to restore the hidden
            // elements first.
            if (this.zVCh == null)
                return;
            this.zVCh.xY6i();
        }

        internal virtual void c()
        {
            this.b();
            // The array is sized by yAmf() and indexed by mApJ(). It stores index + 1, so 0 marks
            // a node in no group.
            int[] componentIds = new int[this.FVCA.yAmf()];
            for (int index = 0; index < this.LVCl.Length; ++index)
            {
                for (gqJh cursor = this.LVCl[index].iqsw(); cursor.vj5N(); cursor.fj57())
                {
                    componentIds[cursor.qjnJ.mApJ()] = index + 1;
                }
            }
            for (int index1 = 0; index1 < this.LVCl.Length; ++index1)
            {
                Cqsf component = this.LVCl[index1];
                rAp6 firstNode = component.CqsZ();
                fhpl nodeRect = this.FVCA.JjK9(firstNode);
                CqDv previousLayout = (CqDv)this.aVCV.Get(firstNode);
                Bhm5 size = this.FVCA.Hja9(firstNode);
                // This is the corner of the representative's current box. dx and dy measure its
                // move from the corner saved in the layout object, and every node of the group is
                // shifted by that amount at the end.
                double left = nodeRect.X - size.Width / 2.0;
                double top = nodeRect.Y - size.Height / 2.0;
                double previousX = previousLayout.hqDB;
                double previousY = previousLayout.RqDE;
                double dx = left - previousX;
                double dy = top - previousY;
                this.FVCA.Mjem(firstNode, (double)previousLayout.HqD2, (double)previousLayout.VqDe);
                this.FVCA.djKu(firstNode, 0.0, 0.0);
                int componentId = componentIds[firstNode.mApJ()];
                double directionX = 0.0;
                double directionY = 0.0;
                // Sums unit vectors pointing from each neighbour outside the group toward the
                // representative; neighbours inside the group are skipped.
                for (fqJR edges = firstNode.QApv(); edges.vj5N(); edges.fj57())
                {
                    rAp6 neighbor = edges.SjnK.jAye(firstNode);
                    if (componentIds[neighbor.mApJ()] == componentId)
                        continue;
                    double vx = nodeRect.X - this.FVCA.ajKU(neighbor);
                    double vy = nodeRect.Y - this.FVCA.EjKF(neighbor);
                    double length = Math.Sqrt(vx * vx + vy * vy);
                    vx /= length;
                    vy /= length;
                    directionX += vx;
                    directionY += vy;
                }
                // A zero sum, for example when there are no outside neighbours, leaves the group
                // unrotated.
                if (directionX != 0.0 || directionY != 0.0)
                {
                    double length = Math.Sqrt(directionX * directionX + directionY * directionY);
                    directionX /= length;
                    directionY /= length;
                    this.a(component.iqsw(), directionX, directionY);
                }
                for (gqJh cursor = component.iqsw(); cursor.vj5N(); cursor.fj57())
                {
                    this.FVCA.MjaF(cursor.qjnJ, dx, dy);
                }
            }
            this.FVCA.Djb6(this.aVCV);
            // The per-run state is dropped here, so a() has to run again before the next c().
            this.VVCq = null;
            this.LVCl = null;
            this.zVCh = null;
        }

        /// <summary>
        /// Rotates each node about the origin by the matrix [A_1 −A_2; A_2 A_1], where (A_1, A_2)
        /// acts as the cosine and sine of the angle. With (0, 1), a node at (1, 0) moves to (0, 1).
        /// </summary>
        internal virtual void a(gqJh A_0, double A_1, double A_2)
        {
            A_0.nj5c();
            while (A_0.vj5N())
            {
                rAp6 node = A_0.qjnJ;
                double num1 = this.FVCA.ajKU(node);
                double num2 = this.FVCA.EjKF(node);
                this.FVCA.djKu(A_0.qjnJ, num1 * A_1 - A_2 * num2, num1 * A_2 + A_1 * num2);
                A_0.fj57();
            }
        }

        /// <summary>
        /// Each edge's source and target are re-added before the edge itself. Anything SjbO already
        /// reports as present is skipped, so an endpoint shared by several edges is added only
        /// once.
        /// </summary>
        internal virtual void a(fqJR A_0)
        {
            A_0.nj5c();
            while (A_0.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = A_0.SjnK;
                if (!this.FVCA.SjbO(edge.Source))
                    this.FVCA.Ajbj(edge.Source);
                if (!this.FVCA.SjbO(edge.Target))
                    this.FVCA.Ajbj(edge.Target);
                if (!this.FVCA.SjbO(edge))
                    this.FVCA.Ajbj(edge);
                A_0.fj57();
            }
        }
    }
}
