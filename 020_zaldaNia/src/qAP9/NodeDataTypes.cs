/*
 * Attaches layout data to graph nodes through a family of nested record types. Each record reports
 * a HierarchicNodeType through Vjgk and may also hold an edge, a group node, a list of edge cells,
 * side insets or a weight. Every nested type except WrappedNodeData derives from NodeDataBase.
 * NodeDataBase stores the layer, position, swimlane, group and original node, and gives defaults
 * that return null or 0, or throw NotSupportedException, for edge-related members, so only
 * subtypes holding that data answer them. WrappedNodeData forwards most queries and layer or
 * position updates to another record, but reports itself as Label and keeps its own side insets.
 * Edge-cell lists are created on the first n(edge) call, so readers treat a null list as empty.
 */
namespace qAP9
{
    using System;

    using zaldaNia.Algorithms;

    internal class NodeDataTypes
    {
        /// <summary>
        /// The private constructor keeps the outer class from being instantiated elsewhere; it only
        /// groups the nested types.
        /// </summary>
        private NodeDataTypes()
        {
        }

        /// <summary>Internal base class for all connection types</summary>
        internal abstract class NodeDataBase : xq33, oVhv
        {
            /// <summary>
            /// Set through sj2T; JjgX dereferences it, so a layer must be assigned before JjgX is
            /// called on a base-derived record.
            /// </summary>
            internal UVhs layer;

            /// <summary>
            /// Defaults to 0 until Kj26 assigns a slot; GjgK returns it unchanged.
            /// </summary>
            internal int position;

            /// <summary>
            /// Null for every synthetic subtype here, since all of them except TypedNodeData and
            /// NormalNodeData pass null to this constructor.
            /// </summary>
            internal readonly llfP originalNode;

            internal NlyK swimlane;

            /// <summary>
            /// Written by fjbI and read by kjge; PortNodeData, ConstrainedNodeData and
            /// SequenceDummyNodeData fill it from their constructors.
            /// </summary>
            internal rAp6 groupNode;

            internal NodeDataBase(llfP originalNode, NlyK swimlane)
            {
                this.originalNode = originalNode;

                this.swimlane = swimlane;
            }

            /// <summary>
            /// The shared default descriptor; TypedNodeData and NormalNodeData return their own
            /// stored descriptor instead.
            /// </summary>
            public virtual object gjgs()
            {
                return Rl8D.hlI2.YlIb;
            }

            public NlyK qjgI()
            {
                return this.swimlane;
            }

            public llfP UjgD()
            {
                return this.originalNode;
            }

            public abstract HierarchicNodeType Vjgk();

            /// <summary>
            /// Throws unless a subtype holds an edge, so callers must know the node type before
            /// asking for it.
            /// </summary>
            public virtual Edge Yjgo()
            {
                throw new System.NotSupportedException();
            }

            /// <summary>
            /// Like Yjgo, throws for types that carry no separate group reference.
            /// </summary>
            public virtual rAp6 ujgg()
            {
                throw new System.NotSupportedException();
            }

            /// <summary>
            /// Returns the index that the assigned layer reports through jjg4, not a value stored
            /// on the record.
            /// </summary>
            public virtual int JjgX()
            {
                return this.layer.jjg4();
            }

            /// <summary>
            /// Null for every type here; WrappedNodeData passes the call to its inner record.
            /// </summary>
            public virtual rAp6 Cjgr()
            {
                return null;
            }

            public virtual int GjgK()
            {
                return this.position;
            }

            public virtual void sj2T(UVhs layer)
            {
                this.layer = layer;
            }

            public virtual void Kj26(int position)
            {
                this.position = position;
            }

            public virtual TVhJ HjgL()
            {
                return null;
            }

            public virtual object Jjgd()
            {
                return null;
            }

            public virtual rAp6 kjge()
            {
                return this.groupNode;
            }

            public virtual void fjbI(rAp6 group)
            {
                this.groupNode = group;
            }

            public virtual HhGx ljgM()
            {
                return null;
            }

            /// <summary>
            /// Types without an edge-cell list refuse new edges by throwing.
            /// </summary>
            public virtual HhGx n(Edge edge)
            {
                throw new System.NotSupportedException();
            }

            public virtual void cjdR(HhGx cell)
            {
                throw new System.NotSupportedException();
            }

            /// <summary>
            /// Count of edge cells; 0 for types that keep no list.
            /// </summary>
            public virtual int DjgN()
            {
                return 0;
            }

            /// <summary>
            /// Read-only lookup: returns null when qjgb has never computed insets for this side,
            /// and never creates them.
            /// </summary>
            public virtual zh1E ejg2(int side)
            {
                return null;
            }

            /// <summary>
            /// Only NormalNodeData and WrappedNodeData compute insets; every other type throws
            /// here.
            /// </summary>
            public virtual zh1E qjgb(int side, eAYX spacing)
            {
                throw new System.NotSupportedException();
            }

            /// <summary>This method indicates that the swimlane that the node is contained in has been changed.</summary>
            public virtual void GjMK(NlyK swimlane)
            {
                this.swimlane = swimlane;
            }

            /// <summary>
            /// Default weight for types that keep none.
            /// </summary>
            public virtual Wlql p()
            {
                return Wlql.Alqj;
            }
        }

        internal class TypedNodeData : NodeDataBase, xq33, oVhv
        {
            /// <summary>
            /// Vjgk casts this value straight to HierarchicNodeType, so it must match a member of
            /// that enum.
            /// </summary>
            internal readonly sbyte type;

            internal readonly Rl8D.hlI2 descriptor;

            internal TypedNodeData(sbyte type, llfP originalNode, NlyK swimlane, Rl8D.hlI2 descriptor)
                : base(originalNode, swimlane)
            {
                this.type = type;

                // A null descriptor falls back to the same default that the base class reports.
                this.descriptor = descriptor != null ? descriptor : Rl8D.hlI2.YlIb;
            }

            public override object gjgs()
            {
                return this.descriptor;
            }

            public override HierarchicNodeType Vjgk()
            {
                return (HierarchicNodeType)this.type;
            }
        }

        internal class NormalNodeData : NodeDataBase, xq33, oVhv
        {
            /// <summary>
            /// Created on the first call to n and left null until then, so the readers below check
            /// for null.
            /// </summary>
            internal qqOh edgeCells;

            /// <summary>
            /// Four-slot cache indexed by side 0 to 3 and filled on demand by qjgb.
            /// </summary>
            internal zh1E[] sideInsets;

            internal readonly Rl8D.hlI2 descriptor;

            /// <summary>
            /// Unlike the readonly weights of other types, this one can be replaced through
            /// SetWeight.
            /// </summary>
            internal Wlql weight;

            internal NormalNodeData(llfP originalNode, NlyK swimlane, Rl8D.hlI2 descriptor, Wlql weight)
                : base(originalNode, swimlane)
            {
                this.descriptor = descriptor != null ? descriptor : Rl8D.hlI2.YlIb;

                this.weight = weight;
            }

            public override object gjgs()
            {
                return this.descriptor;
            }

            public override HierarchicNodeType Vjgk()
            {
                return HierarchicNodeType.Normal;
            }

            /// <summary>
            /// First cell (kqOD) of the list, or null when no edge was ever added.
            /// </summary>
            public override HhGx ljgM()
            {
                if (this.edgeCells == null)
                {
                    return null;
                }

                return this.edgeCells.kqOD;
            }

            /// <summary>
            /// Creates the list on first use, hands the edge to XqOG and returns the cell it
            /// yields.
            /// </summary>
            public override HhGx n(Edge edge)
            {
                if (this.edgeCells == null)
                {
                    this.edgeCells = new qqOh();
                }

                return this.edgeCells.XqOG(edge);
            }

            /// <summary>
            /// Unlike the port and constrained types, the list is kept here after a removal even
            /// when kqOp would report true.
            /// </summary>
            public override void cjdR(HhGx cell)
            {
                this.edgeCells.WqOM(cell);
            }

            public override int DjgN()
            {
                if (this.edgeCells == null)
                {
                    return 0;
                }

                return this.edgeCells.Count;
            }

            /// <summary>
            /// Builds each side's insets once from spacing and caches them. For example, side 1
            /// with Vj2V = 5 and Aj2A = 3 yields zh1E(0.0, 5, 3). Later calls return the cached
            /// value even when given a different spacing, so only the first call per side counts. A
            /// side outside 0 to 3 throws IndexOutOfRangeException.
            /// </summary>
            public override zh1E qjgb(int side, eAYX spacing)
            {
                if (this.sideInsets == null)
                {
                    this.sideInsets = new zh1E[4];
                }

                if (this.sideInsets[side] == null)
                {
                    switch (side)
                    {
                        case 0:
                            this.sideInsets[side] = new zh1E(0.0, spacing.Aj2A, 0.0);
                            break;
                        case 1:
                            this.sideInsets[side] = new zh1E(0.0, spacing.Vj2V, spacing.Aj2A);
                            break;
                        case 2:
                            this.sideInsets[side] = new zh1E(0.0, spacing.Aj2A, spacing.Vj2V);
                            break;
                        case 3:
                            this.sideInsets[side] = new zh1E(0.0, spacing.Vj2V, 0.0);
                            break;
                    }
                }

                return this.sideInsets[side];
            }

            /// <summary>
            /// Returns the insets cached by qjgb, or null when none exist yet for that side.
            /// </summary>
            public override zh1E ejg2(int side)
            {
                if (this.sideInsets == null)
                {
                    return null;
                }

                return this.sideInsets[side];
            }

            public override Wlql p()
            {
                return this.weight;
            }

            /// <summary>
            /// Replaces the weight that p returns from then on.
            /// </summary>
            public virtual void SetWeight(Wlql weight)
            {
                this.weight = weight;
            }
        }

        internal class SourceGroupNodeData : NodeDataBase, xq33, oVhv
        {
            /// <summary>
            /// Returned by ujgg; the base constructor gets no original node, because this record
            /// stands for an edge-group endpoint.
            /// </summary>
            internal rAp6 group;

            internal Edge edge;

            internal SourceGroupNodeData(rAp6 group, Edge edge, NlyK swimlane)
                : base(null, swimlane)
            {
                this.group = group;

                this.edge = edge;
            }

            public override HierarchicNodeType Vjgk()
            {
                return HierarchicNodeType.SourceGroup;
            }

            public override rAp6 ujgg()
            {
                return this.group;
            }

            public override Edge Yjgo()
            {
                return this.edge;
            }
        }

        /// <summary>
        /// Stands for a bend along an edge; it keeps only that edge and inherits the throwing
        /// defaults for edge cells and insets.
        /// </summary>
        internal class BendNodeData : NodeDataBase
        {
            private Edge edge;

            internal BendNodeData(Edge edge, NlyK swimlane)
                : base(null, swimlane)
            {
                this.edge = edge;
            }

            public override Edge Yjgo()
            {
                return this.edge;
            }

            public override HierarchicNodeType Vjgk()
            {
                return HierarchicNodeType.Bend;
            }

            /// <summary>
            /// Always null for bends, whereas PortGroupNodeData returns its live list.
            /// </summary>
            public virtual qqOh GetEdgeList()
            {
                return null;
            }
        }

        /// <summary>
        /// Holds one edge plus a lazily built edge-cell list that is dropped again when emptied,
        /// and a free flag.
        /// </summary>
        internal class PortGroupNodeData : NodeDataBase
        {
            private Edge edge;

            private qqOh edgeCells;

            /// <summary>
            /// Opaque value that is only stored and returned; it starts at 0.
            /// </summary>
            private sbyte flag;

            internal PortGroupNodeData(Edge edge, NlyK swimlane)
                : base(null, swimlane)
            {
                this.edge = edge;
            }

            public override Edge Yjgo()
            {
                return this.edge;
            }

            public override HierarchicNodeType Vjgk()
            {
                return HierarchicNodeType.PortGroup;
            }

            public virtual sbyte GetFlag()
            {
                return this.flag;
            }

            public virtual void SetFlag(sbyte flag)
            {
                this.flag = flag;
            }

            public override HhGx ljgM()
            {
                if (this.edgeCells == null)
                {
                    return null;
                }

                return this.edgeCells.kqOD;
            }

            public override HhGx n(Edge edge)
            {
                if (this.edgeCells == null)
                {
                    this.edgeCells = new qqOh();
                }

                return this.edgeCells.XqOG(edge);
            }

            /// <summary>
            /// Does nothing when no list exists. After removing the cell, the list is reset to null
            /// when kqOp reports true, so DjgN returns 0 again and the next n call starts a fresh
            /// list.
            /// </summary>
            public override void cjdR(HhGx cell)
            {
                if (this.edgeCells != null)
                {
                    this.edgeCells.Remove(cell);
                    if (this.edgeCells.kqOp())
                    {
                        this.edgeCells = null;
                    }
                }
            }

            public override int DjgN()
            {
                if (this.edgeCells == null)
                {
                    return 0;
                }

                return this.edgeCells.Count;
            }

            /// <summary>
            /// Hands out the live list itself, or null when no edges are attached.
            /// </summary>
            public virtual qqOh GetEdgeList()
            {
                return this.edgeCells;
            }
        }

        /// <summary>
        /// Puts a Label-typed view over another record. Layer, position and edge-cell calls reach
        /// the inner record, so both share that state, while descriptor, weight, original node and
        /// side insets are the wrapper's own.
        /// </summary>
        internal sealed class WrappedNodeData : xq33, oVhv
        {
            internal readonly oVhv inner;

            /// <summary>
            /// Kept apart from the inner record's insets, so the wrapper and the inner record may
            /// report different values.
            /// </summary>
            internal zh1E[] sideInsets;

            internal WrappedNodeData(oVhv inner)
            {
                this.inner = inner;
            }

            /// <summary>
            /// Returns the default descriptor even when the inner record has its own.
            /// </summary>
            public object gjgs()
            {
                return Rl8D.hlI2.YlIb;
            }

            public NlyK qjgI()
            {
                return this.inner.qjgI();
            }

            /// <summary>
            /// Reports no original node, even when the inner record has one.
            /// </summary>
            public llfP UjgD()
            {
                return null;
            }

            /// <summary>This method returns the original node connection, that means it removes the proxy above.</summary>
            public oVhv GetInner()
            {
                return this.inner;
            }

            /// <summary>
            /// Casts the inner record to xq33, so the inner record must implement it or the call
            /// throws InvalidCastException.
            /// </summary>
            public HhGx n(Edge edge)
            {
                return ((xq33)this.inner).n(edge);
            }

            public void cjdR(HhGx cell)
            {
                ((xq33)this.inner).cjdR(cell);
            }

            /// <summary>
            /// Default weight, not the inner record's weight.
            /// </summary>
            public Wlql p()
            {
                return Wlql.Alqj;
            }

            public zh1E qjgb(int side, eAYX spacing)
            {
                if (this.sideInsets == null)
                {
                    this.sideInsets = new zh1E[4];
                }

                if (this.sideInsets[side] == null)
                {
                    switch (side)
                    {
                        case 0:
                            this.sideInsets[side] = new zh1E(0.0, spacing.Aj2A, 0.0);
                            break;
                        case 1:
                            this.sideInsets[side] = new zh1E(0.0, spacing.Vj2V, spacing.Aj2A);
                            break;
                        case 2:
                            this.sideInsets[side] = new zh1E(0.0, spacing.Aj2A, spacing.Vj2V);
                            break;
                        case 3:
                            this.sideInsets[side] = new zh1E(0.0, spacing.Vj2V, 0.0);
                            break;
                    }
                }

                return this.sideInsets[side];
            }

            public zh1E ejg2(int side)
            {
                if (this.sideInsets == null)
                {
                    return null;
                }

                return this.sideInsets[side];
            }

            public Edge Yjgo()
            {
                return this.inner.Yjgo();
            }

            public rAp6 ujgg()
            {
                return this.inner.ujgg();
            }

            public HhGx ljgM()
            {
                return this.inner.ljgM();
            }

            public object Jjgd()
            {
                return this.inner.Jjgd();
            }

            public rAp6 kjge()
            {
                return this.inner.kjge();
            }

            /// <summary>
            /// The group can only be read, through the inner record; setting it always throws.
            /// </summary>
            public void fjbI(rAp6 group)
            {
                throw new System.NotSupportedException("group cannot be set");
            }

            public TVhJ HjgL()
            {
                return this.inner.HjgL();
            }

            public int JjgX()
            {
                return this.inner.JjgX();
            }

            public rAp6 Cjgr()
            {
                return this.inner.Cjgr();
            }

            public int GjgK()
            {
                return this.inner.GjgK();
            }

            /// <summary>
            /// Always Label, whatever type the inner record reports.
            /// </summary>
            public HierarchicNodeType Vjgk()
            {
                return HierarchicNodeType.Label;
            }

            public int DjgN()
            {
                return this.inner.DjgN();
            }

            /// <summary>
            /// Forwarded, so moving the wrapper to another layer also moves the inner record.
            /// </summary>
            public void sj2T(UVhs layer)
            {
                ((xq33)this.inner).sj2T(layer);
            }

            public void Kj26(int position)
            {
                ((xq33)this.inner).Kj26(position);
            }

            /// <summary>Not supported operation: this method can not be called, because it throws an exception. Because
            /// the swimlane should not be able to be changed.</summary>
            public void GjMK(NlyK swimlane)
            {
                throw new System.NotSupportedException("swimlane cannot be set");
            }
        }

        /// <summary>
        /// Typed record whose Vjgk casts the fixed value 11 to HierarchicNodeType. It carries no
        /// original node, uses the default descriptor, and stores the bundled edges with two
        /// distances.
        /// </summary>
        internal class EdgeBundleNodeData : TypedNodeData
        {
            internal readonly Edge[] edges;

            internal readonly double secondDistance;

            internal readonly double firstDistance;

            internal EdgeBundleNodeData(double firstDistance, double secondDistance, Edge[] edges, NlyK swimlane)
                : base(11, null, swimlane, null)
            {
                this.edges = edges;

                this.secondDistance = secondDistance;

                this.firstDistance = firstDistance;
            }
        }

        /// <summary>
        /// Port record tied to one edge and one group, with its own edge-cell list; its type starts
        /// as 15 and SetSecondaryType switches it to 16.
        /// </summary>
        internal class PortNodeData : NodeDataBase
        {
            internal qqOh edgeCells;

            private readonly rAp6 group;

            private readonly Edge edge;

            public override HhGx ljgM()
            {
                if (this.edgeCells == null)
                {
                    return null;
                }

                return this.edgeCells.kqOD;
            }

            public override HhGx n(Edge edge)
            {
                if (this.edgeCells == null)
                {
                    this.edgeCells = new qqOh();
                }

                return this.edgeCells.XqOG(edge);
            }

            /// <summary>
            /// Expects a list to exist, then drops it to null once kqOp reports true, so DjgN falls
            /// back to 0.
            /// </summary>
            public override void cjdR(HhGx cell)
            {
                this.edgeCells.WqOM(cell);

                if (this.edgeCells.kqOp())
                {
                    this.edgeCells = null;
                }
            }

            public override int DjgN()
            {
                if (this.edgeCells == null)
                {
                    return 0;
                }

                return this.edgeCells.Count;
            }

            /// <summary>
            /// Cast to HierarchicNodeType by Vjgk; only SetSecondaryType changes it.
            /// </summary>
            private sbyte type = 15;

            /// <summary>
            /// Calls fjbI and sj2T so that the group and layer are set at construction. The group
            /// is also kept in a readonly field, so ujgg stays fixed even if fjbI is called later.
            /// </summary>
            internal PortNodeData(NlyK swimlane, rAp6 group, UVhs layer, Edge edge)
                : base(null, swimlane)
            {
                this.group = group;

                this.edge = edge;

                this.fjbI(group);

                this.sj2T(layer);
            }

            internal virtual void SetSecondaryType()
            {
                this.type = 16;
            }

            public override Edge Yjgo()
            {
                return this.edge;
            }

            public override rAp6 ujgg()
            {
                return this.group;
            }

            public override HierarchicNodeType Vjgk()
            {
                return (HierarchicNodeType)this.type;
            }
        }

        /// <summary>
        /// Record whose type is given by the caller and whose weight is cut down from the caller's
        /// weight according to that type.
        /// </summary>
        internal class ConstrainedNodeData : NodeDataBase, xq33, oVhv
        {
            internal sbyte type;

            private qqOh edgeCells;

            private readonly Wlql weight;

            internal ConstrainedNodeData(NlyK swimlane, rAp6 group, UVhs layer, sbyte type, Wlql weight)
                : base(null, swimlane)
            {
                this.type = type;

                // Runs after type is assigned, because CreateWeight chooses its branch from it.
                this.weight = CreateWeight(weight, this.type);

                this.fjbI(group);

                this.sj2T(layer);
            }

            /// <summary>
            /// Type 12 keeps only plqu, as the second component, and type 13 keeps only ilqO, as
            /// the fourth, with the other components set to 0.0. Any other type gives null, and p
            /// then returns null. The passed weight must be non-null for types 12 and 13.
            /// </summary>
            private static Wlql CreateWeight(Wlql weight, sbyte type)
            {
                if (type == 12)
                {
                    return Wlql.Create(0.0, weight.plqu, 0.0, 0.0);
                }

                if (type == 13)
                {
                    return Wlql.Create(0.0, 0.0, 0.0, weight.ilqO);
                }

                return null;
            }

            public override HierarchicNodeType Vjgk()
            {
                return (HierarchicNodeType)this.type;
            }

            /// <summary>
            /// Reads the group through kjge, so unlike PortNodeData it follows later fjbI calls.
            /// </summary>
            public override rAp6 ujgg()
            {
                return this.kjge();
            }

            public override HhGx ljgM()
            {
                if (this.edgeCells == null)
                {
                    return null;
                }

                return this.edgeCells.kqOD;
            }

            public override HhGx n(Edge edge)
            {
                if (this.edgeCells == null)
                {
                    this.edgeCells = new qqOh();
                }

                return this.edgeCells.XqOG(edge);
            }

            public override void cjdR(HhGx cell)
            {
                this.edgeCells.WqOM(cell);

                if (this.edgeCells.kqOp())
                {
                    this.edgeCells = null;
                }
            }

            public override int DjgN()
            {
                if (this.edgeCells == null)
                {
                    return 0;
                }

                return this.edgeCells.Count;
            }

            public override Wlql p()
            {
                return this.weight;
            }
        }

        internal class TargetGroupNodeData : NodeDataBase, xq33, oVhv
        {
            internal rAp6 group;

            internal Edge edge;

            internal TargetGroupNodeData(rAp6 group, Edge edge, NlyK swimlane)
                : base(null, swimlane)
            {
                this.group = group;

                this.edge = edge;
            }

            public override HierarchicNodeType Vjgk()
            {
                return HierarchicNodeType.TargetGroup;
            }

            public override rAp6 ujgg()
            {
                return this.group;
            }

            public override Edge Yjgo()
            {
                return this.edge;
            }
        }

        /// <summary>
        /// Connector record holding at most one edge cell; DjgN is therefore 0 or 1.
        /// </summary>
        internal class SourceConnectorNodeData : NodeDataBase, xq33, oVhv
        {
            internal HhGx cell;

            private rAp6 group;

            private Edge edge;

            internal SourceConnectorNodeData(Edge edge, rAp6 group, NlyK swimlane)
                : base(null, swimlane)
            {
                this.edge = edge;

                this.group = group;
            }

            public override HierarchicNodeType Vjgk()
            {
                return HierarchicNodeType.SourceConnector;
            }

            public override HhGx ljgM()
            {
                return this.cell;
            }

            /// <summary>
            /// The first call wraps the edge in a fresh one-element list and keeps only its cell;
            /// any later call throws, so a second edge cannot attach.
            /// </summary>
            public override HhGx n(Edge edge)
            {
                if (this.cell == null)
                {
                    this.cell = new qqOh().XqOG(edge);

                    return this.cell;
                }

                throw new System.NotSupportedException();
            }

            public override int DjgN()
            {
                return this.cell != null ? 1 : 0;
            }

            public override rAp6 ujgg()
            {
                return this.group;
            }

            public override Edge Yjgo()
            {
                return this.edge;
            }
        }

        /// <summary>
        /// Mirror of SourceConnectorNodeData with the TargetConnector type and the same one-cell
        /// limit.
        /// </summary>
        internal class TargetConnectorNodeData : NodeDataBase, xq33, oVhv
        {
            internal HhGx cell;

            private rAp6 group;

            private Edge edge;

            internal TargetConnectorNodeData(Edge edge, rAp6 group, NlyK swimlane)
                : base(null, swimlane)
            {
                this.edge = edge;

                this.group = group;
            }

            public override HierarchicNodeType Vjgk()
            {
                return HierarchicNodeType.TargetConnector;
            }

            public override HhGx ljgM()
            {
                return this.cell;
            }

            public override HhGx n(Edge edge)
            {
                if (this.cell == null)
                {
                    this.cell = new qqOh().XqOG(edge);

                    return this.cell;
                }

                throw new System.NotSupportedException();
            }

            public override int DjgN()
            {
                return this.cell != null ? 1 : 0;
            }

            public override rAp6 ujgg()
            {
                return this.group;
            }

            public override Edge Yjgo()
            {
                return this.edge;
            }
        }

        /// <summary>
        /// Builds its edge-cell list eagerly in the constructor, so its methods skip the null
        /// checks the lazy types need.
        /// </summary>
        internal class SuccessorNodeData : NodeDataBase, xq33, oVhv
        {
            private qqOh edgeCells;

            private Edge edge;

            internal SuccessorNodeData(Edge edge, NlyK swimlane)
                : base(null, swimlane)
            {
                this.edgeCells = new qqOh();

                this.edge = edge;
            }

            public override HierarchicNodeType Vjgk()
            {
                return HierarchicNodeType.Successor;
            }

            /// <summary>
            /// May still be null when no edge has been added, since the list exists but is empty.
            /// </summary>
            public override HhGx ljgM()
            {
                return this.edgeCells.kqOD;
            }

            public override HhGx n(Edge edge)
            {
                return this.edgeCells.XqOG(edge);
            }

            public override int DjgN()
            {
                return this.edgeCells.Count;
            }

            public override Edge Yjgo()
            {
                return this.edge;
            }
        }

        /// <summary>
        /// Carries an arbitrary object that only Jjgd exposes; the base types return null there.
        /// </summary>
        internal class SourceProxyNodeData : NodeDataBase
        {
            private object proxied;

            internal SourceProxyNodeData(object proxied, NlyK swimlane)
                : base(null, swimlane)
            {
                this.proxied = proxied;
            }

            public override object Jjgd()
            {
                return this.proxied;
            }

            public override HierarchicNodeType Vjgk()
            {
                return HierarchicNodeType.SourceProxy;
            }
        }

        internal class TargetProxyNodeData : NodeDataBase
        {
            private object proxied;

            internal TargetProxyNodeData(object proxied, NlyK swimlane)
                : base(null, swimlane)
            {
                this.proxied = proxied;
            }

            public override object Jjgd()
            {
                return this.proxied;
            }

            public override HierarchicNodeType Vjgk()
            {
                return HierarchicNodeType.TargetProxy;
            }
        }

        /// <summary>
        /// Holds only a group, set at construction, and a swimlane; every edge-related call uses
        /// the base defaults.
        /// </summary>
        internal class SequenceDummyNodeData : NodeDataBase
        {
            internal SequenceDummyNodeData(rAp6 group, NlyK swimlane)
                : base(null, swimlane)
            {
                this.fjbI(group);
            }

            public override HierarchicNodeType Vjgk()
            {
                return HierarchicNodeType.SequenceDummy;
            }
        }
    }
}
