/*
 * Presents a local graph that mirrors another graph. Membership checks and structural queries are
 * answered by the local nxtG in l3WU, while edits are forwarded either to the graphs reached
 * through M3W9 and z3W4.N0CQ() or to identifier-based methods on M3W9. Each creation method sets
 * one of five ItemCreatedHandler slots, runs the forwarded operation, clears the slot in a finally
 * block, and returns the item that the internal callbacks P3WM, U3W5, l3WB, Q3Wb or L3WR received
 * meanwhile. It throws if no item arrived. Labels, bends and ports without a one-to-one
 * counterpart are addressed by identifiers built from an owner identifier plus a position from
 * C3Wr or S3Wo. p0C3 and v0CV attach and detach the relays that pass view events to the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using zaldaNia.Geometry;
using zaldaNia.Utils;

namespace zxGs
{
	internal sealed class A3Wc : d3Wv
	{
		/// <summary>
		/// Signature of the one-shot capture callbacks; a create method assigns one only for the
		/// duration of its forwarded call.
		/// </summary>
		private delegate void ItemCreatedHandler<T>(T item) where T : GxZi;

		/// <summary>
		/// Wraps another M3PD so that, while x0ln reconnects one master edge, the request for that
		/// edge between the expected owners resolves to the chosen local ports instead of the
		/// fallback's answer.
		/// </summary>
		internal class I3Pk : M3PD
		{
			private readonly M3PD fallback;

			private readonly txO9 masterEdge;

			private readonly YxZ2 sourcePort;

			private readonly YxZ2 targetPort;

			public I3Pk(M3PD fallback, txO9 masterEdge, YxZ2 sourcePort, YxZ2 targetPort)
			{
				this.fallback = fallback;
				this.masterEdge = masterEdge;
				this.sourcePort = sourcePort;
				this.targetPort = targetPort;
			}

			/// <summary>
			/// The special case needs all three to match: the stored master edge, sourceNode equal
			/// to sourcePort.Owner and targetNode equal to targetPort.Owner. Any other edge or node
			/// pair, including the same edge with its ends swapped, goes to fallback unchanged.
			/// </summary>
			public txO9 D0Cj(i3Pm context, o3Ps state, txO9 edge, zaldaNia.Graph.INode sourceNode, bool sourceFlag, zaldaNia.Graph.INode targetNode, bool targetFlag)
			{
				if (edge == masterEdge && sourceNode == sourcePort.Owner && targetNode == targetPort.Owner)
				{
					return context.G0Cf(sourcePort, targetPort);
				}
				return fallback.D0Cj(context, state, edge, sourceNode, sourceFlag, targetNode, targetFlag);
			}

			/// <summary>
			/// Edge lists are handled entirely by the fallback; D0Cj is the only customized member.
			/// </summary>
			public void U0C8(M3Pn context, o3Ps state, txO9 edge, IList<txO9> edges)
			{
				fallback.U0C8(context, state, edge, edges);
			}

			public void X0Ca(M3Pn context, o3Ps state, txO9 edge, IList<txO9> edges)
			{
				fallback.X0Ca(context, state, edge, edges);
			}
		}

		/// <summary>
		/// Holds no state of its own: every property reads and writes graph.w0lk, so a change made
		/// through this object shows up in the wrapped graph's node defaults and the other way
		/// round.
		/// </summary>
		private sealed class NodeDefaults : n3E7
		{
			private readonly ox6I graph;

			public NodeDefaults(ox6I graph)
			{
				this.graph = graph;
			}

			public Fxkm Style
			{
				get
				{
					return graph.w0lk.Style;
				}
				set
				{
					graph.w0lk.Style = value;
				}
			}

			public Fxkm I0y5()
			{
				return graph.w0lk.I0y5();
			}

			public bool ShareStyleInstance
			{
				get
				{
					return graph.w0lk.ShareStyleInstance;
				}
				set
				{
					graph.w0lk.ShareStyleInstance = value;
				}
			}

			public e3EU Ports
			{
				get
				{
					return graph.w0lk.Ports;
				}
				set
				{
					graph.w0lk.Ports = value;
				}
			}

			public kxlL Labels
			{
				get
				{
					return graph.w0lk.Labels;
				}
				set
				{
					graph.w0lk.Labels = value;
				}
			}

			public SizeD Size
			{
				get
				{
					return graph.w0lk.Size;
				}
				set
				{
					// The new size is checked before writing; when D3EN.I3Ei reports it, the
					// setter throws and the underlying defaults keep their previous size.
					if (D3EN.I3Ei(value))
					{
						throw new ArgumentException("The size must not contain a NaN value.", "value");
					}
					graph.w0lk.Size = value;
				}
			}
		}

		/// <summary>
		/// Same passthrough as NodeDefaults but bound to graph.B0oo; CreateNodeCore reads its Size
		/// through y0o5() when a group node is created without a layout.
		/// </summary>
		private sealed class GroupNodeDefaults : n3E7
		{
			private readonly ox6I graph;

			public GroupNodeDefaults(ox6I graph)
			{
				this.graph = graph;
			}

			public Fxkm Style
			{
				get
				{
					return graph.B0oo.Style;
				}
				set
				{
					graph.B0oo.Style = value;
				}
			}

			public Fxkm I0y5()
			{
				return graph.B0oo.I0y5();
			}

			public bool ShareStyleInstance
			{
				get
				{
					return graph.B0oo.ShareStyleInstance;
				}
				set
				{
					graph.B0oo.ShareStyleInstance = value;
				}
			}

			public e3EU Ports
			{
				get
				{
					return graph.B0oo.Ports;
				}
				set
				{
					graph.B0oo.Ports = value;
				}
			}

			public kxlL Labels
			{
				get
				{
					return graph.B0oo.Labels;
				}
				set
				{
					graph.B0oo.Labels = value;
				}
			}

			public SizeD Size
			{
				get
				{
					return graph.B0oo.Size;
				}
				set
				{
					if (D3EN.I3Ei(value))
					{
						throw new ArgumentException("The size must not contain a NaN value.", "value");
					}
					graph.B0oo.Size = value;
				}
			}
		}

		/// <summary>
		/// Passthrough to graph.M0lp; unlike the node variants it has no Size property and
		/// therefore no NaN check.
		/// </summary>
		private sealed class EdgeDefaults : r3EJ
		{
			private readonly ox6I graph;

			public EdgeDefaults(ox6I graph)
			{
				this.graph = graph;
			}

			public bool ShareStyleInstance
			{
				get
				{
					return graph.M0lp.ShareStyleInstance;
				}
				set
				{
					graph.M0lp.ShareStyleInstance = value;
				}
			}

			public e3EU Ports
			{
				get
				{
					return graph.M0lp.Ports;
				}
				set
				{
					graph.M0lp.Ports = value;
				}
			}

			public kxlL Labels
			{
				get
				{
					return graph.M0lp.Labels;
				}
				set
				{
					graph.M0lp.Labels = value;
				}
			}

			public ExDs Style
			{
				get
				{
					return graph.M0lp.Style;
				}
				set
				{
					graph.M0lp.Style = value;
				}
			}

			public ExDs I0y5()
			{
				return graph.M0lp.I0y5();
			}
		}

		/// <summary>
		/// View object used to map local items to their counterparts (s0C1, N3cl), to report
		/// per-item state and to reach the master state through N0CQ().
		/// </summary>
		internal readonly e3E1 z3W4;

		/// <summary>
		/// State passed in at construction; its Q3g8 and g3gZ graphs receive forwarded edits, and
		/// its own methods take identifiers for items handled by id.
		/// </summary>
		internal readonly W3xJ M3W9;

		/// <summary>
		/// Capture slots are non-null only inside the try block of the matching create method, so a
		/// callback arriving at any other time is dropped by the null-conditional invoke.
		/// </summary>
		private ItemCreatedHandler<zaldaNia.Graph.INode> nodeCreated;

		private ItemCreatedHandler<txO9> edgeCreated;

		private ItemCreatedHandler<sxyv> labelCreated;

		private ItemCreatedHandler<YxZ2> portCreated;

		private ItemCreatedHandler<WxLX> bendCreated;

		/// <summary>
		/// Local item store: every BSo8 membership check and every hierarchy query in this class is
		/// answered from it, and it is also assigned to the base's t3PM.
		/// </summary>
		internal readonly nxtG l3WU;

		/// <summary>
		/// Cached z3gH reused across Lookup calls; set back to null whenever the master lookup
		/// yields nothing.
		/// </summary>
		private z3gH lookupAdapter;

		/// <summary>
		/// Replaceable through s0lT, I0o4 and J0lD; initially the passthrough objects created in
		/// the constructor.
		/// </summary>
		private n3E7 nodeDefaults;

		private n3E7 groupNodeDefaults;

		private r3EJ edgeDefaults;

		/// <summary>
		/// The base is built with null, and the fresh nxtG is then stored both in l3WU and in t3PM,
		/// so the base and this class share one instance. All three defaults objects wrap
		/// state.g3gZ.
		/// </summary>
		public A3Wc(e3E1 view, W3xJ state)
			: base((nxtG)null)
		{
			z3W4 = view;
			M3W9 = state;
			nodeDefaults = new NodeDefaults(state.g3gZ);
			groupNodeDefaults = new GroupNodeDefaults(state.g3gZ);
			edgeDefaults = new EdgeDefaults(state.g3gZ);
			t3PM = (l3WU = new nxtG());
		}

		public override void M0rw()
		{
			M3W9.g3gZ.M0rw();
		}

		/// <summary>
		/// Subscribes the five relays. v0CV can remove them because delegates made from the same
		/// method group on the same instance compare equal.
		/// </summary>
		internal override void p0C3(ox6I graph)
		{
			z3W4.a(OnNodeEvent);
			z3W4.a(OnEdgeEvent);
			z3W4.a(OnLabelEvent);
			z3W4.a(OnPortEvent);
			l3WU.a0rC(OnBendEvent);
		}

		internal override void v0CV(ox6I graph)
		{
			z3W4.b(OnNodeEvent);
			z3W4.b(OnEdgeEvent);
			z3W4.b(OnLabelEvent);
			z3W4.b(OnPortEvent);
			l3WU.C0rq(OnBendEvent);
		}

		/// <summary>
		/// Each relay drops the sender and hands the event arguments to the matching base handler.
		/// </summary>
		private void OnPortEvent(object sender, vxXj<YxZ2> args)
		{
			u0QG(args);
		}

		private void OnLabelEvent(object sender, vxXj<sxyv> args)
		{
			T05W(args);
		}

		private void OnBendEvent(object sender, vxXj<WxLX> args)
		{
			X0QM(args);
		}

		private void OnEdgeEvent(object sender, vxXj<txO9> args)
		{
			P0CE(args);
		}

		private void OnNodeEvent(object sender, vxXj<zaldaNia.Graph.INode> args)
		{
			P0CP(args);
		}

		/// <summary>
		/// The setters replace the defaults object wholesale; a replacement no longer passes
		/// through to the wrapped graph unless it does so itself.
		/// </summary>
		[SpecialName]
		public override n3E7 R0lA()
		{
			return nodeDefaults;
		}

		[SpecialName]
		public override void s0lT(n3E7 value)
		{
			nodeDefaults = value;
		}

		[SpecialName]
		public override n3E7 y0o5()
		{
			return groupNodeDefaults;
		}

		[SpecialName]
		public override void I0o4(n3E7 value)
		{
			groupNodeDefaults = value;
		}

		[SpecialName]
		public override r3EJ j0lX()
		{
			return edgeDefaults;
		}

		[SpecialName]
		public override void J0lD(r3EJ value)
		{
			edgeDefaults = value;
		}

		/// <summary>
		/// Only PxX7 is handled specially: the master's PxX7 is wrapped in one reusable z3gH whose
		/// R3g1 is refreshed on each request. Every other type goes to l3WU.
		/// </summary>
		public override object Lookup(Type type)
		{
			if (type == typeof(PxX7))
			{
				PxX7 masterResult = z3W4.N0CQ().Q3g8.Lookup(typeof(PxX7)) as PxX7;
				// When the master has no PxX7, none is offered here either. The cached adapter is
				// also dropped, so the next successful lookup builds a new one.
				if (masterResult == null)
				{
					lookupAdapter = null;
					return null;
				}
				if (lookupAdapter == null)
				{
					lookupAdapter = new z3gH(masterResult, this);
				}
				else
				{
					lookupAdapter.R3g1 = masterResult;
				}
				return lookupAdapter;
			}
			return l3WU.Lookup(type);
		}

		/// <summary>
		/// Throws when z3W4.D0CU() reports true; CreateNodeCore calls it after defaults are
		/// resolved and before anything is forwarded.
		/// </summary>
		private void EnsureViewValid()
		{
			if (z3W4.D0CU())
			{
				throw new InvalidOperationException("The current view is not valid, the local root is not alive!");
			}
		}

		/// <summary>
		/// Rectangle-only overload: wraps the layout as nullable and creates an ordinary node with
		/// a null parent.
		/// </summary>
		public override zaldaNia.Graph.INode ASoV(RectD layout, Fxkm style = null, object tag = null)
		{
			RectD? nullableLayout = layout;
			return ASoV((zaldaNia.Graph.INode)null, nullableLayout, style, tag);
		}

		public override zaldaNia.Graph.INode ASoV(zaldaNia.Graph.INode parent = null, RectD? layout = null, Fxkm style = null, object tag = null)
		{
			return CreateNodeCore(parent, layout, style, tag, false);
		}

		public override zaldaNia.Graph.INode N0or(zaldaNia.Graph.INode parent = null, RectD? layout = null, Fxkm style = null, object tag = null)
		{
			return CreateNodeCore(parent, layout, style, tag, true);
		}

		/// <summary>
		/// Validates, fills in defaults, creates the node in g3gZ, and returns the local node
		/// reported back through nodeCreated. A parent that is not in l3WU throws before anything
		/// changes.
		/// </summary>
		private zaldaNia.Graph.INode CreateNodeCore(zaldaNia.Graph.INode parent, RectD? layout, Fxkm style, object tag, bool group)
		{
			if (parent != null && !l3WU.BSo8(parent))
			{
				throw new ArgumentException("Parent is not in the graph", "parent");
			}
			// A missing layout becomes a rectangle at the origin. Group nodes take the group
			// defaults' size and other nodes take w0lk.Size. Example: a group default size of
			// 100x60 gives rect (0, 0, 100, 60).
			if (!layout.HasValue)
			{
				SizeD size = y0o5().Size;
				RectD value = (group ? new RectD(0.0, 0.0, size.Width, size.Height) : new RectD(PointD.Origin, ((ox6I)this).w0lk.Size));
				layout = value;
			}
			if (style == null)
			{
				style = (group ? zxzq.yxzU(this) : Xx6i.Uxvl(this));
			}
			EnsureViewValid();
			zaldaNia.Graph.INode createdNode = null;
			k3gA undoUnit = null;
			try
			{
				nodeCreated = delegate(zaldaNia.Graph.INode node)
				{
					createdNode = node;
				};
				// Undo bundling happens only when c3xy is set; q0qE runs on the unit in the
				// finally block even when creation throws.
				if (z3W4.c3xy != null)
				{
					IList<zaldaNia.Graph.INode> children = zxzq.yxzO(M3W9.Q3g8).mxzo(z3W4.c3xy);
					undoUnit = Xx6i.lx6n<zaldaNia.Graph.INode>(z3W4.v3x0.Q3g8, nxTn.d("CreateNode.UndoName"), nxTn.d("CreateNode.RedoName"), children, null);
				}
				// The forwarded parent is N3cl of the local parent, or c3xy when no parent was
				// given.
				zaldaNia.Graph.INode masterParent = ((parent != null) ? z3W4.N3cl(parent) : z3W4.c3xy);
				if (group)
				{
					M3W9.g3gZ.N0or(masterParent, layout, style, tag);
				}
				else
				{
					M3W9.g3gZ.ASoV(masterParent, layout, style, tag);
				}
			}
			finally
			{
				// Cleared in finally so later node callbacks cannot write into this call's local
				// variable.
				nodeCreated = null;
				undoUnit?.q0qE();
			}
			// The forwarded call finished without P3WM delivering a node, so there is nothing
			// local to return.
			if (createdNode == null)
			{
				throw new Exception("No node created!");
			}
			return createdNode;
		}

		/// <summary>
		/// Dispatches on runtime type with node tested first; an item matching none of the five
		/// types is ignored without error.
		/// </summary>
		public override void Remove(GxZi item)
		{
			if (item is zaldaNia.Graph.INode)
			{
				RemoveNode((zaldaNia.Graph.INode)item);
			}
			else if (item is txO9)
			{
				RemoveEdge((txO9)item);
			}
			else if (item is WxLX)
			{
				RemoveBend((WxLX)item);
			}
			else if (item is YxZ2)
			{
				RemovePort((YxZ2)item);
			}
			else if (item is sxyv)
			{
				RemoveLabel((sxyv)item);
			}
		}

		/// <summary>
		/// Removal happens on the graph reached via N0CQ(). A node in l3WU for which p(node)
		/// returns null is left alone, and a node not in l3WU throws.
		/// </summary>
		private void RemoveNode(zaldaNia.Graph.INode node)
		{
			if (l3WU.BSo8(node))
			{
				e3E1.S3gp nodeState = z3W4.p(node);
				if (nodeState != null)
				{
					zaldaNia.Graph.INode masterNode = nodeState.s3gX;
					// When a() holds and the master node has children in g3gZ, the items Rxz5
					// yields for the master node are removed first, and the master node itself is
					// removed last.
					if (nodeState.a() && z3W4.N0CQ().g3gZ.j0jn(nodeState.s3gX).Count > 0)
					{
						foreach (zaldaNia.Graph.INode item in zxzq.yxzO(z3W4.N0CQ().Q3g8).Rxz5(nodeState.s3gX))
						{
							z3W4.N0CQ().Q3g8.Remove(item);
						}
					}
					z3W4.N0CQ().Q3g8.Remove(masterNode);
				}
				return;
			}
			throw new ArgumentException("Node does not belong to this graph.", "node");
		}

		/// <summary>
		/// Callback entry points: each passes the new local item to its capture slot if a create
		/// call is in progress, and otherwise does nothing.
		/// </summary>
		internal void P3WM(zaldaNia.Graph.INode node)
		{
			nodeCreated?.Invoke(node);
		}

		internal void l3WB(sxyv label)
		{
			labelCreated?.Invoke(label);
		}

		internal void Q3Wb(YxZ2 port)
		{
			portCreated?.Invoke(port);
		}

		internal void L3WR(WxLX bend)
		{
			bendCreated?.Invoke(bend);
		}

		/// <summary>
		/// True when the view has no state entry for the node or that entry's a() is true. Such
		/// nodes are edited through M3W9 by identifier; the rest go directly to g3gZ.
		/// </summary>
		internal bool T3WG(zaldaNia.Graph.INode node)
		{
			e3E1.S3gp nodeState = z3W4.p(node);
			return nodeState == null || nodeState.a();
		}

		/// <summary>
		/// Label and port checks delegate to z3W4.F0Ck; when false, label edits go to the
		/// counterpart found by s0C1.
		/// </summary>
		internal bool d(sxyv label)
		{
			return z3W4.F0Ck(label);
		}

		internal bool i3WK(YxZ2 port)
		{
			return z3W4.F0Ck(port);
		}

		/// <summary>
		/// True for edges whose state has V3gh set, the case x0ln's messages call folding edges.
		/// Those edges are edited through the GxYm identifier from i3Wa.
		/// </summary>
		internal bool O3Wj(txO9 edge)
		{
			return z3W4.e(edge).V3gh;
		}

		/// <summary>
		/// Checks the owner, fills in defaults, settles a size, creates the label according to the
		/// owner's kind, and captures the result through labelCreated.
		/// </summary>
		public override sxyv AddLabel(zxZu owner, string text, Tx8L layoutParameter = null, WxZ6 style = null, SizeD? preferredSize = default(SizeD?), object tag = null)
		{
			if (!l3WU.BSo8(owner))
			{
				throw new ArgumentException("Label owner does not belong to this graph.", "owner");
			}
			layoutParameter = layoutParameter ?? Xx6i.zxvo(this, owner);
			style = style ?? Xx6i.kxvQ(this, owner);
			bool hasPreferredSize = preferredSize.HasValue;
			if (hasPreferredSize && D3EN.I3Ei(preferredSize.Value))
			{
				throw new ArgumentException("The size must not contain a NaN value.", "preferredSize");
			}
			// An explicit preferredSize is used as given; otherwise Xx6i.Px6u supplies an estimate
			// that is used for creation and corrected afterwards.
			SizeD size = (hasPreferredSize ? preferredSize.Value : Xx6i.Px6u(this, owner, text, layoutParameter, style));
			if (text == null)
			{
				throw new ArgumentNullException("text", "Text cannot be null!");
			}
			sxyv createdLabel = null;
			labelCreated = delegate(sxyv label)
			{
				createdLabel = label;
			};
			try
			{
				// Node owners passing T3WG and edge owners passing O3Wj go by identifier. Ports
				// split on whether s0C1 finds a counterpart and whether F0Ck accepts the port's
				// owner. Any other owner needs a counterpart or NotSupportedException is thrown.
				if (owner is zaldaNia.Graph.INode && T3WG((zaldaNia.Graph.INode)owner))
				{
					M3W9.r33N(d((zaldaNia.Graph.INode)owner), style, text, layoutParameter, size, tag, true);
				}
				else if (owner is txO9 && O3Wj((txO9)owner))
				{
					M3W9.r33I(i3Wa((txO9)owner), style, text, layoutParameter, size, tag, true);
				}
				else if (owner is YxZ2)
				{
					YxZ2 port = (YxZ2)owner;
					YxZ2 masterPort = z3W4.s0C1(port);
					if (masterPort != null)
					{
						if (z3W4.F0Ck(port.Owner))
						{
							M3W9.v33i(M3W9.D33C(masterPort), style, text, layoutParameter, size, tag, true);
						}
						else
						{
							M3W9.Q3g8.AddLabel(masterPort, text, layoutParameter, style, size, tag);
						}
					}
					else
					{
						M3W9.z336(d(port), style, text, layoutParameter, size, tag, true);
					}
				}
				else
				{
					zxZu masterOwner = z3W4.s0C1(owner);
					if (masterOwner == null)
					{
						throw new NotSupportedException("No master associated with the item.");
					}
					M3W9.Q3g8.AddLabel(masterOwner, text, layoutParameter, style, size, tag);
				}
			}
			finally
			{
				labelCreated = null;
			}
			// No label reached l3WB during the forwarded call.
			if (createdLabel == null)
			{
				throw new Exception("No label created!");
			}
			// Only an estimated size is corrected: if the renderer's preferred size for the new
			// label differs, m0oL applies it. Example: estimate 40x12 and renderer 42x12 gives a
			// final 42x12.
			if (!hasPreferredSize)
			{
				SizeD actualPreferredSize = createdLabel.Style.Renderer.GetPreferredSize(createdLabel, createdLabel.Style);
				if (actualPreferredSize != size)
				{
					m0oL(createdLabel, actualPreferredSize);
				}
			}
			return createdLabel;
		}

		/// <summary>
		/// Edge owners are rejected even before the membership check. The port is then created on
		/// the owner's counterpart in M3W9.Q3g8 and captured through portCreated.
		/// </summary>
		public override YxZ2 r0of(Lx9w owner, fxZm location = null, uxZs style = null, object tag = null)
		{
			if (owner is txO9)
			{
				throw new InvalidOperationException("Edge to edge connections are not supported in folding view graphs.");
			}
			if (!l3WU.BSo8(owner))
			{
				throw new ArgumentException("Port owner does not belong to this graph.", "owner");
			}
			style = style ?? Xx6i.txv9(this, owner);
			location = location ?? Xx6i.Wxvr(this, owner);
			YxZ2 createdPort = null;
			portCreated = delegate(YxZ2 port)
			{
				createdPort = port;
			};
			try
			{
				M3W9.Q3g8.r0of(z3W4.s0C1(owner), location, style, tag);
			}
			finally
			{
				portCreated = null;
			}
			if (createdPort == null)
			{
				throw new Exception("No port created!");
			}
			return createdPort;
		}

		/// <summary>
		/// Casts the owner to a node without checking, so any other owner type throws
		/// InvalidCastException.
		/// </summary>
		internal bool g3W8(Lx9w owner)
		{
			return T3WG((zaldaNia.Graph.INode)owner);
		}

		/// <summary>
		/// A negative index appends; for example, an edge with 3 bends and index -1 inserts at 3.
		/// V3gh edges go through M3W9.l337 with an ext0 identifier, and others through the edge's
		/// counterpart.
		/// </summary>
		public override WxLX Q0o8(txO9 edge, PointD location, int index = -1)
		{
			if (!l3WU.BSo8(edge))
			{
				throw new ArgumentException("Edge does not belong to this graph.", "edge");
			}
			if (index < 0)
			{
				index = edge.Bends.Count;
			}
			WxLX createdBend = null;
			bendCreated = delegate(WxLX bend)
			{
				createdBend = bend;
			};
			try
			{
				if (O3Wj(edge))
				{
					M3W9.l337(new ext0(index, i3Wa(edge)), location, true);
				}
				else
				{
					M3W9.Q3g8.Q0o8(z3W4.s0C1(edge), location, index);
				}
			}
			finally
			{
				bendCreated = null;
			}
			if (createdBend == null)
			{
				throw new Exception("No bend created!");
			}
			return createdBend;
		}

		/// <summary>
		/// Identifier of a local edge, built by E3c0 from the edge's counterpart together with its
		/// local source and target ports.
		/// </summary>
		internal GxYm i3Wa(txO9 edge)
		{
			return z3W4.E3c0(z3W4.s0C1(edge), edge.SourcePort, edge.TargetPort);
		}

		/// <summary>
		/// Bend identifier: the bend's current position in its edge's Bends plus the edge
		/// identifier.
		/// </summary>
		internal ext0 d(WxLX bend)
		{
			return new ext0(S3Wo(bend), i3Wa(bend.Owner));
		}

		/// <summary>
		/// Identifier for a port without a counterpart: taken from the first edge yielded by
		/// Xx6i.ixvf with flag false, otherwise the first from Xx6i.Bxvd with flag true. If both
		/// are empty, a bare Exception is thrown.
		/// </summary>
		internal MxtV d(YxZ2 port)
		{
			using (IEnumerator<txO9> enumerator = Xx6i.ixvf(l3WU, port).GetEnumerator())
			{
				if (enumerator.MoveNext())
				{
					return o3Wf(enumerator.Current, false);
				}
			}
			using (IEnumerator<txO9> enumerator2 = Xx6i.Bxvd(l3WU, port).GetEnumerator())
			{
				if (enumerator2.MoveNext())
				{
					return o3Wf(enumerator2.Current, true);
				}
			}
			throw new Exception();
		}

		internal MxtV o3Wf(txO9 edge, bool flag)
		{
			return new MxtV(flag, i3Wa(edge));
		}

		/// <summary>
		/// Node-label identifier: the label's index among its owner's labels combined with the
		/// owner node's mapping. The owner is cast to a node without a check; j3Wd does the same
		/// for edges.
		/// </summary>
		internal wxYk e(sxyv label)
		{
			return new wxYk(C3Wr(label), d((zaldaNia.Graph.INode)label.Owner));
		}

		internal rxYp j3Wd(sxyv label)
		{
			return new rxYp(C3Wr(label), i3Wa((txO9)label.Owner));
		}

		internal	zaldaNia.Graph.INode d(zaldaNia.Graph.INode node)
		{
			return z3W4.N3cl(node);
		}

		/// <summary>
		/// Both ports must be in l3WU and neither may be owned by an edge. Each port needs a
		/// counterpart from s0C1, or the edge cannot be created in Q3g8.
		/// </summary>
		public override txO9 lSog(YxZ2 sourcePort, YxZ2 targetPort, ExDs style = null, object tag = null)
		{
			if (!l3WU.BSo8(sourcePort))
			{
				throw new ArgumentException("Source port is not in the graph", "sourcePort");
			}
			if (l3WU.BSo8(targetPort))
			{
				if (sourcePort.Owner is txO9 || targetPort.Owner is txO9)
				{
					throw new InvalidOperationException("Edge to edge connections are not supported in folding view graphs.");
				}
				style = style ?? Xx6i.UxvL(this);
				YxZ2 masterSourcePort = z3W4.s0C1(sourcePort);
				YxZ2 masterTargetPort = z3W4.s0C1(targetPort);
				if (masterSourcePort != null && masterTargetPort != null)
				{
					txO9 createdEdge = null;
					edgeCreated = delegate(txO9 edge)
					{
						createdEdge = edge;
					};
					try
					{
						M3W9.Q3g8.lSog(masterSourcePort, masterTargetPort, style, tag);
					}
					finally
					{
						edgeCreated = null;
					}
					if (createdEdge == null)
					{
						throw new Exception("No edge created!");
					}
					return createdEdge;
				}
				throw new ArgumentException("Cannot create edge between dummy source or target ports!");
			}
			throw new ArgumentException("Target port is not in the graph", "targetPort");
		}

		/// <summary>
		/// Same pattern for nodes. Here, nodes that are in l3WU but lack a counterpart mean the two
		/// graphs disagree, so InvalidOperationException is thrown instead of ArgumentException.
		/// </summary>
		public override txO9 lSog(zaldaNia.Graph.INode source, zaldaNia.Graph.INode target, ExDs style = null, object tag = null)
		{
			if (!l3WU.BSo8(source))
			{
				throw new ArgumentException("Source node is not in the graph", "source");
			}
			if (l3WU.BSo8(target))
			{
				style = style ?? Xx6i.UxvL(this);
				zaldaNia.Graph.INode masterSource = z3W4.N3cl(source);
				zaldaNia.Graph.INode masterTarget = z3W4.N3cl(target);
				if (masterSource != null && masterTarget != null)
				{
					txO9 createdEdge = null;
					edgeCreated = delegate(txO9 edge)
					{
						createdEdge = edge;
					};
					try
					{
						M3W9.Q3g8.lSog(masterSource, masterTarget, style, tag);
					}
					finally
					{
						edgeCreated = null;
					}
					if (createdEdge == null)
					{
						throw new Exception("No edge created!");
					}
					return createdEdge;
				}
				throw new InvalidOperationException("Graph is out of sync with its master graph");
			}
			throw new ArgumentException("Target node is not in the graph", "target");
		}

		public override void x0ln(txO9 edge, YxZ2 sourcePort, YxZ2 targetPort)
		{
			if (sourcePort.Owner is txO9 || targetPort.Owner is txO9)
			{
				throw new InvalidOperationException("Edge to edge connections are not supported in folding view graphs.");
			}
			if (!l3WU.BSo8(edge))
			{
				throw new ArgumentException("Edge does not belong to this graph.", "edge");
			}
			if (!l3WU.BSo8(sourcePort))
			{
				throw new ArgumentException("Source port does not belong to this graph.", "sourcePort");
			}
			if (!l3WU.BSo8(targetPort))
			{
				throw new ArgumentException("Target port does not belong to this graph.", "targetPort");
			}
			YxZ2 oldSourcePort = edge.SourcePort;
			YxZ2 oldTargetPort = edge.TargetPort;
			// Reconnecting to the ports the edge already has is a no-op.
			if (oldSourcePort == sourcePort && oldTargetPort == targetPort)
			{
				return;
			}
			YxZ2 masterSourcePort = z3W4.s0C1(sourcePort);
			YxZ2 masterTargetPort = z3W4.s0C1(targetPort);
			e3E1.o3gm edgeState = z3W4.e(edge);
			// Non-V3gh edges are reconnected directly in the master graph and need real
			// counterparts for both new ports.
			if (!edgeState.V3gh)
			{
				if (masterSourcePort == null)
				{
					throw new NotSupportedException("Cannot set source port to a dummy port.");
				}
				if (masterTargetPort == null)
				{
					throw new NotSupportedException("Cannot set target port to a dummy port.");
				}
				z3W4.N0CQ().Q3g8.x0ln(edgeState.d(), masterSourcePort, masterTargetPort);
				return;
			}
			// For V3gh edges the ports may change only within the same source and target owners.
			// An end without a counterpart keeps the master edge's current port.
			txO9 masterEdge = edgeState.e();
			if (sourcePort.Owner != edge.SourcePort.Owner)
			{
				throw new ArgumentException("Cannot set source port of folding edge to another source node.", "sourcePort");
			}
			if (targetPort.Owner != edge.TargetPort.Owner)
			{
				throw new ArgumentException("Cannot set target port of folding edge to another target node.", "targetPort");
			}
			if (masterSourcePort == null)
			{
				masterSourcePort = masterEdge.SourcePort;
			}
			if (masterTargetPort == null)
			{
				masterTargetPort = masterEdge.TargetPort;
			}
			// Only when a() equals 1; any other value is rejected before the master graph changes.
			if (edgeState.a() != 1)
			{
				throw new ArgumentException("Cannot relocate folding edge that represents more than one master edge.", "edge");
			}
			try
			{
				// I3Pk is installed around the forwarded reconnect so the request for this master
				// edge resolves to the requested local ports. The finally block removes it even on
				// failure.
				z3W4.J3cT(new I3Pk(M3W9.p3g9, masterEdge, sourcePort, targetPort));
				M3W9.Q3g8.x0ln(masterEdge, masterSourcePort, masterTargetPort);
				// The local reconnect and V3c9 on the old ports run only for items that l3WU still
				// contains after the master change.
				if (l3WU.BSo8(sourcePort) && l3WU.BSo8(targetPort) && l3WU.BSo8(edge))
				{
					l3WU.x0ln(edge, sourcePort, targetPort);
					if (l3WU.BSo8(oldSourcePort))
					{
						z3W4.V3c9(oldSourcePort);
					}
					if (l3WU.BSo8(oldTargetPort))
					{
						z3W4.V3c9(oldTargetPort);
					}
				}
			}
			finally
			{
				z3W4.J3cT(null);
			}
		}

		/// <summary>
		/// A label with a counterpart is removed in the master graph. Otherwise removal goes by
		/// identifier according to the owner's kind, and port owners again split on whether the
		/// port has a counterpart.
		/// </summary>
		private void RemoveLabel(sxyv label)
		{
			if (l3WU.BSo8(label))
			{
				sxyv masterLabel = z3W4.s0C1(label);
				if (masterLabel != null)
				{
					z3W4.N0CQ().Q3g8.Remove(masterLabel);
				}
				else if (label.Owner is zaldaNia.Graph.INode)
				{
					M3W9.k33k(e(label), true);
				}
				else if (label.Owner is txO9)
				{
					M3W9.D33A(j3Wd(label), true);
				}
				else
				{
					if (!(label.Owner is YxZ2))
					{
						throw new ArgumentException("This type of label owner is not supported.", "label");
					}
					YxZ2 port = (YxZ2)label.Owner;
					YxZ2 masterPort = z3W4.s0C1(port);
					if (masterPort != null)
					{
						M3W9.C33T(M3W9.D33C(masterPort), C3Wr(label), true);
					}
					else
					{
						M3W9.m33p(d(port), C3Wr(label), true);
					}
				}
				return;
			}
			throw new ArgumentException("Label does not belong to this graph.", "label");
		}

		private void RemovePort(YxZ2 port)
		{
			if (l3WU.BSo8(port))
			{
				YxZ2 masterPort = z3W4.s0C1(port);
				if (masterPort != null)
				{
					z3W4.N0CQ().Q3g8.Remove(masterPort);
					return;
				}
				// Works from a snapshot of the port's edges; each edge is rechecked before
				// removal, so edges no longer present are skipped.
				foreach (txO9 item in new List<txO9>(l3WU.D0lF(port, Hxv2.All)))
				{
					if (l3WU.BSo8(item))
					{
						RemoveEdge(item);
					}
				}
				// The port itself goes through base.Remove only if it is still present after the
				// edge removals.
				if (l3WU.BSo8(port))
				{
					base.Remove(port);
				}
				return;
			}
			throw new ArgumentException("Port does not belong to this graph.", "port");
		}

		private void RemoveEdge(txO9 edge)
		{
			if (l3WU.BSo8(edge))
			{
				// Non-V3gh edges map to the single edge from d(). V3gh edges remove every edge
				// listed by b(), in reverse order, from a copied list so the loop never iterates
				// b()'s own result while removing.
				e3E1.o3gm edgeState = z3W4.e(edge);
				if (!edgeState.V3gh)
				{
					z3W4.N0CQ().Q3g8.Remove(edgeState.d());
					return;
				}
				List<txO9> list = new List<txO9>(edgeState.b());
				list.Reverse();
				ox6I masterGraph = z3W4.N0CQ().Q3g8;
				foreach (txO9 item in list)
				{
					masterGraph.Remove(item);
				}
				return;
			}
			throw new ArgumentException("Edge does not belong to this graph.", "edge");
		}

		private void RemoveBend(WxLX bend)
		{
			if (l3WU.BSo8(bend))
			{
				// On V3gh edges, G331 gets the bend's identifier and the bend; otherwise the
				// bend's counterpart is removed directly.
				if (O3Wj(bend.Owner))
				{
					z3W4.N0CQ().G331(d(bend), bend, true);
					return;
				}
				WxLX masterBend = z3W4.s0C1(bend);
				z3W4.N0CQ().Q3g8.Remove(masterBend);
				return;
			}
			throw new ArgumentException("Bend does not belong to this graph.", "bend");
		}

		/// <summary>
		/// Validates the arguments and returns early when the text is unchanged. For
		/// identifier-based labels it also resizes the label to the renderer's preferred size when
		/// the owner kind's label defaults have AutoAdjustPreferredSize set.
		/// </summary>
		public override void P0od(sxyv label, string text)
		{
			if (!l3WU.BSo8(label))
			{
				throw new ArgumentException("Label does not belong to this graph.", "label");
			}
			if (text == null)
			{
				throw new ArgumentNullException("text", "Text cannot be null!");
			}
			if (label.Text == text)
			{
				return;
			}
			W3xJ state = z3W4.N0CQ();
			if (!d(label))
			{
				state.Q3g8.P0od(z3W4.s0C1(label), text);
			}
			else if (label.Owner is zaldaNia.Graph.INode)
			{
				wxYk nodeLabelId = e(label);
				state.v33u(nodeLabelId, text, true);
				if (z3W4.BS2U().w0lk.Labels.AutoAdjustPreferredSize)
				{
					SizeD preferredSize = label.Style.Renderer.GetPreferredSize(label, label.Style);
					state.Q3VC(nodeLabelId, preferredSize, true);
				}
			}
			else if (label.Owner is txO9)
			{
				rxYp edgeLabelId = j3Wd(label);
				state.D3VP(edgeLabelId, text, true);
				if (z3W4.BS2U().M0lp.Labels.AutoAdjustPreferredSize)
				{
					SizeD preferredSize2 = label.Style.Renderer.GetPreferredSize(label, label.Style);
					state.q3VO(edgeLabelId, preferredSize2, true);
				}
			}
			else if (label.Owner is YxZ2)
			{
				YxZ2 port = (YxZ2)label.Owner;
				YxZ2 masterPort = z3W4.s0C1(port);
				int labelIndex = C3Wr(label);
				if (masterPort != null)
				{
					M3W9.I3Vc(masterPort, labelIndex, text, true);
					// Port label defaults are chosen by Xx6i.exv4 from the port's owner.
					if (Xx6i.exv4(z3W4.BS2U(), port.Owner).Labels.AutoAdjustPreferredSize)
					{
						SizeD preferredSize3 = label.Style.Renderer.GetPreferredSize(label, label.Style);
						state.S3VI(masterPort, labelIndex, preferredSize3, true);
					}
				}
				else
				{
					MxtV portId = d(port);
					M3W9.f3Vx(portId, labelIndex, text, true);
					if (Xx6i.exv4(z3W4.BS2U(), port.Owner).Labels.AutoAdjustPreferredSize)
					{
						SizeD preferredSize4 = label.Style.Renderer.GetPreferredSize(label, label.Style);
						state.g3VU(portId, labelIndex, preferredSize4, true);
					}
				}
			}
		}

		/// <summary>
		/// Linear search of the owner's labels by reference. Example: labels [A, B, C] and label C
		/// gives 2; a label not found throws.
		/// </summary>
		internal static int C3Wr(sxyv label)
		{
			int index = 0;
			foreach (sxyv item in label.Owner.Labels)
			{
				if (item == label)
				{
					return index;
				}
				index++;
			}
			throw new InvalidOperationException();
		}

		public override void d0oy(sxyv label, Tx8L layoutParameter)
		{
			if (l3WU.BSo8(label))
			{
				if (layoutParameter == null)
				{
					throw new ArgumentNullException("layoutParameter", "Parameter cannot be null!");
				}
				// The parameter must accept this label through S0L2 before any routing happens;
				// routing then mirrors the other label setters.
				if (!layoutParameter.S0L2(label))
				{
					throw new ArgumentException("Parameter does not support this label.", "layoutParameter");
				}
				if (!d(label))
				{
					M3W9.g3gZ.d0oy(z3W4.s0C1(label), layoutParameter);
				}
				else if (label.Owner is zaldaNia.Graph.INode)
				{
					wxYk nodeLabelId = e(label);
					M3W9.s3VV(nodeLabelId, layoutParameter, true);
				}
				else if (label.Owner is txO9)
				{
					rxYp edgeLabelId = j3Wd(label);
					M3W9.U3VS(edgeLabelId, layoutParameter, true);
				}
				else
				{
					if (!(label.Owner is YxZ2))
					{
						throw new ArgumentException("The owner of the label is neither a node nor an edge.", "label");
					}
					YxZ2 port = (YxZ2)label.Owner;
					YxZ2 masterPort = z3W4.s0C1(port);
					int labelIndex = C3Wr(label);
					if (masterPort != null)
					{
						M3W9.h3Ve(masterPort, labelIndex, layoutParameter, true);
					}
					else
					{
						MxtV portId = d(port);
						M3W9.q3VB(portId, labelIndex, layoutParameter, true);
					}
				}
				return;
			}
			throw new ArgumentException("Label does not belong to this graph.", "label");
		}

		public override void o0oj(sxyv label, WxZ6 style)
		{
			if (l3WU.BSo8(label))
			{
				if (style == null)
				{
					throw new ArgumentNullException("style", "Style cannot be null!");
				}
				if (!d(label))
				{
					M3W9.g3gZ.o0oj(z3W4.s0C1(label), style);
				}
				else if (label.Owner is zaldaNia.Graph.INode)
				{
					wxYk nodeLabelId = e(label);
					M3W9.z3VZ(nodeLabelId, style, true);
				}
				else if (label.Owner is txO9)
				{
					rxYp edgeLabelId = j3Wd(label);
					M3W9.F3Vr(edgeLabelId, style, true);
				}
				else
				{
					if (!(label.Owner is YxZ2))
					{
						throw new ArgumentException("The owner of the label is not supported.", "label");
					}
					YxZ2 port = (YxZ2)label.Owner;
					YxZ2 masterPort = z3W4.s0C1(port);
					int labelIndex = C3Wr(label);
					if (masterPort != null)
					{
						M3W9.l3V9(masterPort, labelIndex, style, true);
					}
					else
					{
						MxtV portId = d(port);
						M3W9.E3V5(portId, labelIndex, style, true);
					}
				}
				return;
			}
			throw new ArgumentException("Label does not belong to this graph.", "label");
		}

		/// <summary>
		/// Nodes failing T3WG get the style through g3gZ via N3cl; the others through B3VJ with the
		/// node's identifier.
		/// </summary>
		public override void o0oj(zaldaNia.Graph.INode node, Fxkm style)
		{
			if (l3WU.BSo8(node))
			{
				if (style == null)
				{
					throw new ArgumentNullException("style", "Style cannot be null!");
				}
				if (!T3WG(node))
				{
					M3W9.g3gZ.o0oj(z3W4.N3cl(node), style);
				}
				else
				{
					M3W9.B3VJ(d(node), style, true);
				}
				return;
			}
			throw new ArgumentException("Node does not belong to this graph.", "node");
		}

		public override void o0oj(txO9 edge, ExDs style)
		{
			if (l3WU.BSo8(edge))
			{
				if (style == null)
				{
					throw new ArgumentNullException("style", "Style cannot be null!");
				}
				if (!O3Wj(edge))
				{
					M3W9.g3gZ.o0oj(z3W4.s0C1(edge), style);
				}
				else
				{
					M3W9.k3Vk(i3Wa(edge), style, true);
				}
				return;
			}
			throw new ArgumentException("Edge does not belong to this graph.", "edge");
		}

		/// <summary>
		/// A port whose counterpart exists and whose owner F0Ck accepts uses i3V2. A counterpart
		/// otherwise goes to g3gZ, and a port without a counterpart uses its identifier.
		/// </summary>
		public override void o0oj(YxZ2 port, uxZs style)
		{
			if (l3WU.BSo8(port))
			{
				if (style == null)
				{
					throw new ArgumentNullException("style", "Style cannot be null!");
				}
				YxZ2 masterPort = z3W4.s0C1(port);
				if (masterPort != null)
				{
					if (z3W4.F0Ck(port.Owner))
					{
						M3W9.i3V2(masterPort, style, true);
					}
					else
					{
						M3W9.g3gZ.o0oj(z3W4.s0C1(port), style);
					}
				}
				else
				{
					M3W9.s3V6(d(port), style, true);
				}
				return;
			}
			throw new ArgumentException("Port does not belong to this graph.", "port");
		}

		public override void m0oL(sxyv label, SizeD preferredSize)
		{
			if (l3WU.BSo8(label))
			{
				// The NaN check comes first, then an unchanged size returns early; routing mirrors
				// the other label setters.
				if (D3EN.I3Ei(preferredSize))
				{
					throw new ArgumentException("The size must not contain a NaN value.", "preferredSize");
				}
				if (label.PreferredSize == preferredSize)
				{
					return;
				}
				if (!d(label))
				{
					M3W9.g3gZ.m0oL(z3W4.s0C1(label), preferredSize);
				}
				else if (label.Owner is zaldaNia.Graph.INode)
				{
					wxYk nodeLabelId = e(label);
					M3W9.Q3VC(nodeLabelId, preferredSize, true);
				}
				else if (label.Owner is txO9)
				{
					rxYp edgeLabelId = j3Wd(label);
					M3W9.q3VO(edgeLabelId, preferredSize, true);
				}
				else
				{
					if (!(label.Owner is YxZ2))
					{
						throw new ArgumentException("The owner of the label is not supported.", "label");
					}
					YxZ2 port = (YxZ2)label.Owner;
					YxZ2 masterPort = z3W4.s0C1(port);
					int labelIndex = C3Wr(label);
					if (masterPort != null)
					{
						M3W9.S3VI(masterPort, labelIndex, preferredSize, true);
					}
					else
					{
						MxtV portId = d(port);
						M3W9.g3VU(portId, labelIndex, preferredSize, true);
					}
				}
				return;
			}
			throw new ArgumentException("Label does not belong to this graph.", "label");
		}

		public override void G0ol(zaldaNia.Graph.INode node, RectD layout)
		{
			if (l3WU.BSo8(node))
			{
				if (!T3WG(node))
				{
					M3W9.g3gZ.G0ol(z3W4.N3cl(node), layout);
				}
				else
				{
					// Passes false as the last argument to n33F, whereas the style and label
					// setters pass true.
					M3W9.n33F(d(node), layout, false);
				}
				return;
			}
			throw new ArgumentException("Node does not belong to this graph.", "node");
		}

		/// <summary>
		/// Index of the bend in its owner's Bends, found by reference. Example: Bends [b0, b1, b2]
		/// and b1 gives 1; absence throws.
		/// </summary>
		internal static int S3Wo(WxLX bend)
		{
			IListEnumerable<WxLX> bends = bend.Owner.Bends;
			int index = 0;
			while (index < bends.Count)
			{
				if (bends[index] == bend)
				{
					return index;
				}
				index++;
			}
			throw new InvalidOperationException();
		}

		public override void U0oa(WxLX bend, PointD location)
		{
			if (l3WU.BSo8(bend))
			{
				if (O3Wj(bend.Owner))
				{
					M3W9.V33Y(d(bend), location, false);
				}
				else
				{
					WxLX masterBend = z3W4.s0C1(bend);
					z3W4.N0CQ().Q3g8.U0oa(masterBend, location);
				}
				return;
			}
			throw new ArgumentException("Bend does not belong to this graph.", "bend");
		}

		public override void v0oZ(YxZ2 port, fxZm location)
		{
			if (l3WU.BSo8(port))
			{
				if (location == null)
				{
					throw new ArgumentNullException("location", "Parameter cannot be null!");
				}
				// The location must accept the port's owner, which is then cast to a node without
				// a type check.
				if (!location.S0L2(port.Owner))
				{
					throw new ArgumentException("Parameter does not support the owner of this port.", "location");
				}
				YxZ2 masterPort = z3W4.s0C1(port);
				zaldaNia.Graph.INode ownerNode = (zaldaNia.Graph.INode)port.Owner;
				if (masterPort != null)
				{
					if (z3W4.F0Ck(ownerNode))
					{
						M3W9.Q3Vn(masterPort, location, true);
					}
					else
					{
						z3W4.N0CQ().Q3g8.v0oZ(masterPort, location);
					}
				}
				else
				{
					M3W9.y3VX(d(port), location, true);
				}
				return;
			}
			throw new ArgumentException("Port does not belong to this graph.", "port");
		}

		/// <summary>
		/// Only the edge argument is used: it fills edgeCreated while an edge creation is in
		/// progress.
		/// </summary>
		internal void U3W5(object sender, vxXj<txO9> args, txO9 edge)
		{
			edgeCreated?.Invoke(edge);
		}

		public override void f0o9(zaldaNia.Graph.INode node, zaldaNia.Graph.INode parent)
		{
			if (z3W4.D0CU())
			{
				throw new InvalidOperationException("The current view is not valid, the local root is not alive!");
			}
			if (node == null)
			{
				throw new ArgumentException("You cannot set the parent of the root.", "node");
			}
			if (!l3WU.BSo8(node))
			{
				throw new ArgumentException("Node does not belong to this graph.", "node");
			}
			// A null parent means the view's c3xy; otherwise the parent must be in l3WU. The move
			// itself is made in the master graph.
			zaldaNia.Graph.INode masterParent = ((parent != null) ? (l3WU.BSo8(parent) ? z3W4.N3cl(parent) : throw new ArgumentException("Parent node does not belong to this graph.", "parent")) : z3W4.c3xy);
			zaldaNia.Graph.INode masterNode = z3W4.N3cl(node);
			z3W4.N0CQ().Q3g8.f0o9(masterNode, masterParent);
		}

		/// <summary>
		/// Hierarchy queries read l3WU only.
		/// </summary>
		public override IListEnumerable<zaldaNia.Graph.INode> j0jn(zaldaNia.Graph.INode node)
		{
			return l3WU.j0jn(node);
		}

		public override zaldaNia.Graph.INode X0jD(zaldaNia.Graph.INode node)
		{
			return l3WU.X0jD(node);
		}

		public override bool z0jh(zaldaNia.Graph.INode node)
		{
			return l3WU.z0jh(node);
		}

		public override void B0oQ(zaldaNia.Graph.INode node, bool isGroupNode)
		{
			if (z3W4.D0CU())
			{
				throw new InvalidOperationException("The current view is not valid, the local root is not alive!");
			}
			// The root (null) is treated as always a group: requesting true does nothing and
			// requesting false throws.
			if (node == null)
			{
				if (!isGroupNode)
				{
					throw new InvalidOperationException("Cannot make the root a non-group node.");
				}
				return;
			}
			if (!l3WU.BSo8(node))
			{
				throw new ArgumentException("Node is not in the graph", "node");
			}
			bool flag = l3WU.z0jh(node);
			// Acts only on a change. A local group becomes non-group by clearing the flag on the
			// master node. A local non-group becomes a group via z3W4.d0CH when the master node is
			// already a group, or otherwise by setting the master flag.
			if (flag != isGroupNode)
			{
				zaldaNia.Graph.INode masterNode = z3W4.N3cl(node);
				if (flag)
				{
					z3W4.N0CQ().g3gZ.B0oQ(masterNode, false);
				}
				else if (z3W4.N0CQ().g3gZ.z0jh(masterNode))
				{
					z3W4.d0CH(node);
				}
				else
				{
					z3W4.N0CQ().g3gZ.B0oQ(masterNode, true);
				}
			}
		}
	}
}
