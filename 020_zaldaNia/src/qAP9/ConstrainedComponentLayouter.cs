/*
 * Groups a graph's nodes into components by the number ujxQ writes into componentIndex, wraps each
 * component's bounding box in a Component item, and hands all items to an XV51 instance together
 * with constraints that layoutData supplies through ConstraintCollector callbacks. Ojo4 callbacks
 * become Region objects whose four Border items join the solver, and QjoQ callbacks become
 * constraints between component lists; both paths merge components into shared UnionFind sets.
 * After the solver steps, MoveComponents shifts each component's nodes by the offset between its
 * current and original bounds. If AssignComponentsToRegions leaves arrangeGroups set, the
 * UnionFind sets are passed as a node map to a fresh KVln run.
 */
namespace qAP9
{
    internal class ConstrainedComponentLayouter : KVln
    {
        /// <summary>
        /// Indexed by the number componentIndex holds for a node, so a Component's position in the
        /// array matches its Index once it has received a node.
        /// </summary>
        private ConstrainedComponentLayouter.Component[] components;
        private lqaY regions;
        /// <summary>
        /// Node-to-component-number map filled by ujxQ; ConstraintCollector and Region read it too,
        /// and every value must lie below components.Length because it indexes arrays of that size
        /// directly.
        /// </summary>
        private NqCc componentIndex;
        private XV51 solver;
        private ConstrainedComponentLayouter.UnionFind unionFind;
        private wlg2 layoutData;
        /// <summary>
        /// Cleared only by AssignComponentsToRegions, after its early-return check, and never set
        /// back to true, so once cleared the group pass stays off for later ApplyLayout calls on
        /// the same instance.
        /// </summary>
        private bool arrangeGroups = true;
        
        internal ConstrainedComponentLayouter(wlg2 layoutData) : base(null)
        {
            this.layoutData = layoutData;
        }
        
        public override void ApplyLayout(LqyC graph)
        {
            // Regions and the index map are rebuilt on every call, so Regions from an earlier call
            // are not reused.
            regions = new lqaY();
            componentIndex = uhOT.chOk();
            int componentCount = ujxQ(graph, componentIndex);
            // With zero or one component there is nothing to place relative to another, and the
            // graph is left untouched.
            if (componentCount <= 1)
                return ;
            components = new ConstrainedComponentLayouter.Component[componentCount];
            // Every component starts as its own UnionFind set; ConstraintCollector and
            // Region.AddConstraints merge them later.
            unionFind = new ConstrainedComponentLayouter.UnionFind(this, componentCount);
            // All slots are filled before nodes are sorted in, since the node loop indexes
            // components directly.
            for (int i = 0;i < componentCount;i++)
                components[i] = new ConstrainedComponentLayouter.Component(null);
            gqJh nodes = graph.Vjbm();
            while (nodes.vj5N())
            {
                rAp6 node = nodes.qjnJ;
                int index = componentIndex.GetInt((object)node);
                ConstrainedComponentLayouter.Component component = components[index];
                component.Index = index;
                component.Nodes.Add((object)node);
                nodes.fj57();
            }
            // The first UpdateBounds sets OriginalBounds and CurrentBounds to the same box, which
            // is the zero offset MoveComponents measures from.
            for (int i = 0;i < componentCount;i++)
                components[i].UpdateBounds(graph);
            lqaY componentList = new lqaY(components.Length);
            for (int i = 0;i < components.Length;i++)
                componentList.a((object)components[i]);
            solver = new XV51(componentList);
            // No constraints are read when layoutData.guOg() is true, which leaves regions empty
            // so arrangeGroups keeps its value.
            SVJe constraints = layoutData.guOg() ? null : layoutData.WYP9();
            // The collector runs only after solver exists, because both the Region constructor and
            // QjoQ call into it.
            if (constraints != null)
                constraints.a(graph, new ConstrainedComponentLayouter.ConstraintCollector(this));
            // solver.i runs after all collector callbacks and before AssignComponentsToRegions
            // adds the region constraints; solver.f follows those, and only then are nodes moved.
            solver.i(componentList);
            AssignComponentsToRegions();
            solver.f();
            MoveComponents(graph);
            if (arrangeGroups)
            {
                NqCc groups = CreateGroupMap();
                // The provider already stored under KVln.CVla is kept so the temporary group map
                // can be swapped out afterwards.
                IDataProvider previous = graph.ijb7(KVln.CVla);
                graph.ujeh(KVln.CVla, (object)groups);
                new KVln(null).ApplyLayout(graph);
                // The key is removed before any restore, so when no provider existed before, the
                // group map does not stay attached to the graph.
                graph.Ijbk(KVln.CVla);
                if (previous != null)
                    graph.ujeh(KVln.CVla, (object)previous);
            }
        }
        
        /// <summary>
        /// Gives every node the number of the UnionFind set its component belongs to, in GetGroups
        /// order. Example: with three components and Union(0, 2), GetGroups yields [[c1], [c0,
        /// c2]], so c1's nodes get 0 and the nodes of c0 and c2 get 1.
        /// </summary>
        private NqCc CreateGroupMap()
        {
            NqCc groupMap = uhOT.chOk();
            lqaY groups = unionFind.GetGroups();
            for (int groupIndex = 0;groupIndex < groups.a();groupIndex++)
            {
                lqaY group = (lqaY)groups.b(groupIndex);
                for (int i = 0;i < group.a();i++)
                {
                    ConstrainedComponentLayouter.Component component = (ConstrainedComponentLayouter.Component)group.b(i);
                    gqJh nodes = component.Nodes.iqsw();
                    while (nodes.vj5N())
                    {
                        rAp6 node = nodes.qjnJ;
                        groupMap.SetInt((object)node, groupIndex);
                        nodes.fj57();
                    }
                }
            }
            return groupMap;
        }
        
        /// <summary>
        /// Keeps each component's count in only one Region, the one with the highest count, and
        /// zeroes it everywhere else; ties go to the earliest Region because only a strictly higher
        /// count replaces the best. Example: counts 2, 5, 5 in regions 0, 1, 2 leave only region 1
        /// with 5. A component counted zero everywhere keeps zeros and is later skipped by
        /// AddConstraints.
        /// </summary>
        private void AssignComponentsToRegions()
        {
            if (regions.a() <= 0)
                return ;
            arrangeGroups = false;
            for (int componentNumber = 0;componentNumber < components.Length;componentNumber++)
            {
                int bestCount = -1, bestRegion = -1;
                for (int regionNumber = 0;regionNumber < regions.a();regionNumber++)
                {
                    ConstrainedComponentLayouter.Region region = (ConstrainedComponentLayouter.Region)regions.b(regionNumber);
                    int count = region.GetCount(componentNumber);
                    if (count > bestCount)
                    {
                        // A new best means the previous best Region loses its count for this
                        // component.
                        if (bestRegion >= 0)
                            ((ConstrainedComponentLayouter.Region)regions.b(bestRegion)).SetCount(componentNumber, 0);
                        bestCount = count;
                        bestRegion = regionNumber;
                    }
                    else
                    {
                        region.SetCount(componentNumber, 0);
                    }
                }
            }
            // AddConstraints runs after the trimming so each component is kept inside at most one
            // Region.
            for (int i = 0;i < regions.a();i++)
                ((ConstrainedComponentLayouter.Region)regions.b(i)).AddConstraints();
        }
        
        /// <summary>
        /// Shifts every node of a component by the same dx and dy taken from its bounds. Example:
        /// OriginalBounds.BAxN 10 and CurrentBounds.BAxN 35 give dx 25, so a node whose rhp3 is 40
        /// is passed to djKu with 65.
        /// </summary>
        private void MoveComponents(LqyC graph)
        {
            for (int i = 0;i < components.Length;i++)
            {
                ConstrainedComponentLayouter.Component component = components[i];
                double dx = component.CurrentBounds.BAxN - component.OriginalBounds.BAxN;
                double dy = component.CurrentBounds.cAx7 - component.OriginalBounds.cAx7;
                gqJh nodes = component.Nodes.iqsw();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    fhpl location = graph.JjK9(node);
                    graph.djKu(node, location.rhp3 + dx, location.LhpO + dy);
                    nodes.fj57();
                }
            }
        }
        
        /// <summary>
        /// Callback sink for SVJe.a: only Ojo4 and QjoQ record anything.
        /// </summary>
        private class ConstraintCollector : RVdK
        {
            private readonly ConstrainedComponentLayouter owner;

            /// <summary>
            /// Parameters d, e, f and g become the Region's x, y, width and height; the Region
            /// registers its Borders with the solver in its constructor.
            /// </summary>
            public virtual void Ojo4(Cqsf c, double d, double e, double f, double g)
            {
                owner.regions.a((object)new ConstrainedComponentLayouter.Region(owner, c, d, e, f, g));
            }
            
            public virtual void QjoQ(Cqsf c, Cqsf d, sbyte e, double f)
            {
                // Each component gets minus one per node in c and plus one per node in d, so a
                // component with as many nodes on both sides nets zero and is ignored. Example:
                // three nodes of component 0 in c, one of component 1 in c and two of component 1
                // in d give balance [-3, 1], putting component 0 in firstComponents and component
                // 1 in secondComponents.
                int[] balance = new int[owner.components.Length];
                gqJh firstNodes = c.iqsw();
                while (firstNodes.vj5N())
                {
                    rAp6 node = firstNodes.qjnJ;
                    balance[owner.componentIndex.GetInt((object)node)]--;
                    firstNodes.fj57();
                }
                gqJh secondNodes = d.iqsw();
                while (secondNodes.vj5N())
                {
                    rAp6 node = secondNodes.qjnJ;
                    balance[owner.componentIndex.GetInt((object)node)]++;
                    secondNodes.fj57();
                }
                lqaY firstComponents = new lqaY();
                lqaY secondComponents = new lqaY();
                ConstrainedComponentLayouter.Component previous = null;
                for (int i = 0;i < balance.Length;i++)
                {
                    if (balance[i] < 0)
                        firstComponents.a((object)owner.components[i]);
                    else if (balance[i] > 0)
                        secondComponents.a((object)owner.components[i]);
                    if (balance[i] == 0)
                        continue;
                    // All components with a non-zero balance are chained into one UnionFind set,
                    // whether or not a constraint follows.
                    if (previous != null)
                        owner.unionFind.Union(previous.Index, i);
                    previous = owner.components[i];
                }
                // A constraint is added only when both sides are non-empty; e is passed through
                // and the last argument is always zero.
                if (firstComponents.a() > 0 && secondComponents.a() > 0)
                    owner.solver.a(firstComponents, secondComponents, e, 0d);
            }
            
            /// <summary>
            /// This and every callback below accept their arguments and do nothing.
            /// </summary>
            public virtual void ljoz(Cqsf c, double d, double e)
            {
            }
            
            public virtual void xjWH(rAp6 c, rAp6 d, double e, sbyte f)
            {
            }
            
            public virtual void pjWA(Cqsf c, sbyte d)
            {
            }
            
            public virtual void xjWV(Cqsf c, sbyte d, double e)
            {
            }
            
            public virtual void wjWq(Cqsf c, sbyte d)
            {
            }
            
            public virtual void h5(Cqsf c)
            {
            }
            
            public virtual void gjWl(double c, double d)
            {
            }
            
            public virtual void BjWh()
            {
            }
            
            public virtual void KjWR(bool c)
            {
            }
            
            public virtual void ijWG(Phhn c, IDataProvider d)
            {
            }
            
            public virtual void mjWP(Cqsf c, sbyte d)
            {
            }
            
            public virtual void ejWj(Cqsf c, sbyte d, double e)
            {
            }
            
            public virtual void AjWY(Cqsf c, sbyte d)
            {
            }
            
            internal ConstraintCollector(ConstrainedComponentLayouter owner)
            {
                this.owner = owner;
            }
        }
        
        /// <summary>
        /// Solver item for one component: Hj2B reports CurrentBounds and ej2E replaces it, so the
        /// bounds MoveComponents reads are the last ones handed to ej2E after UpdateBounds.
        /// </summary>
        private class Component : mA3b
        {
            internal Cqsf Nodes;
            internal int Index;
            internal vAxE OriginalBounds;
            internal vAxE CurrentBounds;
            
            internal Component(object f) : base(f)
            {
                Nodes = new Cqsf();
            }
            
            public override vAxE Hj2B()
            {
                return CurrentBounds;
            }
            
            public override void ej2E(vAxE f)
            {
                CurrentBounds = f;
            }
            
            public override bool ar()
            {
                return true;
            }
            
            public override bool ap()
            {
                return false;
            }
            
            public virtual void UpdateBounds(LqyC graph)
            {
                // OriginalBounds is taken only on the first call; later calls refresh
                // CurrentBounds alone.
                DqDb box = VlAI.slVu(graph, Nodes.iqsw());
                CurrentBounds = new vAxE(box.X, box.Y, box.Aj2A, box.Vj2V);
                if (OriginalBounds == null)
                    OriginalBounds = CurrentBounds;
            }
        }
        
        /// <summary>
        /// Per-component node counts from one Ojo4 callback plus four Border items for the
        /// rectangle; the counts decide which components AddConstraints keeps inside it.
        /// </summary>
        private class Region
        {
            internal int[] Counts;
            internal ConstrainedComponentLayouter.Border Left;
            internal ConstrainedComponentLayouter.Border Right;
            internal ConstrainedComponentLayouter.Border Top;
            internal ConstrainedComponentLayouter.Border Bottom;
            private readonly ConstrainedComponentLayouter owner;
            
            internal Region(ConstrainedComponentLayouter owner, Cqsf nodes, double x, double y, double width, double height)
            {
                this.owner = owner;
                // Both owner.components and owner.solver must exist when a Region is built, as
                // both are used here.
                Counts = new int[this.owner.components.Length];
                Left = new ConstrainedComponentLayouter.Border(null);
                Right = new ConstrainedComponentLayouter.Border(null);
                Top = new ConstrainedComponentLayouter.Border(null);
                Bottom = new ConstrainedComponentLayouter.Border(null);
                gqJh cursor = nodes.iqsw();
                while (cursor.vj5N())
                {
                    rAp6 node = cursor.qjnJ;
                    Counts[this.owner.componentIndex.GetInt((object)node)]++;
                    cursor.fj57();
                }
                // Left and Right carry only an x value and Top and Bottom only a y value; the
                // other coordinate of each stays zero.
                Left.PositionX = x;
                Right.PositionX = x + width;
                Top.PositionY = y;
                Bottom.PositionY = y + height;
                // Borders join the solver at construction, before ApplyLayout calls solver.i.
                this.owner.solver.BjeZ(Left);
                this.owner.solver.BjeZ(Right);
                this.owner.solver.BjeZ(Top);
                this.owner.solver.BjeZ(Bottom);
            }
            
            public virtual int GetCount(int componentNumber)
            {
                return Counts[componentNumber];
            }
            
            /// <summary>
            /// Ties opposite Borders at their current distance, then keeps every component with a
            /// positive count between them and merges those components into one UnionFind set.
            /// Example: x 10 and width 50 give Left 10 and Right 60, so the first call passes 60 -
            /// 10 = 50.
            /// </summary>
            public virtual void AddConstraints()
            {
                owner.solver.a(Wrap((object)Left), Wrap((object)Right), (sbyte)0, Right.PositionX - Left.PositionX);
                owner.solver.a(Wrap((object)Top), Wrap((object)Bottom), (sbyte)1, Bottom.PositionY - Top.PositionY);
                ConstrainedComponentLayouter.Component previous = null;
                for (int i = 0;i < Counts.Length;i++)
                {
                    if (Counts[i] <= 0)
                        continue;
                    lqaY single = new lqaY();
                    single.a((object)owner.components[i]);
                    ConstrainInside(single);
                    if (previous != null)
                        owner.unionFind.Union(previous.Index, i);
                    previous = owner.components[i];
                }
            }
            
            /// <summary>
            /// Four constraints with zero as last argument: Left then items and items then Right
            /// with tag 0, Top then items and items then Bottom with tag 1.
            /// </summary>
            private void ConstrainInside(lqaY items)
            {
                owner.solver.a(Wrap((object)Left), items, (sbyte)0, 0d);
                owner.solver.a(items, Wrap((object)Right), (sbyte)0, 0d);
                owner.solver.a(Wrap((object)Top), items, (sbyte)1, 0d);
                owner.solver.a(items, Wrap((object)Bottom), (sbyte)1, 0d);
            }
            
            /// <summary>
            /// solver.a takes lists on both sides, so a single Border is wrapped.
            /// </summary>
            private lqaY Wrap(object item)
            {
                lqaY list = new lqaY();
                list.a(item);
                return list;
            }
            
            /// <summary>
            /// AssignComponentsToRegions uses this to zero counts of components kept in another
            /// Region.
            /// </summary>
            public virtual void SetCount(int componentNumber, int count)
            {
                Counts[componentNumber] = count;
            }
        }
        
        /// <summary>
        /// Zero-size solver item at (PositionX, PositionY); ej2E copies BAxN and cAx7 back, and ap
        /// returns true where Component returns false.
        /// </summary>
        private class Border : mA3b
        {
            internal double PositionX;
            internal double PositionY;
            
            internal Border(object f) : base(f)
            {
            }
            
            public override vAxE Hj2B()
            {
                return new vAxE(PositionX, PositionY, 0d, 0d);
            }
            
            public override bool ap()
            {
                return true;
            }
            
            public override void ej2E(vAxE f)
            {
                PositionX = f.BAxN;
                PositionY = f.cAx7;
            }
            
            /// <summary>
            /// A fixed 100000, while Component keeps the base value.
            /// </summary>
            public override double jj2v()
            {
                return 100000d;
            }
        }
        
        /// <summary>
        /// Disjoint sets over component indices with -1 marking a root; there is no path
        /// compression or ranking, so Find walks the whole parent chain recursively.
        /// </summary>
        private class UnionFind
        {
            internal int[] Parents;
            internal int Size;
            private readonly ConstrainedComponentLayouter owner;
            
            internal UnionFind(ConstrainedComponentLayouter owner, int size)
            {
                this.owner = owner;
                Reset(size);
            }
            
            public virtual void Reset(int size)
            {
                Size = size;
                Parents = new int[Size];
                for (int i = 0;i < size;i++)
                    Parents[i] = -1;
            }
            
            public virtual int Find(int element)
            {
                if (Parents[element] == -1)
                    return element;
                return Find(Parents[element]);
            }
            
            /// <summary>
            /// The first root is hung under the second; repeating a union of the same pair changes
            /// nothing.
            /// </summary>
            public virtual void Union(int first, int second)
            {
                int firstRoot = Find(first);
                int secondRoot = Find(second);
                if (firstRoot != secondRoot)
                    Parents[firstRoot] = secondRoot;
            }
            
            /// <summary>
            /// Buckets components by root and returns the buckets in ascending root index, each set
            /// once; it reads owner.components, so it must run after ApplyLayout filled that array.
            /// </summary>
            public virtual lqaY GetGroups()
            {
                lqaY[] byRoot = new lqaY[Size];
                for (int i = 0;i < Size;i++)
                {
                    int root = Find(i);
                    if (byRoot[root] == null)
                        byRoot[root] = new lqaY();
                    byRoot[root].a((object)owner.components[i]);
                }
                lqaY groups = new lqaY();
                for (int i = 0;i < Size;i++)
                {
                    if (byRoot[i] != null)
                        groups.a((object)byRoot[i]);
                }
                return groups;
            }
        }
    }
}
