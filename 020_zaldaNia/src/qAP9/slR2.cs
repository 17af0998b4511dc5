/*
 * After Yji9 runs, removes edge points that add nothing to an edge's path. For each edge with
 * bends, it builds a list from ajbS through the bends to wjaN and scans it three points at a time.
 * A middle point is removed when ih1s.sh18 accepts the triple, at full or at rounded precision;
 * with keepReversals set, the triple must also not turn back on either axis. An edge is rewritten
 * with hjaE only when at least one point was removed.
 */
using System;

namespace qAP9
{
    public class slR2 : nAvr
    {
        private bool keepReversals;
        /// <summary>
        /// The number of decimal places Round keeps. The default 2 scales coordinates by 100.
        /// </summary>
        private double precision = 2.0;

        public slR2() : base(null)
        {
        }

        public virtual double rjf4()
        {
            return precision;
        }

        public virtual void XjfQ(double value)
        {
            precision = value;
        }

        public virtual bool OjwH()
        {
            return keepReversals;
        }

        public virtual void FjwA(bool value)
        {
            keepReversals = value;
        }

        public override void ApplyLayout([NotNull] LqyC graph)
        {
            Yji9(graph);
            fqJR edgeCursor = graph.Cjbp();
            while (edgeCursor.vj5N())
            {
                zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
                RAY7 edgeGroup = graph.OjLx(edge);
                // Edges without bends are skipped. For the others, ajbS and wjaN bracket the bends
                // in the list.
                if (edgeGroup.Jjep() >= 1)
                {
                    var bendList = new qqOh();
                    bendList.Add(graph.ajbS(edge));
                    for (int i = 0; i < edgeGroup.Jjep(); i++)
                    {
                        bendList.Add(edgeGroup.kje9(i));
                    }

                    bendList.Add(graph.wjaN(edge));
                    // Counted before duplicate removal, so removing duplicates alone still counts
                    // as a change at the check below.
                    int bendCount = bendList.Count;
                    if (!keepReversals)
                    {
                        RemoveDuplicatePoints(bendList);
                    }

                    // delete redundant points
                    HhGx pos = bendList.kqOD;
                    fhpl pPrev = (fhpl)pos.AhGX;
                    HhGx c0Pos = pos.ShGg();
                    fhpl c0 = (fhpl)c0Pos.AhGX;
                    HhGx c1Pos;
                    // pPrev is the last kept point. When c0 is removed, pPrev stays put, so the
                    // next triple is tested against it rather than against the removed point.
                    // Example: for A, B, C and D on one line, B is dropped, then C is tested as A,
                    // C, D.
                    for (c1Pos = c0Pos.ShGg(); c1Pos != null; c1Pos = c1Pos.ShGg())
                    {
                        fhpl c1 = (fhpl)c1Pos.AhGX;
                        if (IsRedundant(pPrev, c0, c1))
                        {
                            bendList.WqOM(c0Pos);
                        } else
                        {
                            // If the full-precision test fails, the same test is run on
                            // coordinates passed through Round. A point that fails only at full
                            // precision can therefore still be removed.
                            if (IsRedundant(this.Round(pPrev), this.Round(c0), this.Round(c1)))
                            {
                                bendList.WqOM(c0Pos);
                            } else
                            {
                                pPrev = c0;
                            }
                        }

                        c0Pos = c1Pos;
                        c0 = c1;
                    }

                    if (bendCount != bendList.Count)
                    {
                        bendList.WqO9();
                        bendList.NqOT();
                        graph.hjaE(edge, bendList);
                    }
                }

                edgeCursor.fj57();
            }
        }

        private static void RemoveDuplicatePoints(qqOh points)
        {
            // Lists of at most two points are left as they are. Otherwise, each point within 1e-6
            // of the last kept point is removed, except the node TqOI.
            if (points.Count <= 2)
            {
                return;
            }

            HhGx pos = points.TqOI;
            HhGx posPred = points.kqOD;
            fhpl pPred = (fhpl)posPred.AhGX;
            for (HhGx posSucc = posPred.ShGg(); posSucc != null; posSucc = posSucc.ShGg())
            {
                fhpl pSucc = (fhpl)posSucc.AhGX;
                if (!posSucc.Equals(pos) && fhpl.Distance(pPred, pSucc) < 1e-6)
                {
                    points.WqOM(posSucc);
                } else
                {
                    pPred = pSucc;
                }
            }
        }

        private bool IsRedundant(fhpl first, fhpl middle, fhpl last)
        {
            return ih1s.sh18(first, middle, last) && (!keepReversals || this.IsMonotonic(first, middle, last));
        }

        private bool IsMonotonic(fhpl first, fhpl middle, fhpl last)
        {
            // On each of rhp3 and LhpO, both steps must change in the same direction under >.
            // Example: 0, 5, 10 passes, while 0, 5, 3 fails, so with keepReversals that middle
            // point stays. Equal values count as not greater.
            return first.rhp3 > middle.rhp3 == middle.rhp3 > last.rhp3 && first.LhpO > middle.LhpO == middle.LhpO > last.LhpO;
        }

        private fhpl Round(fhpl point)
        {
            // Scales by 10 to the power precision, applies gqw7.e, and divides back. Example: with
            // precision 2, X is multiplied by 100 before gqw7.e.
            double f = Math.Pow(10.0, precision);
            double d1 = gqw7.e(point.X * f) / f;
            double d2 = gqw7.e(point.Y * f) / f;
            return new fhpl(d1, d2);
        }
    }

}
