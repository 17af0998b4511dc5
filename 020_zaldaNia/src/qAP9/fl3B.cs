/*
 * Arranges a local root's children in rows and joins them through bus lines, with settings for bus
 * placement, grid row computation, bus distances, bus offset, row mode and root alignment. Row
 * membership comes either from a near-square grid computed in njbw or from integer row indices
 * stored on the graph under Al3E. BuildRows then cuts the ordered children into one array per row.
 * njbw makes two passes over those rows: the first positions each child's bounds against row and
 * bus lines through PlaceChild, and the second builds the edge place of each child's CApn edge
 * around a shared bus center. ChildComparer, returned by ijiO, orders children by the same row
 * indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Maps;
using zaldaNia.Algorithms.Tools.Lists;

namespace qAP9
{
    public class fl3B : KAFY
    {

        #region 属性

        /// <summary>
        /// Stored as an int; sjyt accepts only 0, 1 and pluy.Center. njbw puts every child on one
        /// side for 0 or 1 and splits each row by column for any other value. BuildRows reorders
        /// rows only when the value is 2.
        /// </summary>
        private int busPlacement;

        /// <summary>
        /// When true, njbw ignores stored row indices and builds a near-square grid, and
        /// ChildComparer returns 0 for every pair.
        /// </summary>
        private bool computeGridRows;

        /// <summary>
        /// When true, njbw shifts the result by its inset value instead of calling the alignment
        /// object.
        /// </summary>
        private bool useInsetAlignment;

        /// <summary>
        /// Read as Math.Max(BAF3, rootBusDistance), so any value below BAF3 has no effect;
        /// childBusDistance is read the same way in PlaceChild.
        /// </summary>
        private double rootBusDistance;

        private double childBusDistance;

        /// <summary>
        /// Used by PlaceChild only when greater than 0; otherwise BAF3 is the side spacing.
        /// </summary>
        private double busOffset;

        /// <summary>
        /// Read by GetRowIndices: 1 gives every child row 0, 2 numbers children in order, and any
        /// other value keeps the indices stored on the graph.
        /// </summary>
        private sbyte rowMode;

        private KAFY.kl3C alignment;

        public fl3B() : this(KAFY.Ql1F.Default)
        {
        }

        public fl3B([NotNull] KAFY.Ql1F modificationMatrix) : this(modificationMatrix, il3g)
        {
        }


        ///<param name="modificationMatrix"> 定义布局后处理的修改情况 </param>
        ///<param name="rootAlignment"> 定义根节点相对强制分支的位置 </param>
        public fl3B([NotNull] KAFY.Ql1F modificationMatrix, [NotNull] KAFY.kl3C rootAlignment) : base(modificationMatrix)
        {
            // Goes through the cjZz setter, so a null alignment throws here.
            cjZz = rootAlignment;
        }

        internal virtual double Hjyx()
        {
            return busOffset;
        }

        internal virtual void ajyg(double b)
        {
            busOffset = b;
        }

        internal virtual sbyte Gjy5()
        {
            return rowMode;
        }

        internal virtual void Mjyo(sbyte b)
        {
            rowMode = b;
        }

        internal virtual double ojyW()
        {
            return rootBusDistance;
        }

        internal virtual void tjyX(double b)
        {
            rootBusDistance = b;
        }

        internal virtual double BjyJ()
        {
            return childBusDistance;
        }

        internal virtual void tjyK(double b)
        {
            childBusDistance = b;
        }

        /// <summary>
        /// Returns a map from node to row index. With rowMode 1, or when the graph holds no map
        /// under Al3E, every node maps to 0, even for rowMode 2. With rowMode 2 and a stored map,
        /// the items from LApb get 0, 1, 2, … in enumeration order, which puts each child in its
        /// own row.
        /// </summary>
        private IDataProvider GetRowIndices(rAp6 node)
        {
            IDataProvider returnValue = node.Graph.ijb7(Al3E);
            if (rowMode != 1)
            {
                if (returnValue != null)
                {
                    if (rowMode == 2)
                    {
                        IDataProvider dp = uhOT.chOk();
                        int offset = 0;
                        gqJh enumerator = node.LApb();
                        while (enumerator.vj5N()) {
                            ((NqCc) dp).SetInt(enumerator.qjnJ, offset++);
                            enumerator.fj57();
                        }

                        returnValue = dp;
                    }
                }
                else
                {
                    returnValue = new fl3B.ZeroRowIndexMap();
                }
            }
            else
            {
                returnValue = new fl3B.ZeroRowIndexMap();
            }

            return returnValue;
        }

        #endregion

        #region 代码实现

        /// <summary>
        /// Key under which the graph may hold integer row indices; it is read through ijb7 in
        /// GetRowIndices and in ChildComparer.
        /// </summary>
        [NotNull]
        public static readonly ThhK<int> Al3E = new ThhK<int>(typeof(fl3B), "GridNodePlacer", "RowIndexDpKey");

        [System.Runtime.CompilerServices.SpecialName]
        public virtual pluy xjyr()
        {
            return (pluy)busPlacement;
        }

        /// <summary>
        /// Throws ArgumentException for any value other than 0, 1 or pluy.Center; an accepted value
        /// is stored as an int.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void sjyt(pluy b)
        {
            if ((int)b != 0)
            {
                if (b != pluy.Center)
                {
                    if (b != (pluy)1)
                    {
                        throw new System.ArgumentException("Unknown bus placement setting.");
                    }
                }
            }

            busPlacement = (int)b;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool djyn()
        {
            return computeGridRows;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void jjys(bool b)
        {
            computeGridRows = b;
        }

        protected override hl3A bjby([NotNull] rAp6 child)
        {
            return (hl3A)0;
        }

        [NotNull]
        protected override jl1W njbw([NotNull] rAp6 localRoot, hl3A b)
        {
            jl1W returnValue = Tjbz(localRoot);
            // A leaf returns its own bounds after modifications. BuildRows, which reads
            // GApt.Target without a null test, therefore runs only when XApW() is not 0.
            if (localRoot.XApW() == 0)
            {
                UpdateModifications(localRoot, (sbyte)b, returnValue);

                return returnValue;
            }

            IDataProvider parents;
            if (computeGridRows)
            {
                int childcount = localRoot.XApW();
                // The ceiling of the square root is used as the number of children per row. For
                // example, 5 children give ceil(2.236) = 3, so the row indices are 0, 0, 0, 1, 1.
                // Indices grow along the enumeration, as BuildRows requires.
                int rowCount = gqw7.a(System.Math.Ceiling(System.Math.Sqrt(childcount)));

                parents = uhOT.chOk();
                int rowIndex = 0;
                int cCounter = 0;
                fqJR enumerator = localRoot.BApE(null);
                while (enumerator.vj5N())
                {
                    rAp6 child = enumerator.SjnK.Target;
                    if (cCounter >= rowCount)
                    {
                        rowIndex++;
                        cCounter = 0;
                    }

                    ((NqCc) parents).SetInt(child, rowIndex);
                    cCounter++;
                    enumerator.fj57();
                }
            }
            else
            {
                // Stored indices are passed to RApk inside a RowIndexComparer. BuildRows opens a
                // new row only when the index grows, so it needs the children in non-decreasing
                // row order.
                parents = GetRowIndices(localRoot);
                localRoot.RApk(new fl3B.RowIndexComparer(parents));
            }

            // Moves the result, in the negative direction, by its own PjSi() plus the larger of
            // BAF3 and rootBusDistance, before any child is placed.
            returnValue.AjSo(-returnValue.PjSi() - System.Math.Max(BAF3, rootBusDistance));
            double maxChildBreadth = double.MinValue;
            // 顺序排列的儿子节点分别放在每一行上
            Lqf3 preparedLines = BuildRows(localRoot, parents);
            for (int row = 0; row < preparedLines.Count; row++) {
                rAp6[] layerChilds = (rAp6[])preparedLines[row];
                double maxOuterMetric = GetMaxExtent(layerChilds);
                // Row 0 sits at 0. Each later row sits BAF3 beyond the largest PjSi() seen over
                // all children placed so far, not just those of the previous row.
                zh1E layerCenter0 = CreateLine(row == 0 ? 0.0 : maxChildBreadth + BAF3);
                zh1E inner = CreateLine(0.0), outer = CreateLine(0.0);
                bool isUpper = false;
                bool isDown = false;
                // In split mode, columns at or after n − n/2 go to the right side. For example, 5
                // children give 3, so columns 0–2 go left and 3–4 go right; 4 children give 2.
                int loopTerminal = layerChilds.Length - layerChilds.Length / 2;
                for (int col = 0; col < layerChilds.Length; col++)
                {
                    rAp6 layerChild = layerChilds[col];
                    bool left_or_Right;
                    if (busPlacement == 0)
                    {
                        left_or_Right = false;
                    }
                    else if (busPlacement == 1)
                    {
                        left_or_Right = true;
                    }
                    else
                    {
                        left_or_Right = col >= loopTerminal;
                    }

                    jl1W bounds = SjiH(layerChild);
                    // True only for the first child placed on its side in this row, because
                    // isUpper and isDown are set after that placement; that child gets half the
                    // side spacing in PlaceChild.
                    bool upDown_or_DownUp = (left_or_Right && !isUpper)
                                            || (!left_or_Right && !isDown);
                    // Right-side children share the outer line and left-side children the inner
                    // line. Both lines start fresh at 0 for every row, and PlaceChild updates the
                    // line after each child, so the next child on that side is placed against it.
                    PlaceChild(maxOuterMetric, layerCenter0, left_or_Right ? outer : inner, bounds,
                        left_or_Right, upDown_or_DownUp);
                    maxChildBreadth = System.Math.Max(maxChildBreadth, bounds.PjSi());
                    if (left_or_Right)
                    {
                        isUpper = true;
                    }
                    else
                    {
                        isDown = true;
                    }
                }
            }

            // Inset alignment shifts the result by the negated e() of its SjSE(); otherwise the
            // configured alignment object is applied with rAF9 and BAF3.
            if (useInsetAlignment)
            {
                returnValue.EjSJ(-returnValue.SjSE().e());
            }
            else
            {
                alignment.a(returnValue, rAF9, BAF3);
            }

            returnValue.WjSr();

            // The metric in layer direction.
            zh1E outerMetric = CreateLine(0.0);

            maxChildBreadth = double.MinValue;

            // These are the side extents of the whole result after WjSr; layerSpace is what
            // remains of Cjap() once both are taken away.
            double currentSide0 = GetExtent(returnValue, false);
            double currentSide1 = GetExtent(returnValue, true);
            double layerSpace = returnValue.Cjap() - currentSide1 - currentSide0;
            // The bus center's second coordinate is outerMetric.BY6y() minus half of layerSpace,
            // minus the inner extent, minus the larger of BAF3 and rootBusDistance. Example:
            // layerSpace 40, inner extent 10, BAF3 20 and rootBusDistance 15 give BY6y() − 20 − 10
            // − 20.
            tA9R.rA91 busCenter = new tA9R.rA91(new fhpl(0.0, outerMetric.BY6y() - layerSpace * 0.5
                                                                                 - currentSide0 - System.Math.Max(BAF3
                                                                                     , rootBusDistance)));
            tA9R.rA91 upFacingAxis = new tA9R.rA91(fhpl.qhp1);

            // Second pass over the same rows. maxChildBreadth was reset, so each row base repeats
            // the spacing of the first pass: 0 for row 0, then the running largest PjSi() plus
            // BAF3.
            for (int layerIndex = 0; layerIndex < preparedLines.Count; layerIndex++)
            {
                rAp6[] layerChilds = (rAp6[])preparedLines[layerIndex];
                tA9R.rA91 layerBase = new tA9R.rA91(new fhpl(0.0,
                    layerIndex == 0 ? 0.0 : outerMetric.BY6y() + maxChildBreadth + BAF3));

                for (int childIndex = 0; childIndex < layerChilds.Length; childIndex++)
                {
                    rAp6 child = layerChilds[childIndex];
                    zaldaNia.Algorithms.Edge incomingEdge = child.CApn;
                    jl1W childBounds = SjiH(child);
                    // The place for each child's CApn edge receives the row base, the fixed axis
                    // and the bus center in that order, then f(1), e(2), f(3) and d().
                    tA9R.pA9U busPlace = njb4(incomingEdge, childBounds);
                    busPlace.c(layerBase);
                    busPlace.c(upFacingAxis);
                    busPlace.c(busCenter);
                    busPlace.f(1);
                    busPlace.e(2);
                    busPlace.f(3);
                    busPlace.d();

                    // 计算下一个层次的 Y
                    maxChildBreadth = System.Math.Max(maxChildBreadth,
                        childBounds.PjSi());
                }
            }

            // rAF9 is added to the result only after both passes, and the modifications are
            // applied last.
            returnValue.ojSx(rAF9);
            UpdateModifications(localRoot, (sbyte)b, returnValue);
            return returnValue;
        }

        /// <summary>
        /// Positions one child's bounds against its row line and its side's bus line. The value
        /// passed to XjSs is max(BAF3, childBusDistance) plus how far the child's outer extent
        /// falls short of the row's largest. For example, BAF3 10, childBusDistance 5, row maximum
        /// 40 and child extent 30 give 10 + 10 = 20, so the outer edges line up. The right side
        /// uses side 1, ujSL, zY6L and ujS8, and the left side mirrors this with side 3, bjSn, QY6n
        /// and pjSa. The spacing is busOffset if it is positive, else BAF3, and it is halved when
        /// halfSpacing is true.
        /// </summary>
        private void PlaceChild(double maxOuterExtent, zh1E layerLine, zh1E busLine, jl1W bounds, bool rightSide, bool halfSpacing)
        {
            bounds.XjSs(layerLine, System.Math.Max(BAF3, childBusDistance) + (maxOuterExtent - GetExtent(bounds, true)));
            zh1E metricOuter = busLine.YjbH(false, false);
            metricOuter.CYvj(BAF3, BAF3, !rightSide);
            double xoutmetric = busOffset > 0.0 ? busOffset : BAF3;
            if (rightSide)
            {
                bounds.VjS6(1).QY6n(0.0, bounds.EjSb(), bounds.hjS2());
                bounds.ujSL(metricOuter, halfSpacing ? xoutmetric * 0.5 : xoutmetric);
                busLine.zY6L(0.0, bounds.EjSb(), bounds.hjS2());
                bounds.ujS8(busLine);
            }
            else
            {
                bounds.VjS6(3).zY6L(0.0, bounds.EjSb(), bounds.hjS2());
                bounds.bjSn(metricOuter, halfSpacing ? xoutmetric * 0.5 : xoutmetric);
                busLine.QY6n(0.0, bounds.EjSb(), bounds.hjS2());
                bounds.pjSa(busLine);
            }

            bounds.WjSr();
        }

        /// <summary>
        /// Splits the node's children into arrays, one per row, in enumeration order. The first row
        /// index is read from GApt.Target, and a new row opens only when an index is larger than
        /// the current one; a smaller or equal index stays in the open row. The open row is added
        /// when the enumerated edge is the same object as LApa. Example: indices 0, 0, 1, 1, 1 give
        /// a two-element row followed by a three-element row.
        /// </summary>
        private Lqf3 BuildRows(rAp6 node, IDataProvider rowIndices)
        {
            Lqf3 returnValue = new Lqf3();
            int rowIndex = rowIndices.GetInt(node.GApt.Target);
            zaldaNia.Algorithms.Edge curParentEdge = node.LApa;
            Cqsf curSequence = new Cqsf();
            fqJR enumerator = node.BApE(null);
            while (enumerator.vj5N())
            {
                zaldaNia.Algorithms.Edge parentEdge = enumerator.SjnK;
                rAp6 parentNode = parentEdge.Target;
                int curRowIndex = rowIndices.GetInt(parentNode);
                if (curRowIndex > rowIndex)
                {
                    returnValue.Add(curSequence.Mqs4());
                    rowIndex = curRowIndex;
                    curSequence = new Cqsf();
                }

                curSequence.Add(parentNode);
                if ((object)curParentEdge == (object)parentEdge)
                {
                    returnValue.Add(curSequence.Mqs4());
                }

                enumerator.fj57();
            }

            if (busPlacement == 2)
            {
                // Bus placement 2 reorders every row: the right half keeps its order and comes
                // first, then the left half follows reversed. For 5 children the index order
                // becomes 2, 3, 4, 1, 0.
                for(int layerIndex = 0; layerIndex < returnValue.Count; layerIndex++) {
                    rAp6[] childNodes = (rAp6[])returnValue[layerIndex];
                    rAp6[] copychilds = new rAp6[childNodes.Length];
                    int leftCenterIndex = childNodes.Length / 2;
                    int counter = 0;
                    int rightCenterIndex = leftCenterIndex;
                    while (rightCenterIndex < childNodes.Length)
                    {
                        copychilds[counter] = childNodes[rightCenterIndex];
                        rightCenterIndex += 1;
                        counter += 1;
                    }

                    int leftIndex = leftCenterIndex - 1;
                    while (leftIndex >= 0)
                    {
                        copychilds[counter] = childNodes[leftIndex];
                        leftIndex -= 1;
                        counter += 1;
                    }

                    returnValue[layerIndex] = copychilds;
                }
            }
            
            return returnValue;
        }

        /// <summary>
        /// Returns the largest outer extent among the children, at least 0, so an empty array gives
        /// 0. The bounds are built fresh from zAF1 and each child's VAFm entry rather than taken
        /// from SjiH.
        /// </summary>
        private double GetMaxExtent(rAp6[] children)
        {
            double returnValue = 0.0;
            for(int index = 0; index < children.Length; index++) {
                rAp6 child = children[index];
                jl1W childBounds = new jl1W(zAF1, (IlmA.nlpX)VAFm.Get(child));
                returnValue = System.Math.Max(returnValue, GetExtent(childBounds, true));
            }

            return returnValue;
        }

        private double GetExtent(jl1W bounds, bool outerSide)
        {
            return outerSide
                ? bounds.qjSS().ojsB() - bounds.rjS7()
                : bounds.PjSi() - bounds.qjSS().sjsb();
        }

        private zh1E CreateLine(double position)
        {
            return new zh1E(double.MinValue, double.MaxValue, position);
        }

        [NotNull]
        public override System.Collections.Generic.IComparer<object> ijiO()
        {
            return new fl3B.ChildComparer(this);
        }

        #endregion

        #region 下一级实现

        /// <summary>
        /// Returns without calling ljSd when CApn is null. The status switch is the only step for
        /// each direction, and only direction 2 has a default, so a status such as 4 there gets
        /// b(1, true). Example: direction 1 with status 2 calls e(0, true) and b(0, true), then
        /// ljSd.
        /// </summary>
        private void UpdateModifications(rAp6 node, sbyte direction, jl1W bounds)
        {
            if (node.CApn == null)
            {
                return;
            }

            // Get the actual connection status of the node.
            Jlly connection = NjiA(node);

            tA9R.VA96 modification = WjbQ(node, bounds);

            switch (direction)
            {
                case 0:
                    switch ((sbyte)connection.BjIn())
                    {
                        case 1:
                            modification.d(0, true);
                            break;
                        case 2:
                            modification.e(0, true);
                            break;
                        case 8:
                            modification.c(0, true);
                            modification.d(1, true);
                            break;
                    }

                    break;
                case 1:
                    switch ((sbyte)connection.BjIn())
                    {
                        case 2:
                            modification.e(0, true);
                            modification.b(0, true);
                            break;
                        case 4:
                            modification.b(0, true);
                            break;
                        case 8:
                            modification.c(0, true);
                            break;
                    }

                    break;
                case 2:
                    switch ((sbyte)connection.BjIn())
                    {
                        case 1:
                            modification.d(0, true);
                            modification.c(1, true);
                            break;
                        case 2:
                            modification.e(0, true);
                            modification.b(1, true);
                            break;
                        case 8:
                            modification.c(1, true);
                            break;
                        default:
                            modification.b(1, true);
                            break;
                    }

                    break;
                case 3:
                    switch ((sbyte)connection.BjIn())
                    {
                        case 1:
                            modification.d(0, true);
                            break;
                        case 2:
                            modification.e(0, true);
                            break;
                        case 4:
                            modification.b(0, true);
                            modification.d(0, true);
                            break;
                    }

                    break;
            }

            bounds.ljSd();
        }

        /// <summary>
        /// The setter throws ArgumentException, not ArgumentNullException, for null, and the
        /// constructor goes through it too.
        /// </summary>
        [NotNull]
        public virtual KAFY.kl3C cjZz
        {
            get { return alignment; }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentException("Root alignment must not be null!");
                }

                alignment = value;
            }
        }

        internal virtual bool Ojya()
        {
            return useInsetAlignment;
        }

        internal virtual void qjyD(bool b)
        {
            useInsetAlignment = b;
        }
        
        /// <summary>
        /// A single shared instance; every fl3B built through the no-argument or one-argument
        /// constructor uses it.
        /// </summary>
        [NotNull]
        public static readonly KAFY.kl3C il3g = new fl3B.InsetRootAlignment();

        #endregion

        #region qAP9.fl3B.RowIndexComparer

        /// <summary>
        /// Orders two edges by the row index of their targets. Equal rows compare as 0, so their
        /// order is left to the caller.
        /// </summary>
        private sealed class RowIndexComparer : System.Collections.Generic.IComparer<object>
        {
            private readonly IDataProvider rowIndices;
            public RowIndexComparer(IDataProvider b)
            {
                rowIndices = b;
            }

            public int Compare(object b, object c)
            {
                rAp6 parent1 = ((zaldaNia.Algorithms.Edge)b).Target;
                rAp6 parent2 = ((zaldaNia.Algorithms.Edge)c).Target;
                int i1 = rowIndices.GetInt(parent1);
                int i2 = rowIndices.GetInt(parent2);
                if (i1 != i2)
                {
                    if (i1 < i2)
                    {
                        return -1;
                    }

                    return 1;
                }

                return 0;
            }
        }

        #endregion

        #region qAP9.fl3B.ChildComparer

        /// <summary>
        /// Compares two edges for ijiO. With computeGridRows set, it returns 0 for every pair.
        /// Otherwise it orders by the row index stored on the graph under Al3E, or 0 when none is
        /// stored. Ties are broken by rhp3 of each target's coordinates, taken through nja3 and
        /// rjaO and passed through KAFY.iAFu with zAF1. Bus placement 1 reverses the result:
        /// targets in one row with rhp3 values 3 and 7 give −1, or 1 under placement 1. rowMode is
        /// not consulted.
        /// </summary>
        private sealed class ChildComparer : System.Collections.Generic.IComparer<object>
        {
            private readonly fl3B placer;
            public ChildComparer(fl3B b)
            {
                placer = b;
            }

            public int Compare(object b, object c)
            {
                if (!placer.computeGridRows)
                {
                    rAp6 parent1 = ((zaldaNia.Algorithms.Edge)b).Target;
                    rAp6 parent2 = ((zaldaNia.Algorithms.Edge)c).Target;
                    zaldaNia.Algorithms.Graph graph = parent1.Graph;
                    IDataProvider income;
                    // 下面的是从数据映射集合中查找的值，是行数计数值
                    income = graph.ijb7(fl3B.Al3E);
                    if (income == null)
                    {
                        income = new fl3B.ZeroRowIndexMap();
                    }

                    int i1 = income.GetInt(parent1);
                    int i2 = income.GetInt(parent2);
                    int ret;
                    if (i1 != i2)
                    {
                        ret = i1 < i2 ? -1 : 1;
                    }
                    else
                    {
                        LqyC g = (LqyC)graph;
                        fhpl pCoord1 = KAFY.iAFu(placer.zAF1, new fhpl(g.nja3(parent1), g.rjaO(parent1)));
                        fhpl pCoord2 = KAFY.iAFu(placer.zAF1, new fhpl(g.nja3(parent2), g.rjaO(parent2)));
                        ret = pCoord1.rhp3 < pCoord2.rhp3 ? -1 : (pCoord1.rhp3 > pCoord2.rhp3 ? 1 : 0);
                    }

                    if (placer.xjyr() == (pluy)1)
                    {
                        return -ret;
                    }

                    return ret;
                }

                return 0;
            }
        }

        #endregion

        #region qAP9.fl3B.ZeroRowIndexMap

        /// <summary>
        /// Puts every node in row 0, so all children form one row.
        /// </summary>
        private sealed class ZeroRowIndexMap : DataProviderBase
        {
            public override int GetInt(object b)
            {
                return 0;
            }
        }

        #endregion

        #region  qAP9.fl3B.InsetRootAlignment

        /// <summary>
        /// Ignores the edge list, the map and the spacing, and moves the bounds by the negated sum
        /// of the inset's a() and half of its g().
        /// </summary>
        private sealed class InsetRootAlignment : KAFY.kl3C
        {
            protected override void pjy8(jl1W b, System.Collections.Generic.IList<object> c, DqDb d, double e)
            {
                IlmA.nlpX.ml92 insets = b.SjSE();
                b.EjSJ(-insets.a() - insets.g() * 0.5);
            }
        }

        #endregion
    }
}
