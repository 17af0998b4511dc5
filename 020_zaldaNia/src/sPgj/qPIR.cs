/*
 * Computes path-search costs for edges routed on a grid toward a target box. qPIR overrides hPIQ
 * hooks that price changes of direction between entrances (BS9Z, rS9l) and give each entrance a
 * cost (cS9r). XS9y must run for each edge before those hooks run, because it loads the unit and
 * self-loop costs, the target box, the port candidates and the halo ranges around the target node
 * that the hooks read. SSl7 releases these again. The entrance cost combines a halo penalty with a
 * count of turns still needed, taken from the entrance's position relative to the target box, the
 * port sides and grid.a checks. Edges whose ESQY and Target are the same object get extra turns.
 */
using System.Collections.Generic;
namespace sPgj
{
    internal class qPIR:hPIQ
    {
        /// <summary>
        /// Optional extra test used by cS9r. A null value is allowed and skips that test. When its
        /// c method accepts an entrance, cS9r returns twice unitCost.
        /// </summary>
        private readonly zPT4 segmentChecker;

        /// <summary>
        /// One PortCandidate per port, built by XS9y only when no port of the target end is free
        /// (not vSmI and side Any). When it is null, cS9r uses the box-geometry factors instead of
        /// the port search.
        /// </summary>
        private QcsB portCandidates;

        /// <summary>
        /// Box of the edge's target, taken per edge from the context. Every passed or overlapping
        /// test and every side segment is measured against it.
        /// </summary>
        private Ow4B targetBox;

        /// <summary>
        /// Taken from the context in Initialize and may be null. When it is null, cS9r uses fixed
        /// factors instead of the grid.a-based refinements.
        /// </summary>
        private zaldaNia.Layout.Router.Polyline.Grid grid;

        /// <summary>
        /// Price of one turn. Every turn price and estimate is a multiple of it, and a value of
        /// zero makes BS9Z and cS9r return early.
        /// </summary>
        private double unitCost;

        /// <summary>
        /// Added when a route turns back along its own first segment. It is also added, capped at
        /// twice unitCost, when a zero-factor entrance of an edge whose ESQY and Target coincide
        /// has fewer than three bends.
        /// </summary>
        private double selfLoopCost;

        /// <summary>
        /// True when both port lists from the port info carry side constraints. It turns off the
        /// check in ReturnsAlongFirstSegment.
        /// </summary>
        private bool bothEndsConstrained;

        /// <summary>
        /// When false, the halo ranges and side arrays are not built, and IsNodeHaloRelevant
        /// returns false before any of them is read.
        /// </summary>
        private bool usesNodeHalo;

        /// <summary>
        /// Node bounds grown on each side by the configured distance plus the matching inset.
        /// OverlapsHalo and IsWithinHaloRange test entrances against these ranges.
        /// </summary>
        private Nw5h haloXRange;

        private Nw5h haloYRange;

        /// <summary>
        /// Plain node bounds per axis. They decide whether an entrance is still in front of the
        /// node and whether its segment reaches past a node side.
        /// </summary>
        private Nw5h nodeXRange;

        private Nw5h nodeYRange;

        /// <summary>
        /// Indexed by DcYo() of a direction. An entry is true where a non-fixed port names that
        /// side, so a segment meeting that side escapes the halo penalty.
        /// </summary>
        private bool[] sidesWithPorts;

        /// <summary>
        /// Fixed ports grouped by side index. An entry stays null when no fixed port sits on that
        /// side.
        /// </summary>
        private QcsB[] fixedPortsBySide;

        /// <summary>
        /// Full halo penalty, read from uSO7() of the costs object.
        /// </summary>
        private double haloCost;

        /// <summary>
        /// Halo penalty used when the segment reaches past a node side that has ports. It is the
        /// smaller of haloCost and two turns, so haloCost 5 with unitCost 1 gives 2.
        /// </summary>
        private double reducedHaloCost;
        /// <summary>
        /// Keeps the optional checker only. All other state is filled per run by Initialize and per
        /// edge by XS9y.
        /// </summary>
        internal qPIR(zPT4 checker)
        {
            segmentChecker = checker;
        }
        /// <summary>
        /// Calls the base method, then releases the per-edge references. The numeric fields and
        /// flags are left as they are because XS9y overwrites them.
        /// </summary>
        protected internal override void SSl7()
        {
            base.SSl7();
            portCandidates = null;
            targetBox = null;
            grid = null;
            nodeXRange = null;
            nodeYRange = null;
            haloXRange = null;
            haloYRange = null;
            sidesWithPorts = null;
            fixedPortsBySide = null;
        }
        /// <summary>
        /// Only the grid is captured here. It can be null, which switches the cost helpers to their
        /// grid-free factors.
        /// </summary>
        protected internal override void Initialize(bw9a context)
        {
            base.Initialize(context);
            grid = context.oSqt.pSCt;
        }
        /// <summary>
        /// Prepares per-edge state in a fixed order: costs and target box first, then port
        /// candidates, then halo data. The order matters because PortCandidate reads
        /// owner.targetBox while it is being built.
        /// </summary>
        protected internal override void XS9y(yw9l context)
        {
            base.XS9y(context);
            rPHW configuration = context.Y0xr();
            lPmH costs = configuration.FSQv;
            unitCost = costs.oSOG();
            selfLoopCost = costs.MSOA();
            targetBox = context.C0xI();
            // Reset for every edge. It becomes true only when port info exists and both the
            // a(false) and a(true) lists contain a port whose side is not Any.
            bothEndsConstrained = false;
            dPnO portInfo = context.Q0xL().kSCg();
            IList<object> ports;
            if (portInfo != null)
            {
                ports = portInfo.a(false);
                if (HasSideConstraints(ports) && HasSideConstraints(portInfo.a(true)))
                {
                    bothEndsConstrained = true;
                }
            }
            else {
                ports = null;
            }
            portCandidates = null;
            bchJ layoutData;
            qw4c target;
            Lwc3 insets;
            double distance;
            // Candidates are built only if every port is fixed or names a side other than Any. A
            // single free port stops the scan and leaves portCandidates null.
            if (ports != null && !zcsm.b((ICollection<object>) ports))
            {
                bool hasFreePort = false;
                EEbF iterator = zcsm.c(ports);
                while (iterator.fh())
                {
                    YwwC port = (YwwC) iterator.ESIj();
                    if (!port.vSmI && port.iSmN() == Pczf.Any)
                    {
                        hasFreePort = true;
                        break;
                    }
                }
                if (!hasFreePort)
                {
                    // Each port yields exactly one candidate, in list order.
                    portCandidates = new QcsB(ports.Count);
                    EEbF candidateIterator = zcsm.c(ports);
                    while (candidateIterator.fh())
                    {
                        YwwC port = (YwwC) candidateIterator.ESIj();
                        portCandidates.Add(new PortCandidate(this, port, portInfo));
                    }
                }
            }
            layoutData = context.BS95().bS27;
            target = context.Q0xL().Target;
            // Insets come from Lwc3.xwcg only when the target's y0w5() is an OPGL; otherwise
            // Lwc3.bwce is used. A value equal to Lwc3.bwce counts as no insets in the test below.
            insets = target.y0w5() is OPGL ? Lwc3.xwcg(layoutData, (OPGL) target.y0w5()) : Lwc3.bwce;
            distance = configuration.YSQc();
            // The halo is active only with a positive halo cost and some margin, meaning either a
            // positive distance or insets that differ from Lwc3.bwce.
            usesNodeHalo = costs.uSO7() > 0d && (distance > 0d || !Lwc3.bwce.Equals(insets));
            if (usesNodeHalo)
            {
                QP7l bounds = target.PSDr();
                nodeXRange = new Nw5h(bounds.X, bounds.X + bounds.Width);
                nodeYRange = new Nw5h(bounds.Y, bounds.Y + bounds.Height);
                // Example: bounds X 10 and width 20, distance 5, CwcB 2 and owcR 3 give a node X
                // range built from 10 and 30 and a halo X range built from 3 and 38.
                haloXRange = new Nw5h(bounds.X - distance - insets.CwcB, bounds.X + bounds.Width + distance + insets.owcR);
                haloYRange = new Nw5h(bounds.Y - distance - insets.iwcM, bounds.Y + bounds.Height + distance + insets.jwcb);
                haloCost = costs.uSO7();
                reducedHaloCost = System.Math.Min(haloCost, 2d * unitCost);
                sidesWithPorts = new bool[4];
                fixedPortsBySide = new QcsB[4];
                // With no ports, scsG.a is called on sidesWithPorts with true and the method
                // returns. The same happens below with any port of side Any. In both cases
                // fixedPortsBySide keeps only null entries.
                if (ports == null || zcsm.b((ICollection<object>) ports))
                {
                    scsG.a(sidesWithPorts, true);
                    return;
                }
                EEbF sideIterator = zcsm.c(ports);
                while (sideIterator.fh())
                {
                    YwwC port = (YwwC) sideIterator.ESIj();
                    if (port.iSmN() == Pczf.Any)
                    {
                        scsG.a(sidesWithPorts, true);
                        return;
                    }
                    // Only the single-side codes 1, 2, 4 and 8 map to a direction. Any other value
                    // gives null, and that port is then not recorded at all.
                    QcYr side = ToDirection((int) port.iSmN());
                    if (side != null)
                    {
                        // Non-fixed ports only mark their side. Fixed ports are kept per side so
                        // that HasPortOnSide can compare their locations with the segment later.
                        if (!port.vSmI)
                        {
                            sidesWithPorts[side.DcYo()] = true;
                        }
                        else {
                            QcsB sidePorts = fixedPortsBySide[side.DcYo()];
                            if (sidePorts == null)
                            {
                                sidePorts = new QcsB(4);
                                fixedPortsBySide[side.DcYo()] = sidePorts;
                            }
                            sidePorts.Add(port);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Prices the change of direction from this entrance, taking nextEntrances[0] as the next
        /// direction. Straight continuation is left to the base class. A turn to a direction other
        /// than direction.QcYq costs one unitCost, and a turn equal to it costs two. selfLoopCost
        /// is added when ReturnsAlongFirstSegment holds, and scsG.b receives the cost only if it is
        /// positive.
        /// </summary>
        internal override void BS9Z(iwlJ entrance, Ow4B cell, dw4V[] intervals, Xwob[] nextEntrances, double[] costs, double[] additionalCosts)
        {
            if (unitCost == 0d)
            {
                return;
            }
            QcYr direction = entrance.s0Pz();
            // An entrance without a direction has no turn to price, so the cost arrays stay
            // untouched.
            if (direction == null)
            {
                return;
            }
            QcYr nextDirection = nextEntrances[0].Y0cp();
            if (direction == nextDirection)
            {
                base.BS9Z(entrance, cell, intervals, nextEntrances, costs, additionalCosts);
                return;
            }
            double factor;
            if (direction.QcYq != nextDirection)
            {
                factor = 1d;
            }
            else {
                factor = 2d;
            }
            // Example: unitCost 3 and a next direction equal to direction.QcYq give 6. With
            // ReturnsAlongFirstSegment true and selfLoopCost 10, it becomes 16.
            double cost = factor * unitCost;
            if (ReturnsAlongFirstSegment(entrance, cell, nextEntrances[0]))
            {
                cost += selfLoopCost;
            }
            if (cost > 0d)
            {
                scsG.b(costs, cost);
            }
        }
        /// <summary>
        /// Applies only when the edge's ESQY and Target are the same object, the ends are not both
        /// side-constrained, and rS94.N0xU accepts the cell. It walks r0Pn back to the entrance
        /// just after the chain's root. It returns true when the next segment has that entrance's
        /// orientation, lies within 1e-06 of its segment by l0wO, and heads toward that entrance's
        /// direction QcYq.
        /// </summary>
        private bool ReturnsAlongFirstSegment(iwlJ entrance, Ow4B cell, Xwob next)
        {
            if ((object) rS94.Q0xL().ESQY == (object) rS94.Q0xL().Target && ! bothEndsConstrained && rS94.N0xU(cell))
            {
                iwlJ current = entrance;
                iwlJ first = null;
                while (current.r0Pn() != null)
                {
                    first = current;
                    current = current.r0Pn();
                }
                // An entrance with no predecessor leaves first null, so a path of a single
                // entrance never counts as turning back.
                if (first != null)
                {
                    dw4V nextSegment = next.P0cA();
                    dw4V firstSegment = first.l0PY();
                    if (firstSegment.w0EC == nextSegment.w0EC && firstSegment.l0wO(nextSegment) < 1e-06d && next.Y0cp() == first.s0Pz().QcYq)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Per-interval turn price: two unitCost for a Reverse next entrance and zero for any
        /// other, plus selfLoopCost under the same rule as BS9Z.
        /// </summary>
        protected override double rS9l(iwlJ entrance, Ow4B cell, dw4V interval, Xwob next, double cost)
        {
            double factor;
            if (next.mSUN == fw5o.Reverse)
            {
                factor = 2d;
            }
            else {
                factor = 0d;
            }
            double result = factor * unitCost;
            if (ReturnsAlongFirstSegment(entrance, cell, next))
            {
                result += selfLoopCost;
            }
            return result;
        }
        /// <summary>
        /// Returns an entrance cost as a multiple of unitCost, checked in priority order. The order
        /// is: halo penalty, zero unitCost, segmentChecker, end cell, then a turn factor from port
        /// candidates or target-box geometry. That factor is then raised for edges whose ESQY and
        /// Target are the same object.
        /// </summary>
        protected internal override double cS9r(iwlJ entrance)
        {
            bool isEndCell = rS94.N0xU(entrance.y0PD);
            // The halo penalty wins only if the segment meets no side with a matching port and the
            // penalty is positive. Otherwise the turn estimate below decides.
            if (IsNodeHaloRelevant(entrance, isEndCell))
            {
                Nw5h nodeRange;
                // A horizontal entrance is compared with the node's Y range, which is the axis
                // across its travel.
                if (entrance.s0Pz().Horizontal)
                {
                    nodeRange = nodeYRange;
                }
                else
                {
                    nodeRange = nodeXRange;
                }
                Nw5h overlap = Nw5h.qw5Y(entrance.l0PY().M0w9, nodeRange);
                bool hasPortOnSide = false;
                // overlap is null or of zero length when the segment misses the node range. In
                // that case no port side is looked up.
                if (overlap != null && overlap.HSNJ > 0d && HasPortOnSide(entrance, overlap))
                {
                    hasPortOnSide = true;
                }
                if (!hasPortOnSide)
                {
                    double haloPenalty = GetHaloCost(entrance, nodeRange, overlap);
                    if (haloPenalty > 0d)
                    {
                        return haloPenalty;
                    }
                }
            }
            if (unitCost == 0d)
            {
                return 0d;
            }
            else if (segmentChecker != null && segmentChecker.c(entrance))
            {
                return 2d * unitCost;
            }
            else if (isEndCell)
            {
                // Inside an end cell, no further turns are estimated.
                return 0d;
            }
            int factor;
            bool passed = e(entrance, targetBox);
            bool overlapping = d(entrance, targetBox);
            // With port candidates, the box relation only sets the limit at which the port search
            // may stop: 2 once the box is passed, 1 when there is no overlap, 0 when overlapping.
            if (portCandidates != null)
            {
                int limit;
                if (passed)
                {
                    limit = 2;
                }
                else if (!overlapping)
                {
                    limit = 1;
                }
                else
                {
                    limit = 0;
                }
                factor = GetMinimumPortCost(entrance, limit);
            }
            else if (passed)
            {
                // Without port candidates, grid.a refines each case when a grid exists. The
                // grid-free factors are 2 when passed, 0 when overlapping and 1 otherwise.
                if (grid != null)
                {
                    factor = GetPassedTargetCost(entrance, targetBox);
                }
                else
                {
                    factor = 2;
                }
            }
            else if (overlapping)
            {
                if (grid != null)
                {
                    factor = GetOverlappingTargetCost(entrance, targetBox);
                }
                else
                {
                    factor = 0;
                }
            }
            else
            {
                if (grid != null)
                {
                    factor = GetLateralTargetCost(entrance, targetBox);
                }
                else
                {
                    factor = 1;
                }
            }
            double extra = 0d;
            // A nonzero factor is raised to at least 3 minus the bends so far; a zero factor with
            // fewer than three bends gets an extra of min(selfLoopCost, 2·unitCost). Example:
            // factor 1 with no bends becomes 3, and factor 0 with selfLoopCost 5 and unitCost 1
            // gets extra 2.
            if ((object) rS94.Q0xL().ESQY == (object) rS94.Q0xL().Target)
            {
                int bends = CountBends(entrance);
                if (factor != 0)
                {
                    factor = System.Math.Max(factor, 3 - bends);
                }
                else if (bends < 3)
                {
                    extra = System.Math.Min(selfLoopCost, 2d * unitCost);
                }
            }
            // Example: factor 2, unitCost 4 and no extra return 8.
            return extra + factor * unitCost;
        }
        /// <summary>
        /// True only when halo data exists and the cell is not an end cell. The edge info must also
        /// have bSCR() false and cSCB() true. Finally, the entrance must be in front of the node
        /// along its travel and overlap the halo across it.
        /// </summary>
        private bool IsNodeHaloRelevant(iwlJ entrance, bool isEndCell)
        {
            MPH9 edgeInfo = rS94.Q0xL();
            if (usesNodeHalo && ! isEndCell)
            {
                if (!edgeInfo.bSCR() && edgeInfo.cSCB())
                {
                    if (IsInFrontOfNode(entrance))
                    {
                        return OverlapsHalo(entrance);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Starts from full haloCost if the segment overlaps the node range with positive length
        /// and IsWithinHaloRange holds; otherwise it starts from zero. If the segment reaches past
        /// the node range toward the side given by direction.tcY4 or direction.CcYQ, and that side
        /// has ports, the result becomes reducedHaloCost, even from zero.
        /// </summary>
        private double GetHaloCost(iwlJ entrance, Nw5h nodeRange, Nw5h overlap)
        {
            QcYr direction = entrance.s0Pz();
            dw4V segment = entrance.l0PY();
            double cost = 0d;
            if (overlap != null && overlap.HSNJ > 0d && IsWithinHaloRange(entrance))
            {
                cost = haloCost;
            }
            // For Right and lcYU, the q0wK end is checked against the tcY4 side and the A0w8 end
            // against the CcYQ side. Other directions swap the two ends.
            bool forward = direction == QcYr.Right || direction == QcYr.lcYU;
            if (forward ? segment.q0wK() < nodeRange.q0wK() : segment.A0w8() > nodeRange.A0w8())
            {
                int leftSide = direction.tcY4.DcYo();
                if (sidesWithPorts[leftSide] || fixedPortsBySide[leftSide] != null)
                {
                    cost = reducedHaloCost;
                }
            }
            if (forward ? segment.A0w8() > nodeRange.A0w8() : segment.q0wK() < nodeRange.q0wK())
            {
                int rightSide = direction.CcYQ.DcYo();
                if (sidesWithPorts[rightSide] || fixedPortsBySide[rightSide] != null)
                {
                    cost = reducedHaloCost;
                }
            }
            return cost;
        }
        /// <summary>
        /// Uses the node range along the travel axis. For Right and UcYN, the entrance position
        /// ySX4 must not exceed A0w8() of the range; for the others it must not be below q0wK().
        /// Equal values count as in front.
        /// </summary>
        private bool IsInFrontOfNode(iwlJ entrance)
        {
            QcYr direction = entrance.s0Pz();
            Nw5h range;
            if (! direction.Horizontal)
            {
                range = nodeYRange;
            }
            else
            {
                range = nodeXRange;
            }
            if (direction == QcYr.Right || direction == QcYr.UcYN)
            {
                return entrance.l0PY().ySX4 <= range.A0w8();
            }
            else {
                return entrance.l0PY().ySX4 >= range.q0wK();
            }
        }
        /// <summary>
        /// Tests the segment's M0w9 range against the halo range across the travel axis, using C0wL
        /// with a 1e-06 tolerance.
        /// </summary>
        private bool OverlapsHalo(iwlJ entrance)
        {
            Nw5h range;
            if (! entrance.s0Pz().Horizontal)
            {
                range = haloXRange;
            }
            else {
                range = haloYRange;
            }
            return entrance.l0PY().M0w9.C0wL(range, 1e-06d);
        }
        /// <summary>
        /// A side marked in sidesWithPorts always counts. Otherwise each fixed port on that side is
        /// located through the port info. It counts if its X (vertical travel) or Y (horizontal
        /// travel) lies in the given range by BSo8.
        /// </summary>
        private bool HasPortOnSide(iwlJ entrance, Nw5h range)
        {
            int side = entrance.s0Pz().DcYo();
            if (sidesWithPorts[side])
            {
                return true;
            }
            else if (fixedPortsBySide[side] != null)
            {
                dPnO portInfo = rS94.Q0xL().kSCg();
                QcsB ports = fixedPortsBySide[side];
                for (int i = 0; i < ports.Count; i++)
                {
                    YwwC port = (YwwC) ports[i];
                    YxG3 location = portInfo.a(port, false);
                    double coordinate;
                    if (entrance.s0Pz().Vertical)
                    {
                        coordinate = location.X;
                    }
                    else {
                        coordinate = location.Y;
                    }
                    if (range.BSo8(coordinate))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Only a side holding fixed ports can give true. Then ySX4 of the segment must lie, by
        /// BSo8, in the halo range along the travel axis.
        /// </summary>
        private bool IsWithinHaloRange(iwlJ entrance)
        {
            Nw5h range;
            if (fixedPortsBySide[entrance.s0Pz().DcYo()] != null)
            {
                if (entrance.s0Pz().Horizontal)
                {
                    range = haloXRange;
                }
                else {
                    range = haloYRange;
                }
                return range.BSo8(entrance.l0PY().ySX4);
            }
            return false;
        }
        /// <summary>
        /// Maps side codes 1, 8, 4 and 2 to directions and any other value to null. XS9y uses null
        /// to skip the port.
        /// </summary>
        private static QcYr ToDirection(int side)
        {
            switch (side)
            {
                case 1:
                    return QcYr.UcYN;

                case 8:
                    return QcYr.Right;

                case 4:
                    return QcYr.Left;

                case 2:
                    return QcYr.lcYU;
            }
            return null;
        }
        /// <summary>
        /// Whether the entrance cell already lies past the target box in its direction. For Right,
        /// the box's WSTQ() must not exceed the cell's PSTo(); the other branches compare the
        /// matching sides. Any direction other than Right, lcYU and Left, null included, takes the
        /// last branch.
        /// </summary>
        internal static bool e(iwlJ entrance, Ow4B box)
        {
            QcYr direction = entrance.s0Pz();
            Ow4B cell = entrance.y0PD;
            if (direction == QcYr.Right)
            {
                return box.WSTQ() <= cell.PSTo();
            }
            else if (direction == QcYr.lcYU)
            {
                return cell.TSTq() <= box.QST4();
            }
            else if (direction == QcYr.Left)
            {
                return cell.WSTQ() <= box.PSTo();
            }
            else {
                return box.TSTq() <= cell.QST4();
            }
        }
        /// <summary>
        /// Whether the segment overlaps the box across the travel axis with a margin of 0.1 at both
        /// ends. Example: with box bounds 0 and 10, a segment whose q0wK is 9.95 fails, because
        /// 10.05 exceeds 10.
        /// </summary>
        internal static bool d(iwlJ entrance, Ow4B box)
        {
            double lower;
            double upper;
            if (entrance.s0Pz().Horizontal)
            {
                lower = box.QST4();
                upper = box.TSTq();
            }
            else
            {
                lower = box.PSTo();
                upper = box.WSTQ();
            }
            double tolerance = 0.1d;
            return entrance.l0PY().q0wK() + tolerance <= upper && entrance.l0PY().A0w8() - tolerance >= lower;
        }
        /// <summary>
        /// Once the box is passed, two turns are assumed. The count is three when grid.a is false
        /// for the front side of the box but true for the cross side.
        /// </summary>
        private int GetPassedTargetCost(iwlJ entrance, Ow4B box)
        {
            QcYr direction = entrance.s0Pz();
            dw4V frontSide = GetFrontSide(box, direction);
            dw4V crossSide = GetCrossSide(box, direction);
            if (! grid.a(frontSide))
            {
                if (grid.a(crossSide))
                {
                    return 3;
                }
            }
            return 2;
        }
        /// <summary>
        /// Picks 0 to 3 turns from grid.a results on the segment, the box's back and cross sides,
        /// connection (dw4V.mw4g of segment and back side) and crossing. crossing is built from
        /// both ySX4 values with the other orientation. A true result for connection returns 0
        /// before the other tests run.
        /// </summary>
        private int GetOverlappingTargetCost(iwlJ entrance, Ow4B box)
        {
            QcYr direction = entrance.s0Pz();
            dw4V backSide = GetBackSide(box, direction);
            dw4V crossSide = GetCrossSide(box, direction);
            dw4V segment = entrance.l0PY();
            dw4V connection = dw4V.mw4g(segment, backSide);
            dw4V crossing = new dw4V(segment.ySX4, backSide.ySX4, 0d, !segment.w0EC);
            if (grid.a(connection))
            {
                return 0;
            }
            bool backBlocked = grid.a(backSide);
            bool crossBlocked = grid.a(crossSide);
            bool segmentBlocked = grid.a(segment);
            bool crossingBlocked = grid.a(crossing);
            // The checks run in order: the segment's own grid.a test first, then C0wL overlap with
            // the back side, then the cross side test.
            if (segmentBlocked)
            {
                if (crossBlocked)
                {
                    return 1;
                }
                else if (backBlocked)
                {
                    return 2;
                }
                return 1;
            }
            else if (segment.C0wL(backSide))
            {
                if (!backBlocked && !crossBlocked)
                {
                    return 0;
                }
                else if (!crossingBlocked)
                {
                    return 0;
                }
                else if (backBlocked)
                {
                    return 2;
                }
                return 3;
            }
            else if (crossBlocked)
            {
                return 1;
            }
            else if (backBlocked && crossingBlocked)
            {
                return 2;
            }
            return 1;
        }
        /// <summary>
        /// Builds an approach dw4V on the cross side's ySX4, from the entrance position to the
        /// cross side's A0w8 end for Right and UcYN or its q0wK end otherwise. The result is one
        /// turn when grid.a accepts the approach or rejects the front side, else two.
        /// </summary>
        private int GetLateralTargetCost(iwlJ entrance, Ow4B box)
        {
            QcYr direction = entrance.s0Pz();
            dw4V frontSide = GetFrontSide(box, direction);
            dw4V crossSide = GetCrossSide(box, direction);
            double start = entrance.l0PY().ySX4;
            double end;
            if (direction == QcYr.Right)
            {
                end = crossSide.A0w8();
            }
            else if (direction == QcYr.UcYN)
            {
                end = crossSide.A0w8();
            }
            else
            {
                end = crossSide.q0wK();
            }
            dw4V approach = new dw4V(start, end, crossSide.ySX4, crossSide.w0EC);
            if (grid.a(approach))
            {
                return 1;
            }
            else if (! grid.a(frontSide))
            {
                return 1;
            }
            return 2;
        }
        /// <summary>
        /// Maps Right, lcYU, Left and UcYN to box sides cw4Q, Bw44, Ow49 and jw45. Any other
        /// direction, null included, throws ArgumentException.
        /// </summary>
        private dw4V GetBackSide(Ow4B box, QcYr direction)
        {
            if (direction == QcYr.Right)
            {
                return box.d0wJ(Ow4B.Dw4y.cw4Q);
            }
            else if (direction == QcYr.lcYU)
            {
                return box.d0wJ(Ow4B.Dw4y.Bw44);
            }
            else if (direction == QcYr.Left)
            {
                return box.d0wJ(Ow4B.Dw4y.Ow49);
            }
            else if (direction == QcYr.UcYN)
            {
                return box.d0wJ(Ow4B.Dw4y.jw45);
            }
            else {
                throw new System.ArgumentException(string.Concat("Unknown direction: ", direction == null ? (string) null : direction.ToString()));
            }
        }
        /// <summary>
        /// Same sides as GetBackSide with Right and Left swapped and lcYU and UcYN swapped. Any
        /// other direction throws ArgumentException.
        /// </summary>
        private dw4V GetFrontSide(Ow4B box, QcYr direction)
        {
            if (direction == QcYr.Right)
            {
                return box.d0wJ(Ow4B.Dw4y.Ow49);
            }
            else if (direction == QcYr.lcYU)
            {
                return box.d0wJ(Ow4B.Dw4y.jw45);
            }
            else if (direction == QcYr.Left)
            {
                return box.d0wJ(Ow4B.Dw4y.cw4Q);
            }
            else if (direction == QcYr.UcYN)
            {
                return box.d0wJ(Ow4B.Dw4y.Bw44);
            }
            else {
                throw new System.ArgumentException(string.Concat("Unknown direction: ", direction == null ? (string) null : direction.ToString()));
            }
        }
        /// <summary>
        /// Returns jw45 for both Right and Left and cw4Q for both lcYU and UcYN, so both senses of
        /// travel on an axis share one cross side.
        /// </summary>
        private dw4V GetCrossSide(Ow4B box, QcYr direction)
        {
            if (direction == QcYr.Right)
            {
                return box.d0wJ(Ow4B.Dw4y.jw45);
            }
            else if (direction == QcYr.lcYU)
            {
                return box.d0wJ(Ow4B.Dw4y.cw4Q);
            }
            else if (direction == QcYr.Left)
            {
                return box.d0wJ(Ow4B.Dw4y.jw45);
            }
            else if (direction == QcYr.UcYN)
            {
                return box.d0wJ(Ow4B.Dw4y.cw4Q);
            }
            else {
                throw new System.ArgumentException(string.Concat("Unknown direction: ", direction == null ? (string) null : direction.ToString()));
            }
        }
        /// <summary>
        /// Runs GetPortCost on every segment of every candidate and keeps the minimum, returning as
        /// soon as it drops to limit or below. Example: limit 1 and costs 4 then 1 return 1 without
        /// checking later candidates. Every candidate holds at least one segment, so the result is
        /// at most 4; rr() being true returns limit directly.
        /// </summary>
        private int GetMinimumPortCost(iwlJ entrance, int limit)
        {
            int minimum = int.MaxValue;
            if (portCandidates != null)
            {
                if (portCandidates.rr())
                {
                    return limit;
                }
                for (EEbF iterator = portCandidates.ri(); iterator.fh(); )
                {
                    PortCandidate candidate = (PortCandidate) iterator.ESIj();
                    for (int i = 0; i < candidate.Segments.Length; i++)
                    {
                        minimum = System.Math.Min(minimum, GetPortCost(entrance, candidate.Segments[i], candidate.Directions[i]));
                        if (minimum <= limit)
                        {
                            return minimum;
                        }
                    }
                }
                return minimum;
            }
            return limit;
        }
        /// <summary>
        /// Returns how many turns, 0 to 4, the entrance needs toward one port segment, branching on
        /// how its direction relates to portDirection. A same-direction entrance that is ahead but
        /// not aligned falls through to 2.
        /// </summary>
        private int GetPortCost(iwlJ entrance, dw4V portSegment, QcYr portDirection)
        {
            dw4V segment = entrance.l0PY();
            QcYr direction = entrance.s0Pz();
            if (direction == portDirection)
            {
                // IsAhead counts equal positions as ahead, so a port exactly at the entrance
                // position is not treated as behind.
                if (! IsAhead(segment.ySX4, portSegment.ySX4, direction))
                {
                    return 4;
                }
                else if (segment.lS7U(portSegment, portSegment.HSNJ > 0d ? 0.1 : 0d))
                {
                    // Aligned, but priced as 2 when grid.a is false for the mw4g link between
                    // segment and port yet true for the segment or the port segment.
                    if (portSegment.HSNJ > 0d && grid != null && ! grid.a(dw4V.mw4g(segment, portSegment)) && (grid.a(segment) || grid.a(portSegment)))
                    {
                        return 2;
                    }
                    return 0;
                }
            }
            else if (direction.QcYq == portDirection)
            {
                // Box side chosen by Dw4y.Tw4Z(portDirection). The result is 4 when that side is
                // ahead of the entrance and overlapped by its segment by C0wL; otherwise it is 2.
                dw4V side = targetBox.d0wJ(Ow4B.Dw4y.Tw4Z(portDirection));
                if (IsAhead(segment.ySX4, side.ySX4, direction) && segment.C0wL(side))
                {
                    return 4;
                }
            }
            else if ((IsAhead(portSegment.ySX4, segment.q0wK(), portDirection) && IsAhead(portSegment.ySX4, segment.A0w8(), portDirection) || (grid != null && IsBlockedTowardsPort(segment, portSegment, portDirection))) || ! IsAhead(segment.ySX4, portSegment.q0wK(), direction) && ! IsAhead(segment.ySX4, portSegment.A0w8(), direction) || grid != null && IsBlockedTowardsSegment(segment, portSegment, direction))
            {
                // Reached when both segment ends are ahead of the port in portDirection, both port
                // ends are not ahead of the entrance in its direction, or a grid-based test in
                // either direction returns true. Otherwise the perpendicular case costs 1.
                return 3;
            }
            else {
                return 1;
            }
            return 2;
        }
        /// <summary>
        /// Runs only when the segment's M0w9 range contains the port's ySX4. It builds near and far
        /// dw4V from the segment's two ends to that coordinate, ordered by portDirection. It
        /// returns grid.a of far only when grid.a of near is false.
        /// </summary>
        private bool IsBlockedTowardsPort(dw4V segment, dw4V portSegment, QcYr portDirection)
        {
            dw4V near;
            dw4V far;
            if (segment.M0w9.BSo8(portSegment.ySX4))
            {
                if (portDirection == QcYr.Right)
                {
                    near = new dw4V(segment.q0wK(), portSegment.ySX4, 0d, segment.w0EC);
                    far = new dw4V(segment.A0w8(), portSegment.ySX4, 0d, segment.w0EC);
                }
                else if (portDirection == QcYr.UcYN)
                {
                    near = new dw4V(segment.q0wK(), portSegment.ySX4, 0d, segment.w0EC);
                    far = new dw4V(segment.A0w8(), portSegment.ySX4, 0d, segment.w0EC);
                }
                else {
                    near = new dw4V(segment.A0w8(), portSegment.ySX4, 0d, segment.w0EC);
                    far = new dw4V(segment.q0wK(), portSegment.ySX4, 0d, segment.w0EC);
                }
                if (grid.a(near))
                {
                    return false;
                }
                else {
                    return grid.a(far);
                }
            }
            return false;
        }
        /// <summary>
        /// True when the list is non-null, not reported empty by zcsm.b, and holds a port whose
        /// side is not Any.
        /// </summary>
        private static bool HasSideConstraints(IList<object> ports)
        {
            if (ports != null && !zcsm.b((ICollection<object>) ports))
            {
                for (EEbF iterator = zcsm.c(ports); iterator.fh(); )
                {
                    if (((YwwC) iterator.ESIj()).iSmN() != Pczf.Any)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Sums the turn types stored in q0Ej of each entrance back to the root: Turn adds 1,
        /// DoubleTurn and Reverse add 2. Example: Turn then Reverse gives 3. The walk stops early
        /// at a null q0Ej.
        /// </summary>
        private static int CountBends(iwlJ entrance)
        {
            int bends = 0;
            for (iwlJ current = entrance; current.r0Pn() != null; current = current.r0Pn())
            {
                Xwob previous = current.q0Ej();
                if (previous == null)
                {
                    break;
                }
                fw5o type = previous.mSUN;
                if (type == fw5o.Turn)
                {
                    bends++;
                }
                else if (type == fw5o.DoubleTurn)
                {
                    bends += 2;
                }
                else if (type == fw5o.Reverse)
                {
                    bends += 2;
                }
            }
            return bends;
        }
        /// <summary>
        /// IsBlockedTowardsPort with roles swapped. It requires the port segment's range to contain
        /// the entrance's ySX4 and orders the ends of the port segment by the entrance direction.
        /// </summary>
        private bool IsBlockedTowardsSegment(dw4V segment, dw4V portSegment, QcYr direction)
        {
            dw4V near;
            dw4V far;
            if (portSegment.M0w9.BSo8(segment.ySX4))
            {
                if (direction == QcYr.Right)
                {
                    near = new dw4V(portSegment.A0w8(), segment.ySX4, 0d, portSegment.w0EC);
                    far = new dw4V(portSegment.q0wK(), segment.ySX4, 0d, portSegment.w0EC);
                }
                else if (direction == QcYr.UcYN)
                {
                    near = new dw4V(portSegment.A0w8(), segment.ySX4, 0d, portSegment.w0EC);
                    far = new dw4V(portSegment.q0wK(), segment.ySX4, 0d, portSegment.w0EC);
                }
                else {
                    near = new dw4V(portSegment.q0wK(), segment.ySX4, 0d, portSegment.w0EC);
                    far = new dw4V(portSegment.A0w8(), segment.ySX4, 0d, portSegment.w0EC);
                }
                if (grid.a(near))
                {
                    return false;
                }
                else {
                    return grid.a(far);
                }
            }
            return false;
        }
        /// <summary>
        /// Right and UcYN treat larger coordinates as ahead, and every other direction treats
        /// smaller ones as ahead. Equality counts as ahead in both cases.
        /// </summary>
        private static bool IsAhead(double position, double other, QcYr direction)
        {
            if (QcYr.Right == direction || QcYr.UcYN == direction)
            {
                return other >= position;
            }
            else {
                return other <= position;
            }
        }
        /// <summary>
        /// Like ToDirection but never null: 4 gives Left, 1, 8 and 2 give their directions, and any
        /// other value gives UcYN.
        /// </summary>
        internal static QcYr a(int side)
        {
            if (side != 4)
            {
                if (side == 1)
                {
                    return QcYr.UcYN;
                }
                else if (side == 8)
                {
                    return QcYr.Right;
                }
                else if (side == 2)
                {
                    return QcYr.lcYU;
                }
                return QcYr.UcYN;
            }
            return QcYr.Left;
        }
        /// <summary>
        /// Number of sides a port allows: 4 for Any, otherwise one for each of North, South, West
        /// and East that GSm7 accepts. The count can be 0.
        /// </summary>
        internal static int a(YwwC port)
        {
            if (port.iSmN() == Pczf.Any)
            {
                return 4;
            }
            else {
                int count = 0;
                if (port.GSm7(Pczf.North))
                {
                    count++;
                }
                if (port.GSm7(Pczf.South))
                {
                    count++;
                }
                if (port.GSm7(Pczf.West))
                {
                    count++;
                }
                if (port.GSm7(Pczf.East))
                {
                    count++;
                }
                return count;
            }
        }
        /// <summary>
        /// Target segments and arrival directions for one port, computed from owner.targetBox and,
        /// for fixed ports, the port location. Segments[i] pairs with Directions[i].
        /// </summary>
        private class PortCandidate
        {
            internal readonly dw4V[] Segments;

            internal readonly QcYr[] Directions;

            private readonly qPIR owner;
            /// <summary>
            /// Ports allowing more than one side get one entry per allowed side, in North, South,
            /// West, East order. Otherwise a single entry is built from iSmN() and tSm2().CSms().
            /// location stays null for non-fixed ports and is then not read.
            /// </summary>
            internal PortCandidate(qPIR owner, YwwC port, dPnO portInfo)
            {
                this.owner = owner;
                YxG3 location;
                if (port.vSmI)
                {
                    location = portInfo.a(port, false);
                }
                else {
                    location = null;
                }
                int sideCount = qPIR.a(port);
                if (sideCount > 1)
                {
                    Segments = new dw4V[sideCount];
                    Directions = new QcYr[sideCount];
                    int index = 0;
                    if (port.GSm7(Pczf.North))
                    {
                        Segments[index] = CreateSegment(1, port.vSmI, location);
                        Directions[index++] = QcYr.UcYN;
                    }
                    if (port.GSm7(Pczf.South))
                    {
                        Segments[index] = CreateSegment(2, port.vSmI, location);
                        Directions[index++] = QcYr.lcYU;
                    }
                    if (port.GSm7(Pczf.West))
                    {
                        Segments[index] = CreateSegment(4, port.vSmI, location);
                        Directions[index++] = QcYr.Left;
                    }
                    if (port.GSm7(Pczf.East))
                    {
                        Segments[index] = CreateSegment(8, port.vSmI, location);
                        Directions[index++] = QcYr.Right;
                    }
                    return;
                }
                Segments = new dw4V[]
                {
                    CreateSegment((int) port.iSmN(), port.vSmI, location)
                };
                Directions = new QcYr[]
                {
                    qPIR.a((int) (sbyte) port.tSm2().CSms())
                };
            }
            /// <summary>
            /// Without a location, the whole box side is returned. With one, the dw4V is built from
            /// the port's X twice (sides 1, 2) or Y twice (sides 4, 8), placed at the matching box
            /// coordinate. Codes other than 1, 2, 4 and 8 return null.
            /// </summary>
            private dw4V CreateSegment(int side, bool hasLocation, YxG3 location)
            {
                if (! hasLocation)
                {
                    if (side == 1)
                    {
                        return owner.targetBox.d0wJ(Ow4B.Dw4y.jw45);
                    }
                    else if (side == 2)
                    {
                        return owner.targetBox.d0wJ(Ow4B.Dw4y.Bw44);
                    }
                    else if (side == 4)
                    {
                        return owner.targetBox.d0wJ(Ow4B.Dw4y.Ow49);
                    }
                    else if (side == 8)
                    {
                        return owner.targetBox.d0wJ(Ow4B.Dw4y.cw4Q);
                    }
                }
                else
                {
                    if (side == 1)
                    {
                        return new dw4V(location.X, location.X, owner.targetBox.QST4(), false);
                    }
                    else if (side == 2)
                    {
                        return new dw4V(location.X, location.X, owner.targetBox.TSTq(), false);
                    }
                    else if (side == 4)
                    {
                        return new dw4V(location.Y, location.Y, owner.targetBox.WSTQ(), true);
                    }
                    else if (side == 8)
                    {
                        return new dw4V(location.Y, location.Y, owner.targetBox.PSTo(), true);
                    }
                }
                return null;
            }
        }
    }
}
