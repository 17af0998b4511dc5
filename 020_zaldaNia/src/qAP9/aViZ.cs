using qAP9.fqAc;
using qAP9.mqaX;
using System;
using System.Linq;
using zaldaNia.Algorithms;

namespace qAP9
{
    class aViZ
    {

        private int maxLevel = 3;

        private mV0i layoutScheme;
        private EVvM assessor;
        private mVMC solver;
        private bool solveIterative;
        private long timeLimit = long.MaxValue;
        private int setupTime;
        private int assessTime;
        private int solveTime;
        private int searchTime;
        private bool randomRuns;
        private nqat timer;
        private long startTime;
        private khli interruptHandler;




        public aViZ()
        {
            timer = new nqat();
        }


        /// <summary>
        ///Method returns the time limit set for the layout algorithm </summary>
        /// <returns> time limit for computing the layout </returns>
        public virtual long a()
        {
            return timeLimit;
        }

        /// <summary>
        ///Method sets the time limit for the layout run </summary>
        /// <param name="limit">  time limit; <c>long.MaxValue</c> means no limit </param>
        public virtual void a(long limit)
        {
            timeLimit = limit;
        }

        public virtual void a(mV0i scheme)
        {
            layoutScheme = scheme;
        }

        public virtual void a(mVMC value)
        {
            solver = value;
        }

        public virtual void a(EVvM value)
        {
            assessor = value;
        }

        /// <summary>
        ///Returns the maximum level for expanding a single tree node</summary>
        /// <returns>maximum level for a single tree node</returns>
        public virtual int b()
        {
            return maxLevel;
        }

        /// <summary>
        ///Method sets the maximum level for expanding a single tree node.
        ///Default value is 3; with this value the tree search is skipped. </summary>
        /// <param name="level">  new value for maximum look ahead level </param>
        public virtual void a(int level)
        {
            maxLevel = level;
        }

        /// <summary>
        ///Returns whether additional randomized runs are performed </summary>
        /// <returns> <code>true</code> if additional randomized runs are performed, <code>false</code> otherwise </returns>
        public virtual bool c()
        {
            return randomRuns;
        }

        /// <summary>
        ///Sets whether additional randomized runs are performed </summary>
        /// <param name="value">  if true up to five randomized runs follow the first run
        /// and the best result is kept </param>
        public virtual void a(bool value)
        {
            randomRuns = value;
        }

        /// <summary>
        ///Returns the iterative solving flag. </summary>
        public virtual bool d()
        {
            return solveIterative;
        }

        /// <summary>
        ///Sets the iterative solving flag. </summary>
        public virtual void b(bool value)
        {
            solveIterative = value;
        }


        public virtual void a(NqCc result)
        {
            startTime = gqw7.d();
            interruptHandler = khli.shl7(layoutScheme.a());
            timer.fqaL();
            setupTime = 0;
            assessTime = 0;
            solveTime = 0;
            searchTime = 0;

            LayoutCandidate best = this.ComputeCandidate(null);
            if (c() && this.CanContinue(layoutScheme.a()))
            {
                hqDO random = new hqDO(83L);

                for (int run = 0; run < 5; run++)
                {
                    LayoutCandidate candidate = this.ComputeCandidate(random);
                    if (best.a() > candidate.a())
                    {
                        best = candidate;
                    }
                }
            }

            gqJh nodes = layoutScheme.a().Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                result.Set(node, best.a(node));
                nodes.fj57();
            }
        }

        //Returns false when an interrupt has been requested or the time limit has been exceeded.
        //Graphs with fewer than 20 nodes and runs without a time limit always continue.
        private bool CanContinue(zaldaNia.Algorithms.Graph graph)
        {
            if (interruptHandler.nYq9())
            {
                return false;
            }
            if ((graph.vAmy() < 20) || (timeLimit == long.MaxValue))
            {
                return true;
            }
            long now = gqw7.d();
            return timeLimit > (now - startTime);
        }

        private LayoutCandidate ComputeCandidate(hqDO random)
        {
            BVMF firstMatrix = new BVMF(0, layoutScheme);
            BVMF secondMatrix = new BVMF(1, layoutScheme);
            setupTime += (int)timer.e();
            timer.fqaL();
            if (assessor != null)
            {
                if ((random != null) && (assessor is DVvB))
                {
                    ((DVvB)assessor).a(random);
                }
                assessor.cjod(layoutScheme, firstMatrix, secondMatrix);
                assessTime += (int)timer.e();
                timer.fqaL();
            }
            if (this.CanContinue(layoutScheme.a()))
            {
                solver.ijos(layoutScheme, firstMatrix, secondMatrix);
            }
            else
            {
                new HVNi().ijos(layoutScheme, firstMatrix, secondMatrix);
            }
            solveTime += (int)timer.e();
            timer.fqaL();
            if ((maxLevel != 3) && this.CanContinue(layoutScheme.a()))
            {
                bVMa search = new bVMa();
                if (timeLimit != long.MaxValue)
                {
                    long now = gqw7.d();
                    long remaining = timeLimit - (now - startTime);
                    search.a(remaining);
                }
                else
                {
                    search.a(long.MaxValue);
                }
                search.a(maxLevel);
                search.ijos(layoutScheme, firstMatrix, secondMatrix);
                searchTime += (int)timer.e();
            }
            LayoutCandidate candidate = new LayoutCandidate(firstMatrix, secondMatrix, layoutScheme.a());
            secondMatrix.c();
            firstMatrix.c();
            return candidate;

        }


        public static void a(BVMF matrix, string text)
        {

        }

        public virtual int e()
        {
            return setupTime;
        }

        public virtual int f()
        {
            return assessTime;
        }

        public virtual int g()
        {
            return solveTime;
        }

        public virtual int h()
        {
            return searchTime;
        }

        private class LayoutCandidate
        {
            private NqCc positions;
            private double squaredEdgeLengths;
            private double area;

            internal LayoutCandidate(BVMF first, BVMF second, zaldaNia.Algorithms.Graph graph)
            {
                positions = uhOT.chOk();
                gqJh nodes = graph.Vjbm();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    int secondValue = second.a(node).l();
                    int firstValue = first.a(node).l();
                    positions.Set(node, new fhpl(firstValue, secondValue));

                    nodes.fj57();
                }

                ComputeEdgeLengths(graph);
                ComputeArea(graph);

            }

            private void ComputeArea(zaldaNia.Algorithms.Graph graph)
            {
                double minX = double.MaxValue;
                double minY = double.MaxValue;
                double maxX = double.MinValue;
                double maxY = double.MinValue;
                gqJh nodes = graph.Vjbm();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    fhpl p = (fhpl)positions.Get(node);
                    minX = System.Math.Min(minX, p.X);
                    maxX = System.Math.Max(maxX, p.X);
                    minY = System.Math.Min(minY, p.Y);
                    maxY = System.Math.Max(maxY, p.Y);
                    nodes.fj57();
                }
                area = (maxX - minX) * (maxY - minY);
            }

            private void ComputeEdgeLengths(zaldaNia.Algorithms.Graph graph)
            {
                fqJR edges = graph.Cjbp();
                while (edges.vj5N())
                {
                    zaldaNia.Algorithms.Edge edge = edges.SjnK;
                    double length = fhpl.Distance((fhpl)positions.Get(edge.Source),
                        (fhpl)this.positions.Get(edge.Target));
                    this.squaredEdgeLengths += length * length;
                    edges.fj57();
                }
            }

            public virtual double a()
            {
                return 2 * area + (this.squaredEdgeLengths);
            }

            public virtual fhpl a(rAp6 node)
            {
                return (fhpl)this.positions.Get(node);
            }
        }

    }
}
