/*
 * Models a rectangular group box that holds a set of graph nodes during a layout, tracks its
 * position and size, moves member nodes along with it, and decides whether the group has been
 * broken. The constructor records the initial box, builds two corner objects (top-left and
 * bottom-right) and copies the member nodes. Per-node records are passed in as arrays indexed by
 * each node's mApJ() value, and Corner.PushNodes reads the array stored by SetNodeInfos, so that
 * must be called before corners are moved. ApplyForces shifts members and corners by an averaged
 * weighted force and may shrink a non-rigid box back toward its initial size, while
 * UpdateFromCorners copies the corner positions back into x, y, width and height. IsBroken
 * compares the current state with the initial box and with the members' extents, and records a
 * broken group in a data acceptor taken from the graph.
 */
using System;

namespace qAP9
{
    internal class GroupBounds
    {
        /// <summary>
        /// Two-element array: index 0 is the top-left corner and index 1 the bottom-right.
        /// ApplyForces edits these directly, so x, y, width and height lag behind until
        /// UpdateFromCorners runs.
        /// </summary>
        private readonly Corner[] corners;

        /// <summary>
        /// Built only by CreateBoundsObject and null until that is called.
        /// </summary>
        internal BoundsObject boundsObject;

        internal Cqsf nodes;

        /// <summary>
        /// Set through SetNodeInfos and read only by Corner.PushNodes, indexed by each node's
        /// mApJ() value.
        /// </summary>
        private DldW.glxw[] nodeInfos;

        internal double width;

        internal double height;

        /// <summary>
        /// The initial values are captured once at construction. IsBroken compares x and y with
        /// initialX and initialY, and ApplyForces uses initialWidth and initialHeight as size
        /// limits.
        /// </summary>
        private readonly double initialWidth;

        private readonly double initialHeight;

        private readonly double initialX;

        private readonly double initialY;

        internal double x;

        internal double y;

        internal bool isRigid;

        /// <summary>
        /// Starts true. While it is set, Corner.ej2E ignores the requested corner moves.
        /// </summary>
        internal bool isLocked;

        private readonly rAp6 groupNode;

        /// <summary>
        /// Weighted force carried across ApplyForces calls. It is halved at the end of each call,
        /// so an x force of 8 with nothing new added becomes 4 and then 2.
        /// </summary>
        internal DldW.Tlxt accumulatedForce;

        /// <summary>
        /// Null when the graph has no provider under the key or the provider is not an
        /// IDataAcceptor; MarkBroken then does nothing.
        /// </summary>
        private readonly IDataAcceptor brokenGroups;

        /// <summary>
        /// Has no group node, places the box at (0,0) and makes it non-rigid; the group starts
        /// locked, as in the full constructor.
        /// </summary>
        internal GroupBounds(LqyC graph, Cqsf groupNodes, double boxWidth, double boxHeight) : this(null, graph, groupNodes, 0, 0, boxWidth, boxHeight, false)
        {
        }

        internal GroupBounds(rAp6 group, LqyC graph, Cqsf groupNodes, double left, double top, double boxWidth, double boxHeight, bool rigid)
        {
            nodes = new Cqsf();
            accumulatedForce = new DldW.Tlxt();
            // Negative sizes clamp to 0, so width and height are never negative.
            width = System.Math.Max(0, boxWidth);
            height = System.Math.Max(0, boxHeight);
            initialHeight = height;
            initialWidth = width;
            x = left;
            y = top;
            initialX = left;
            initialY = top;
            isLocked = true;
            groupNode = group;
            corners = CreateCorners(left, top, boxWidth, boxHeight);
            isRigid = rigid;
            // For non-negative sizes this leaves x and y at left and top: with left 10 and width
            // 40 the center is 30, and x = 30 - 20 = 10. Both corners are then written to the same
            // points again.
            SetCenter(left + boxWidth / 2, top + boxHeight / 2);
            AddNodes(groupNodes);
            // Looks up the broken-groups map by its string key; the test below keeps it only if it
            // accepts writes.
            IDataProvider provider = graph.ijb7("YTF.ConstraintFactorySetter.BrokenGroups.DpKey");
            IDataAcceptor acceptor;
            if (!(provider is IDataAcceptor))
            {
                acceptor = null;
            }
            else
            {
                acceptor = (IDataAcceptor) provider;
            }
            brokenGroups = acceptor;
        }

        internal virtual void CreateBoundsObject(double left, double top, double boxWidth, double boxHeight)
        {
            boundsObject = new GroupBounds.BoundsObject(new vAxE(left, top, boxWidth, boxHeight));
        }

        internal virtual void SetNodeInfos(DldW.glxw[] infos)
        {
            nodeInfos = infos;
        }

        /// <summary>
        /// Moves the box, not the nodes, so that its center matches the center of the bounds of all
        /// members. Nothing changes when the group has no members.
        /// </summary>
        internal virtual void CenterOnNodes(DldW.glxw[] infos)
        {
            DqDb bounds = GetNodeBounds(infos, true);
            if (bounds != null)
            {
                double centerX = bounds.djsi;
                double centerY = bounds.pjsN;
                SetCenter(centerX, centerY);
            }
        }

        internal virtual rAp6 GetGroupNode()
        {
            return groupNode;
        }

        /// <summary>
        /// The bounds here cover only the members whose FlgU.hVxR flag is set, and only those
        /// members move. The same shift is added to totalForce for each of them. Example: with the
        /// box center at (50,50) and the flagged bounds centered at (40,45), each flagged node
        /// moves by (+10,+5).
        /// </summary>
        internal virtual void MoveNodesToCenter(DldW.glxw[] infos, DldW.Tlxt totalForce)
        {
            DqDb bounds = GetNodeBounds(infos, false);
            if (bounds != null)
            {
                double centerX = x + width / 2;
                double centerY = y + height / 2;
                double dx = centerX - bounds.djsi;
                double dy = centerY - bounds.pjsN;
                gqJh cursor = nodes.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    DldW.glxw info = infos[node.mApJ()];
                    if (info.FlgU.hVxR)
                    {
                        info.flgH += dx;
                        info.SlgA += dy;
                        totalForce.klxL += dx;
                        totalForce.Tlxn += dy;
                    }
                    cursor.fj57();
                }
            }
        }

        /// <summary>
        /// Treats flgH and SlgA as node centers and flgq and mlgl as full sizes, so a node at
        /// (10,20) of size 4 by 6 spans x 8 to 12 and y 17 to 23. When includeAll is false, only
        /// flagged nodes count. Returns null when no node qualifies.
        /// </summary>
        private DqDb GetNodeBounds(DldW.glxw[] infos, bool includeAll)
        {
            double maxX = double.MinValue;
            double minX = double.MaxValue;
            double maxY = double.MinValue;
            double minY = double.MaxValue;
            bool found = false;
            gqJh cursor = nodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                DldW.glxw info = infos[node.mApJ()];
                if (includeAll || info.FlgU.hVxR)
                {
                    found = true;
                    maxX = System.Math.Max(maxX, info.flgH + info.flgq / 2);
                    minX = System.Math.Min(minX, info.flgH - info.flgq / 2);
                    maxY = System.Math.Max(maxY, info.SlgA + info.mlgl / 2);
                    minY = System.Math.Min(minY, info.SlgA - info.mlgl / 2);
                }
                cursor.fj57();
            }
            if (found)
            {
                return new DqDb(minX, minY, maxX - minX, maxY - minY);
            }
            return null;
        }

        /// <summary>
        /// Returns true, and records the group as broken, at the first test that fails. The tests
        /// are: the box has moved more than 0.001 from its initial position; the members' extent
        /// leaves the box; or, unless the overlap check is skipped or scale is 0 or less, two
        /// scaled member boxes overlap where at least one member is flagged. An unmoved group with
        /// no members returns false.
        /// </summary>
        internal virtual bool IsBroken(double scale, bool skipOverlapCheck, DldW.glxw[] infos)
        {
            if (System.Math.Abs(initialY - y) > 0.001 || System.Math.Abs(initialX - x) > 0.001)
            {
                MarkBroken();
                return true;
            }
            DqDb bounds = GetNodeBounds(infos, true);
            if (bounds == null)
            {
                return false;
            }
            // Each edge allows 0.001 of slack outside the box.
            if (bounds.X < x - 0.001 || bounds.Y < y - 0.001 || bounds.rjse() > x + width + 0.001 || bounds.sjsb() > y + height + 0.001)
            {
                MarkBroken();
                return true;
            }
            if (!skipOverlapCheck && scale > 0)
            {
                qqOh boxes = new qqOh();
                GroupBounds.OverlapDetector detector = new GroupBounds.OverlapDetector();
                gqJh cursor = nodes.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    boxes.Add(new GroupBounds.ScaledNodeBox(infos[node.mApJ()], scale));
                    cursor.fj57();
                }
                // The detector throws OverlapFoundException from inside its callback, so the first
                // reported pair it reacts to ends the lAu0.MAu6 call and becomes a broken result
                // here.
                try
                {
                    lAu0.MAu6(boxes, detector);
                }
                catch (GroupBounds.OverlapFoundException)
                {
                    this.MarkBroken();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes true only when both the acceptor and the group node exist. A group built with the
        /// short constructor has no node, so it is never recorded.
        /// </summary>
        private void MarkBroken()
        {
            if (brokenGroups != null)
            {
                rAp6 node = GetGroupNode();
                if (node != null)
                {
                    brokenGroups.SetBool(node, true);
                }
            }
        }

        /// <summary>
        /// Keeps the size and places the top-left at the center minus half the size, then moves
        /// both corners to match.
        /// </summary>
        private void SetCenter(double centerX, double centerY)
        {
            x = centerX - width / 2;
            y = centerY - height / 2;
            GetTopLeft().SetLocation(x, y);
            GetBottomRight().SetLocation(x + width, y + height);
        }

        private GroupBounds.Corner[] CreateCorners(double left, double top, double boxWidth, double boxHeight)
        {
            return new GroupBounds.Corner[]{new GroupBounds.Corner(this, left, top), new GroupBounds.Corner(this, left + boxWidth, top + boxHeight)};
        }

        // "NW" corner
        internal virtual GroupBounds.Corner GetTopLeft()
        {
            return corners[0];
        }

        // "SE" corner
        internal virtual GroupBounds.Corner GetBottomRight()
        {
            return corners[1];
        }

        private void AddNodes(Cqsf groupNodes)
        {
            gqJh cursor = groupNodes.iqsw();
            while (cursor.vj5N())
            {
                rAp6 node = cursor.qjnJ;
                nodes.Add(node);
                cursor.fj57();
            }
        }

        /// <summary>
        /// Works in three phases. First, each flagged member's Vlgm force, scaled by Ylxz /
        /// Vlgm.a(), is added to accumulatedForce. Second, the sum is divided by the count of all
        /// members, flagged or not. Third, that move is applied to the flagged members, to
        /// totalForce and to both corners. Example: an accumulated force of (12,0) with 4 members
        /// moves them by 3 in x.
        /// </summary>
        internal virtual void ApplyForces(DldW.glxw[] infos, DldW.Tlxt totalForce)
        {
            gqJh forceCursor = nodes.iqsw();
            while (forceCursor.vj5N())
            {
                rAp6 node = forceCursor.qjnJ;
                DldW.glxw info = infos[node.mApJ()];
                if (info.FlgU.hVxR)
                {
                    double factor = info.Ylxz / info.Vlgm.a();
                    accumulatedForce.klxL += info.Vlgm.klxL * factor;
                    accumulatedForce.Tlxn += info.Vlgm.Tlxn * factor;
                }
                forceCursor.fj57();
            }
            double moveX = accumulatedForce.klxL / nodes.Count;
            double moveY = accumulatedForce.Tlxn / nodes.Count;
            gqJh moveCursor = nodes.iqsw();
            while (moveCursor.vj5N())
            {
                rAp6 node = moveCursor.qjnJ;
                DldW.glxw info = infos[node.mApJ()];
                if (info.FlgU.hVxR)
                {
                    info.flgH += moveX;
                    totalForce.klxL += moveX;
                    info.SlgA += moveY;
                    totalForce.Tlxn += moveY;
                }
                moveCursor.fj57();
            }
            GroupBounds.Corner topLeft = GetTopLeft();
            GroupBounds.Corner bottomRight = GetBottomRight();
            topLeft.x += moveX;
            bottomRight.x += moveX;
            topLeft.y += moveY;
            bottomRight.y += moveY;
            // Halving after the move carries half of the force over to the next call.
            accumulatedForce.klxL = accumulatedForce.klxL / 2;
            accumulatedForce.Tlxn = accumulatedForce.Tlxn / 2;
            double currentWidth = bottomRight.x - topLeft.x;
            double currentHeight = bottomRight.y - topLeft.y;
            // Rigid boxes keep their moved corners unchanged, and so do boxes that are no larger
            // than their initial size in both dimensions.
            if (isRigid)
            {
                return;
            }
            if (currentWidth <= initialWidth && currentHeight <= initialHeight)
            {
                return;
            }
            DqDb bounds = GetNodeBounds(infos, true);
            if (bounds == null)
            {
                return;
            }
            double left = topLeft.x;
            double top = topLeft.y;
            // Each dimension that has grown past its initial size, while the members still fit
            // within that size, snaps back to the initial size centered on the members. Example:
            // initial width 100, current width 140, and members spanning 80 centered at x 200 give
            // left 150 and width 100.
            if (bounds.Aj2A <= initialWidth && currentWidth > initialWidth)
            {
                left = bounds.djsi - initialWidth / 2;
                currentWidth = initialWidth;
            }
            if (bounds.Vj2V <= initialHeight && currentHeight > initialHeight)
            {
                top = bounds.pjsN - initialHeight / 2;
                currentHeight = initialHeight;
            }
            topLeft.x = left;
            topLeft.y = top;
            bottomRight.x = left + currentWidth;
            bottomRight.y = top + currentHeight;
        }

        /// <summary>
        /// Must run after the corners change, so that IsBroken, SetCenter and PushNodes see the
        /// current box.
        /// </summary>
        internal void UpdateFromCorners()
        {
            x = GetTopLeft().x;
            y = GetTopLeft().y;
            width = GetBottomRight().x - x;
            height = GetBottomRight().y - y;
        }

        /// <summary>
        /// A fixed rectangle exposed through mA3b: Hj2B returns the stored rectangle.
        /// </summary>
        internal class BoundsObject : mA3b
        {
            internal vAxE bounds;

            internal BoundsObject(vAxE bounds) : base(null)
            {
                this.bounds = bounds;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public override bool ap()
            {
                return true;
            }

            public override vAxE Hj2B()
            {
                return bounds;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public override bool iy()
            {
                return true;
            }

            /// <summary>
            /// Left empty, so requested moves are dropped and the rectangle never changes.
            /// </summary>
            public override void ej2E(vAxE location)
            {
            }
        }

        /// <summary>
        /// One box corner, exposed through mA3b as a zero-size rectangle at (x,y); moves that it
        /// accepts are passed on to the owner's box.
        /// </summary>
        internal class Corner : mA3b
        {
            internal double x;

            internal double y;

            private readonly GroupBounds owner;

            internal Corner(GroupBounds owner, double x, double y) : base(null)
            {
                // corners of the group node
                this.owner = owner;
                this.x = x;
                this.y = y;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public override bool ap()
            {
                return true;
            }

            public override vAxE Hj2B()
            {
                return new vAxE(x, y, 0, 0);
            }

            internal virtual void SetLocation(double newX, double newY)
            {
                x = newX;
                y = newY;
            }

            /// <summary>
            /// Moves flagged members only toward the box center. A node at or to the right of the
            /// center takes dx only when dx is negative, and a node to the left takes it only when
            /// it is positive; y works the same way. Example: with the center at x 50 and dx 3, a
            /// node at 40 moves to 43 and a node at 60 stays.
            /// </summary>
            private void PushNodes(double dx, double dy)
            {
                double centerX = owner.x + owner.width / 2;
                double centerY = owner.y + owner.height / 2;
                gqJh cursor = owner.nodes.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    DldW.glxw info = owner.nodeInfos[node.mApJ()];
                    if (info.FlgU.hVxR)
                    {
                        double nodeX = info.flgH;
                        double nodeY = info.SlgA;
                        double shiftX;
                        if (nodeX >= centerX)
                        {
                            shiftX = System.Math.Min(0, dx);
                        }
                        else
                        {
                            shiftX = System.Math.Max(0, dx);
                        }
                        double shiftY;
                        if (nodeY >= centerY)
                        {
                            shiftY = System.Math.Min(0, dy);
                        }
                        else
                        {
                            shiftY = System.Math.Max(0, dy);
                        }
                        info.flgH = nodeX + shiftX;
                        info.SlgA = nodeY + shiftY;
                    }
                    cursor.fj57();
                }
            }

            /// <summary>
            /// For a rigid owner, a request that is under 0.001 in both axes never moves the
            /// corner; if either component is positive, the members are pushed by the negated delta
            /// instead. Larger requests, and all requests for a non-rigid owner, are applied only
            /// when the owner is unlocked, after which the owner's box is rebuilt from the corners.
            /// </summary>
            public override void ej2E(vAxE location)
            {
                if (owner.isRigid)
                {
                    double dx = location.BAxN - x;
                    double dy = location.cAx7 - y;
                    if (System.Math.Abs(dx) < 0.001 && System.Math.Abs(dy) < 0.001)
                    {
                        if (dx > 0 || dy > 0)
                        {
                            this.PushNodes(-dx, -dy);
                        }
                        return;
                    }
                }
                if (!owner.isLocked)
                {
                    x = location.BAxN;
                    y = location.cAx7;
                    owner.UpdateFromCorners();
                }
            }

            /// <summary>
            /// The rigid value, 1e10, is 100,000 times the non-rigid value of 1e5.
            /// </summary>
            public override double jj2v()
            {
                if (owner.isRigid)
                {
                    return 10000000000.0;
                }
                return 100000;
            }
        }

        /// <summary>
        /// Callback for lAu0.MAu6. It throws when either box belongs to a flagged node and returns
        /// quietly when neither does.
        /// </summary>
        private class OverlapDetector : lAu0.wAuB
        {
            public virtual void Ej2q(object first, object second)
            {
                GroupBounds.ScaledNodeBox firstBox = (GroupBounds.ScaledNodeBox)first;
                GroupBounds.ScaledNodeBox secondBox = (GroupBounds.ScaledNodeBox)second;
                if (firstBox.info.FlgU.hVxR)
                {
                    throw new GroupBounds.OverlapFoundException();
                }
                if (!secondBox.info.FlgU.hVxR)
                {
                    return;
                }
                throw new GroupBounds.OverlapFoundException();
            }
        }

        /// <summary>
        /// The rectangle is centered on the node and scaled by scale minus 0.001, clamped at 0,
        /// which shrinks each box slightly: a width of 20 at scale 1 becomes 19.98.
        /// </summary>
        private class ScaledNodeBox : pAuO
        {
            internal readonly DldW.glxw info;

            private readonly double scale;

            internal ScaledNodeBox(DldW.glxw info, double scale)
            {
                this.info = info;
                this.scale = scale;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public virtual vAxE sjev()
            {
                double boxWidth = info.flgq * System.Math.Max(0, scale - 0.001);
                double boxHeight = info.mlgl * System.Math.Max(0, scale - 0.001);
                return new vAxE(info.flgH - boxWidth / 2, info.SlgA - boxHeight / 2, boxWidth, boxHeight);
            }
        }

        /// <summary>
        /// Used only to pass a found overlap from OverlapDetector back to IsBroken.
        /// </summary>
        [System.Serializable]
        private class OverlapFoundException : System.Exception
        {
            public OverlapFoundException()
            {
            }
        }
    }
}
