/*
 * Holds defaults that replace parts of a node's state in a folding view and applies them from the
 * master node and its ports. s0qj runs four hooks in a fixed order: node style, labels, layout
 * size, then ports. W0qK only refreshes first-label text, size and tag on the node and its ports,
 * and only when cVXz is true. Each configured object (node style, port style, port location
 * parameter, label style, label layout parameter) is handed out as is or cloned, as its own flag
 * says. A null node or port setting leaves the state's value as it was, and a null label setting
 * falls back to the master label's own value.
 */
using System;
using System.Runtime.CompilerServices;

namespace zxGs
{
	public class fVXn : M3MF
	{
		private Fxkm nodeStyle;

		/// <summary>
		/// When false, AddFirstLabel and a0Hn add or update no labels, though r0Je still calls A0qM
		/// on the state.
		/// </summary>
		private bool copyFirstLabel;

		private WxZ6 labelStyle;

		private WxZ6 portLabelStyle;

		private Tx8L labelLayoutParameter;

		private Tx8L portLabelLayoutParameter;

		private uxZs portStyle;

		/// <summary>
		/// Nullable target size read by f0JM; when it is null the state's layout is not changed.
		/// </summary>
		private zaldaNia.Geometry.SizeD? size;

		private fxZm portLocationParameter;

		/// <summary>
		/// When a clone flag is set, the matching getter gives each state its own Clone of the
		/// configured object instead of the shared instance. The label flags cover node and port
		/// labels alike.
		/// </summary>
		private bool cloneNodeStyle;

		private bool clonePortStyle;

		private bool clonePortLocationParameter;

		private bool cloneLabelStyle;

		private bool cloneLabelLayoutParameter;

		[CanBeNull]
		public Fxkm tVXu
		{
			get
			{
				return this.nodeStyle;
			}
			set
			{
				this.nodeStyle = value;
			}
		}

		public bool cVXz()
		{
			return this.copyFirstLabel;
		}

		public void OVDW(bool value)
		{
			this.copyFirstLabel = value;
		}

		[CanBeNull]
		public WxZ6 RVDw
		{
			get
			{
				return this.labelStyle;
			}
			set
			{
				this.labelStyle = value;
			}
		}

		[CanBeNull]
		public WxZ6 bVDV
		{
			get
			{
				return this.portLabelStyle;
			}
			set
			{
				this.portLabelStyle = value;
			}
		}

		[CanBeNull]
		public Tx8L bVD0
		{
			get
			{
				return this.labelLayoutParameter;
			}
			set
			{
				this.labelLayoutParameter = value;
			}
		}

		[CanBeNull]
		public Tx8L zVDB
		{
			get
			{
				return this.portLabelLayoutParameter;
			}
			set
			{
				this.portLabelLayoutParameter = value;
			}
		}

		[CanBeNull]
		public uxZs PortStyle
		{
			get
			{
				return this.portStyle;
			}
			set
			{
				this.portStyle = value;
			}
		}

		[CanBeNull]
		public zaldaNia.Geometry.SizeD? mVDj
		{
			get
			{
				return this.size;
			}
			set
			{
				this.size = value;
			}
		}

		[CanBeNull]
		public fxZm PortLocationParameter
		{
			get
			{
				return this.portLocationParameter;
			}
			set
			{
				this.portLocationParameter = value;
			}
		}

		public bool rVDf()
		{
			return this.cloneNodeStyle;
		}

		public void vVDd(bool value)
		{
			this.cloneNodeStyle = value;
		}

		public bool eVDy()
		{
			return this.clonePortStyle;
		}

		public void IVDZ(bool value)
		{
			this.clonePortStyle = value;
		}

		public bool SVDr()
		{
			return this.clonePortLocationParameter;
		}

		public void gVDo(bool value)
		{
			this.clonePortLocationParameter = value;
		}

		public bool vVD4()
		{
			return this.cloneLabelStyle;
		}

		public void nVD9(bool value)
		{
			this.cloneLabelStyle = value;
		}

		public bool yVDC()
		{
			return this.cloneLabelLayoutParameter;
		}

		public void NVDq(bool value)
		{
			this.cloneLabelLayoutParameter = value;
		}

		public fVXn()
		{
		}

		/// <summary>
		/// Copies collapsed defaults and turns each Share...Instance flag into its inverse clone
		/// flag, so sharing true hands the same object to every state. bVDV, zVDB and cVXz are not
		/// set here and keep null, null and false.
		/// </summary>
		public fVXn([Fxfb] n3E7 collapsedDefaults)
		{
			this.tVXu = collapsedDefaults.I0y5();
			this.mVDj = new zaldaNia.Geometry.SizeD?(collapsedDefaults.Size);
			this.vVDd(!collapsedDefaults.ShareStyleInstance);
			this.IVDZ(!collapsedDefaults.Ports.ShareStyleInstance);
			this.PortStyle = collapsedDefaults.Ports.Style;
			this.gVDo(!collapsedDefaults.Ports.ShareLocationParameterInstance);
			this.PortLocationParameter = collapsedDefaults.Ports.LocationParameter;
			this.NVDq(!collapsedDefaults.Labels.ShareLayoutParameterInstance);
			this.bVD0 = collapsedDefaults.Labels.LayoutParameter;
			this.nVD9(!collapsedDefaults.Labels.ShareStyleInstance);
			this.RVDw = collapsedDefaults.Labels.Style;
		}

		public virtual void W0qK([Fxfb] N3SU state, [Fxfb] o3Ps foldingView, [Fxfb] zaldaNia.Graph.INode viewNode, [Fxfb] zaldaNia.Graph.INode masterNode)
		{
			this.a0Hn(state, foldingView, viewNode, masterNode);
		}

		/// <summary>
		/// Refreshes in place: first the node's first label, then the first label of each master
		/// port, through the port state that D3Si returns.
		/// </summary>
		protected virtual void a0Hn([Fxfb] N3SU state, [Fxfb] o3Ps foldingView, [Fxfb] zaldaNia.Graph.INode viewNode, [Fxfb] zaldaNia.Graph.INode masterNode)
		{
			if (this.cVXz())
			{
				this.UpdateFirstLabel(state, masterNode);
				using (System.Collections.Generic.IEnumerator<YxZ2> enumerator = masterNode.S0yk.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						YxZ2 current = enumerator.Current;
						r3gY portState = state.D3Si(current);
						this.UpdateFirstLabel(portState, current);
					}
				}
			}
		}

		/// <summary>
		/// Copies the text, the size from g0Jc and the tag of the master's first label onto the
		/// state's first label, keeping that label's style and layout parameter. If either side has
		/// no labels, A0qM is called on the state instead.
		/// </summary>
		private void UpdateFirstLabel(Y30P state, zxZu master)
		{
			if (master.Labels.Count > 0 && state.r0q0.Count > 0)
			{
				sxyv masterLabel = master.Labels[0];
				jxy2 labelState = state.r0q0[0];
				labelState.Text = masterLabel.Text;
				labelState.Qxyz(this.g0Jc(masterLabel));
				labelState.Tag = masterLabel.Tag;
				return;
			}
			state.A0qM();
		}

		public virtual void s0qj([Fxfb] N3SU state, [Fxfb] o3Ps foldingView, [Fxfb] zaldaNia.Graph.INode viewNode, [Fxfb] zaldaNia.Graph.INode masterNode)
		{
			this.d0JV(state, foldingView, viewNode, masterNode);
			this.r0Je(state, foldingView, viewNode, masterNode);
			this.f0JM(state, foldingView, viewNode, masterNode);
			this.C0J3(state, foldingView, viewNode, masterNode);
		}

		/// <summary>
		/// Walks the view node's ports, maps each one to its master port with s0C1 and fetches the
		/// state by that master port. Style and location parameter are assigned only when the hooks
		/// return non-null, and then the port's first master label is added.
		/// </summary>
		protected virtual void C0J3([Fxfb] N3SU state, [Fxfb] o3Ps foldingView, [Fxfb] zaldaNia.Graph.INode viewNode, [Fxfb] zaldaNia.Graph.INode masterNode)
		{
			using (System.Collections.Generic.IEnumerator<YxZ2> enumerator = viewNode.S0yk.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					YxZ2 viewPort = enumerator.Current;
					YxZ2 masterPort = foldingView.s0C1<YxZ2>(viewPort);
					uxZs style = this.F0JS(foldingView, viewPort, masterPort);
					SxZH portState = state.k3Sv(masterPort);
					if (style != null)
					{
						portState.wSUZ = style;
					}
					fxZm locationParameter = this.N0J0(foldingView, viewPort, masterPort);
					if (locationParameter != null)
					{
						portState.m0yL = locationParameter;
					}
					this.AddFirstLabel(foldingView, masterPort, portState);
				}
			}
		}

		protected virtual void d0JV([Fxfb] N3SU state, [Fxfb] o3Ps foldingView, [Fxfb] zaldaNia.Graph.INode viewNode, [Fxfb] zaldaNia.Graph.INode masterNode)
		{
			Fxkm style = this.d0Jg(foldingView, viewNode, masterNode);
			if (style != null)
			{
				state.O3Sp = style;
			}
		}

		/// <summary>
		/// Returns null when no node style is set, the shared tVXu when rVDf is false, and a fresh
		/// Clone otherwise. F0JS and N0J0 follow the same pattern for port style and location
		/// parameter.
		/// </summary>
		[CanBeNull]
		protected virtual Fxkm d0Jg([Fxfb] o3Ps foldingView, [Fxfb] zaldaNia.Graph.INode viewNode, [Fxfb] zaldaNia.Graph.INode masterNode)
		{
			if (this.tVXu != null)
			{
				if (!this.rVDf())
				{
					return this.tVXu;
				}
				return (Fxkm)this.tVXu.Clone();
			}
			else
			{
				return null;
			}
		}

		[CanBeNull]
		protected virtual uxZs F0JS([Fxfb] o3Ps foldingView, [Fxfb] YxZ2 localPort, [Fxfb] YxZ2 masterPort)
		{
			if (this.PortStyle != null)
			{
				if (!this.eVDy())
				{
					return this.PortStyle;
				}
				return (uxZs)this.PortStyle.Clone();
			}
			else
			{
				return null;
			}
		}

		[CanBeNull]
		protected virtual fxZm N0J0([Fxfb] o3Ps foldingView, [Fxfb] YxZ2 localPort, [Fxfb] YxZ2 masterPort)
		{
			if (this.PortLocationParameter != null)
			{
				if (!this.SVDr())
				{
					return this.PortLocationParameter;
				}
				return (fxZm)this.PortLocationParameter.Clone();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// A0qM is called on the state before AddFirstLabel adds the master's first label, when
		/// cVXz allows it.
		/// </summary>
		protected virtual void r0Je([Fxfb] N3SU state, [Fxfb] o3Ps foldingView, [Fxfb] zaldaNia.Graph.INode viewNode, [Fxfb] zaldaNia.Graph.INode masterNode)
		{
			state.A0qM();
			this.AddFirstLabel(foldingView, masterNode, state);
		}

		/// <summary>
		/// Only the master's first label is used. A null configured layout parameter or style falls
		/// back to the master label's own value, and the size comes from the virtual g0Jc.
		/// </summary>
		private void AddFirstLabel(o3Ps foldingView, zxZu master, Y30P state)
		{
			if (this.cVXz())
			{
				zaldaNia.Utils.IListEnumerable<sxyv> labels = master.Labels;
				if (labels.Count > 0)
				{
					sxyv masterLabel = labels[0];
					WxZ6 style = this.E0Jw(foldingView, null, masterLabel);
					Tx8L layoutParameter = this.W0Jx(foldingView, null, masterLabel);
					state.AddLabel(masterLabel.Text, layoutParameter ?? masterLabel.LayoutParameter, style ?? masterLabel.Style, this.g0Jc(masterLabel), masterLabel.Tag);
				}
			}
		}

		/// <summary>
		/// Default size for copied labels: the master label's PreferredSize, unchanged.
		/// </summary>
		protected virtual zaldaNia.Geometry.SizeD g0Jc([Fxfb] sxyv masterLabel)
		{
			return masterLabel.PreferredSize;
		}

		[CanBeNull]
		protected virtual WxZ6 E0Jw([Fxfb] o3Ps foldingView, [CanBeNull] sxyv localLabel, [Fxfb] sxyv masterLabel)
		{
			// A label owned by a port (YxZ2) takes bVDV and any other owner takes RVDw; W0Jx picks
			// zVDB or bVD0 in the same way.
			WxZ6 style = (masterLabel.Owner is YxZ2) ? this.bVDV : this.RVDw;
			if (style != null)
			{
				if (!this.vVD4())
				{
					return style;
				}
				return (WxZ6)style.Clone();
			}
			else
			{
				return null;
			}
		}

		[CanBeNull]
		protected virtual Tx8L W0Jx([Fxfb] o3Ps foldingView, [CanBeNull] sxyv localLabel, [Fxfb] sxyv masterLabel)
		{
			Tx8L layoutParameter = (masterLabel.Owner is YxZ2) ? this.zVDB : this.bVD0;
			if (layoutParameter != null)
			{
				if (!this.yVDC())
				{
					return layoutParameter;
				}
				return (Tx8L)layoutParameter.Clone();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Uses mVDj as the size, grows each dimension to the minimum reported by the view node's
		/// LxsH when one is found, and keeps the master node's center. Example: mVDj 40x30 with
		/// minimum 50x20 gives 50x30; a master at (100,200) sized 120x80 gives dx 70, dy 50 and
		/// layout (135,225,50,30), still centered on (160,240).
		/// </summary>
		protected virtual void f0JM([Fxfb] N3SU state, [Fxfb] o3Ps foldingView, [Fxfb] zaldaNia.Graph.INode viewNode, [Fxfb] zaldaNia.Graph.INode masterNode)
		{
			if (this.mVDj != null)
			{
				LxsH viewGroup = PxaH.TxaJ<LxsH>(viewNode);
				double width = this.mVDj.Value.Width;
				double height = this.mVDj.Value.Height;
				if (viewGroup != null)
				{
					zaldaNia.Geometry.SizeD minimumSize = viewGroup.Q04p(viewNode);
					width = Math.Max(minimumSize.Width, width);
					height = Math.Max(minimumSize.Height, height);
				}
				double dx = masterNode.Layout.Width - width;
				double dy = masterNode.Layout.Height - height;
				zaldaNia.Geometry.RectD layout = new zaldaNia.Geometry.RectD(masterNode.Layout.X + dx * 0.5, masterNode.Layout.Y + dy * 0.5, width, height);
				state.Layout = layout;
			}
		}
	}
}
