/*
 * An abstract stripe that keeps its own label list, style, size, insets, minimum size, tag, change
 * counter and layout, and draws itself with its labels. Label changes go through the nested WxkX
 * editor, which binds StripeLabel instances to the stripe and raises the change counter when a
 * label is created, added or removed, or its style changes. LabeledVisualCreator draws the style
 * visual followed by one visual per label, saves the counter value with that container, and
 * rebuilds everything when the value differs on update. The Layout getter calls the abstract h0oi
 * whenever the parent's counters have moved. Clone rebuilds the labels, counter and layout for the
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Labels;
using zaldaNia.Graph.Styles;
using zaldaNia.Utils;

namespace zxGs
{
	internal abstract class zxHk : MxHz, zxZu, GxZi, VxaX, Mxyi, ICloneable
	{
		/// <summary>
		/// Edits the labels of one stripe. Setters compare with the current value first, so an
		/// unchanged value never throws, even for a label of another type. Only a changed style of
		/// an existing label raises the counter; text, size, parameter and tag changes do not.
		/// </summary>
		internal sealed class WxkX : Bxks
		{
			private class StripeLabel : YxkF, JxJW.Ox17
			{
				public StripeLabel(zxZu owner, [Fxfb] Tx8L layoutParameter, string text) : base(owner, text, layoutParameter)
				{
				}

				/// <summary>
				/// Routes the lookup through F0oH when the parent found by SSl6 is a JxJW, so the
				/// parent can override what a stripe label offers. Otherwise the base lookup is
				/// used.
				/// </summary>
				public override object Lookup(Type type)
				{
					zxHk stripe = Owner as zxHk;
					JxJW lookupProvider = ((stripe != null) ? (stripe.SSl6() as JxJW) : null);
					if (lookupProvider != null)
					{
						return lookupProvider.F0oH(this, type);
					}
					return base.Lookup(type);
				}

				/// <summary>
				/// Returns an LxAB for xxA0, null for IxAe, QxAM and YxAj so those services are
				/// unavailable, and the base lookup for any other type.
				/// </summary>
				public object i05f(Type type)
				{
					if (type == typeof(xxA0))
					{
						return new LxAB(this);
					}
					if (type == typeof(IxAe) || type == typeof(QxAM) || type == typeof(YxAj))
					{
						return null;
					}
					return base.Lookup(type);
				}
			}

			private readonly zxHk stripe;

			public WxkX(zxHk owner)
			{
				stripe = owner;
			}

			/// <summary>
			/// The label is checked with S0L2 before it joins the list, so a rejected label is
			/// never stored and the counter stays the same. On success the counter goes up by one,
			/// for example from 4 to 5, which makes the next UpdateVisual rebuild the visual.
			/// </summary>
			public sxyv W05r(Tx8L layoutParameter, WxZ6 style, string text, SizeD preferredSize, object tag)
			{
				StripeLabel label = new StripeLabel(stripe, layoutParameter, text)
				{
					Style = style,
					Tag = tag,
					PreferredSize = preferredSize
				};
				if (!layoutParameter.S0L2(label))
				{
					throw new ArgumentException("The parameter does not support this kind of label.", "layoutParameter");
				}
				stripe.labels.qxAa(label);
				ChangeCounter counter = stripe.changeCounter;
				long next = counter.GetCount() + 1;
				counter.SetCount(next);
				return label;
			}

			/// <summary>
			/// Only a StripeLabel is accepted. It is re-owned by this stripe before it is appended.
			/// </summary>
			public void B05o(sxyv label)
			{
				StripeLabel stripeLabel = label as StripeLabel;
				if (stripeLabel == null)
				{
					throw new ArgumentException("Invalid label type");
				}
				stripeLabel.Owner = stripe;
				stripe.labels.qxAa(stripeLabel);
				ChangeCounter counter = stripe.changeCounter;
				long next = counter.GetCount() + 1;
				counter.SetCount(next);
			}

			/// <summary>
			/// Any label is passed to rxAf, but the owner is cleared only on a StripeLabel.
			/// </summary>
			public void G055(sxyv label)
			{
				StripeLabel stripeLabel = label as StripeLabel;
				if (stripeLabel != null)
				{
					stripeLabel.Owner = null;
				}
				stripe.labels.rxAf(label);
				ChangeCounter counter = stripe.changeCounter;
				long next = counter.GetCount() + 1;
				counter.SetCount(next);
			}

			public void K054(sxyv label, SizeD preferredSize)
			{
				if (!(preferredSize == label.PreferredSize))
				{
					if (!(label is StripeLabel stripeLabel))
					{
						throw new InvalidOperationException("Cannot set the preferred size of a label that is not bound to a table item.");
					}
					stripeLabel.PreferredSize = preferredSize;
				}
			}

			public void P059(sxyv label, string text)
			{
				if (!(text == label.Text))
				{
					if (!(label is StripeLabel stripeLabel))
					{
						throw new InvalidOperationException("Cannot set the text of a label that is not bound to a table item.");
					}
					stripeLabel.Text = text;
				}
			}

			public void x05Q(sxyv label, Tx8L layoutParameter)
			{
				if (layoutParameter != label.LayoutParameter)
				{
					if (!(label is StripeLabel stripeLabel))
					{
						throw new InvalidOperationException("Cannot set the model parameter of a label that is not bound to a table item.");
					}
					stripeLabel.LayoutParameter = layoutParameter;
				}
			}

			/// <summary>
			/// Raising the counter here sends the next UpdateVisual down the full rebuild path
			/// rather than the in-place update.
			/// </summary>
			public void D05C(sxyv label, WxZ6 style)
			{
				if (style != label.Style)
				{
					if (!(label is StripeLabel stripeLabel))
					{
						throw new InvalidOperationException("Cannot set the style of a label that is not bound to a table item.");
					}
					stripeLabel.Style = style;
					ChangeCounter counter = stripe.changeCounter;
					long next = counter.GetCount() + 1;
					counter.SetCount(next);
				}
			}

			public void I05q(sxyv label, object tag)
			{
				if (tag != label.Tag)
				{
					if (!(label is StripeLabel stripeLabel))
					{
						throw new InvalidOperationException("Cannot set the tag of a label that is not bound to a table item.");
					}
					stripeLabel.Tag = tag;
				}
			}
		}

		/// <summary>
		/// Builds the stripe's visual as a container whose child 0 is the style visual and whose
		/// later children are label visuals in label order.
		/// </summary>
		private class LabeledVisualCreator : mx2Q
		{
			/// <summary>
			/// Snapshot stored with a container: the counter value, the owning stripe, and one
			/// entry per label with its child index.
			/// </summary>
			private class RenderState
			{
				public long Version { private get; set; }

				public List<LabelVisualEntry> Entries { get; private set; }

				public zxHk Owner { private get; set; }

				public RenderState()
				{
					Entries = new List<LabelVisualEntry>();
				}

				/// <summary>
				/// Two states match only when both the counter value and the owner agree. The owner
				/// is compared with Equals.
				/// </summary>
				public bool Matches(RenderState other)
				{
					if (other.Version == Version)
					{
						return other.Owner.Equals(Owner);
					}
					return false;
				}

				public override bool Equals(object obj)
				{
					if (obj != null && obj.GetType() == typeof(RenderState))
					{
						return Matches((RenderState)obj);
					}
					return false;
				}
			}

			private class LabelVisualEntry
			{
				public sxyv Label { get; set; }

				public int Index { get; set; }

				public Visual Visual { get; set; }
			}

			/// <summary>
			/// Presents the stripe as an INode whose style is VoidNodeStyle. The Tag setter ignores
			/// values, and the labels are wrapped so that their Owner is this adapter.
			/// </summary>
			private class NodeAdapter : INode, Lx9w, GxZi, VxaX, Mxyi, zxZu
			{
				private readonly zxHk stripe;

				public NodeAdapter(zxHk owner)
				{
					stripe = owner;
				}

				/// <summary>
				/// Any MxHz request returns the stripe, Mxyi returns the adapter, and WxkL returns
				/// the stripe's parent from SSl6. Everything else goes to the stripe's own Lookup.
				/// </summary>
				public object Lookup(Type type)
				{
					if (typeof(MxHz).IsAssignableFrom(type))
					{
						return stripe;
					}
					if (type == typeof(Mxyi))
					{
						return this;
					}
					if (type == typeof(WxkL))
					{
						return stripe.SSl6();
					}
					return stripe.Lookup(type);
				}

				public object Tag
				{
					get
					{
						return stripe.Tag;
					}
					set
					{
					}
				}

				public IListEnumerable<YxZ2> H0yA()
				{
					return qxAJ<YxZ2>.OxA1;
				}

				public IListEnumerable<sxyv> Labels => WrapLabels(stripe.Labels);

				/// <summary>
				/// Builds a new list of new wrappers on each call, so two reads never return the
				/// same wrapper objects.
				/// </summary>
				private IListEnumerable<sxyv> WrapLabels(IListEnumerable<sxyv> source)
				{
					IList<sxyv> list = new List<sxyv>(source.Count);
					foreach (sxyv item in source)
					{
						list.Add(new LabelWrapper(this, item));
					}
					return new zxAp<sxyv>((IEnumerable<sxyv>)list);
				}

				public GxoV Layout => stripe.Layout;

				public Fxkm Style => VoidNodeStyle.Instance;
			}

			/// <summary>
			/// Forwards every member to the wrapped label except Owner, which returns the owner
			/// given at construction.
			/// </summary>
			private class LabelWrapper : sxyv, GxZi, VxaX, Mxyi
			{
				private readonly zxZu owner;

				private readonly sxyv wrapped;

				public LabelWrapper(zxZu labelOwner, sxyv label)
				{
					owner = labelOwner;
					wrapped = label;
				}

				public object Lookup(Type type)
				{
					return wrapped.Lookup(type);
				}

				public object Tag
				{
					get
					{
						return wrapped.Tag;
					}
					set
					{
						wrapped.Tag = value;
					}
				}

				public WxZ6 Style => wrapped.Style;

				public SizeD PreferredSize => wrapped.PreferredSize;

				public zxZu Owner => owner;

				public string Text => wrapped.Text;

				public Tx8L LayoutParameter => wrapped.LayoutParameter;
			}

			private readonly zxHk stripe;
			private NodeAdapter nodeAdapter;

			public LabeledVisualCreator(zxHk owner)
			{
				stripe = owner;
			}

			public Visual CreateVisual(BxAn context)
			{
				nodeAdapter = new NodeAdapter(stripe);
				lxAF container = new lxAF();
				// The style visual must be added first, because UpdateVisual later reads it back
				// from index 0.
				Visual styleVisual = stripe.Style.Renderer.GetVisualCreator(stripe, stripe.Style).CreateVisual(context);
				container.Add(styleVisual);
				RenderState state = CreateRenderState(stripe);
				// The state is attached before the label visuals are added. Its Entries list is
				// filled in by the next step, so the stored state ends up complete.
				dxTS.axTM<RenderState>(container, state);
				// Without a ChangeCounter there is no state, and the entries go to a list that is
				// dropped.
				List<LabelVisualEntry> entries = state?.Entries ?? new List<LabelVisualEntry>();
				AddLabelVisuals(stripe, context, container, entries);
				gxTG.TxT8(context, container, new wxTR(container.hxAh));
				return container;
			}

			private static RenderState CreateRenderState(zxHk owner)
			{
				ChangeCounter counter = PxaH.TxaJ<ChangeCounter>(owner);
				if (counter != null)
				{
					RenderState state = new RenderState();
					state.Version = counter.GetCount();
					state.Owner = owner;
					return state;
				}
				return null;
			}

			/// <summary>
			/// Falls back to a fresh build when there is no counter or the old visual is not a
			/// container. If the saved state differs, the old container is passed to hxAh with true
			/// before the rebuild. Otherwise the existing children are updated in place.
			/// </summary>
			public Visual UpdateVisual(BxAn context, Visual oldVisual)
			{
				ChangeCounter counter = PxaH.TxaJ<ChangeCounter>(stripe);
				lxAF container = oldVisual as lxAF;
				if (counter == null || container == null)
				{
					return CreateVisual(context);
				}
				RenderState oldState = dxTS.RxTB<RenderState>(oldVisual);
				RenderState newState = CreateRenderState(stripe);
				if (oldState == null || newState == null || !oldState.Matches(newState))
				{
					container.hxAh(context, oldVisual, true);
					return CreateVisual(context);
				}
				// Child 0 holds the style visual, as placed by CreateVisual. A replaced visual is
				// swapped in and the old one is passed to JxTj.
				Visual styleVisual = container.pxT3[0];
				Visual updatedStyleVisual = stripe.Style.Renderer.GetVisualCreator(stripe, stripe.Style).UpdateVisual(context, styleVisual);
				if ((object)updatedStyleVisual != styleVisual)
				{
					container.pxT3[0] = updatedStyleVisual;
					gxTG.JxTj(context, styleVisual);
				}
				UpdateLabelVisuals(context, container, oldState.Entries);
				gxTG.TxT8(context, container, new wxTR(container.hxAh));
				return container;
			}

			private void AddLabelVisuals(zxHk owner, BxAn context, lxAF container, List<LabelVisualEntry> entries)
			{
				foreach (sxyv label in owner.Labels)
				{
					AddLabelVisual(label, context, container, entries);
				}
			}

			private void AddLabelVisual(sxyv label, BxAn context, lxAF container, List<LabelVisualEntry> entries)
			{
				Visual visual = CreateLabelVisual(label, context);
				container.Add(visual);
				entries.Add(new LabelVisualEntry
				{
					Label = label,
					Visual = visual,
					Index = container.pxT3.Count - 1
				});
			}

			/// <summary>
			/// Only the entries recorded at creation are visited. Adding or removing a label raises
			/// the counter, and that forces the rebuild path, so the recorded indices stay valid
			/// here.
			/// </summary>
			private void UpdateLabelVisuals(BxAn context, lxAF container, IEnumerable<LabelVisualEntry> entries)
			{
				using IEnumerator<LabelVisualEntry> enumerator = entries.GetEnumerator();
				while (enumerator.MoveNext())
				{
					LabelVisualEntry current = enumerator.Current;
					Visual oldVisual = current.Visual;
					sxyv label = current.Label;
					Visual newVisual = label.Style.Renderer.GetVisualCreator(label, label.Style).UpdateVisual(context, oldVisual);
					if ((object)newVisual != oldVisual)
					{
						current.Visual = newVisual;
						container.pxT3[current.Index] = newVisual;
						gxTG.JxTj(context, oldVisual);
					}
				}
			}

			private static Visual CreateLabelVisual(sxyv label, BxAn context)
			{
				return label.Style.Renderer.GetVisualCreator(label, label.Style).CreateVisual(context);
			}
		}

		private ixA8 labels = new ixA8();

		private LabeledVisualCreator visualCreator;

		private double size;

		private InsetsD insets;

		private double minimumSize;

		private kxly style = new NodeStyleStripeStyleAdapter();

		private ChangeCounter changeCounter = new ChangeCounter();

		/// <summary>
		/// Both cached counts start at -1, so the first read of Layout with both counters present
		/// always calls h0oi.
		/// </summary>
		private long lastChangeCount = -1L;

		private long lastLayoutCount = -1L;

		protected cxkp oxHY = new SxoS();

		private object tag;

		public kxly Style => style;

		public double JSlI()
		{
			return size;
		}

		public void a(double value)
		{
			size = value;
		}

		public InsetsD Insets => insets;

		public double VSli()
		{
			return minimumSize;
		}

		public WxkL SSl6()
		{
			MxHz parent = nx1A.Bx1h(this);
			if (parent == null)
			{
				return null;
			}
			return parent.O0o2;
		}

		/// <summary>
		/// With a parent, h0oi runs when either counter is missing, or when either differs from the
		/// cached value. For example, cached counts of 3 and 7 against current counts of 3 and 8
		/// cause a call and store 8. Without a parent, h0oi runs on every read.
		/// </summary>
		public GxoV Layout
		{
			get
			{
				if (SSl6() != null)
				{
					ChangeCounter counter = PxaH.TxaJ<ChangeCounter>(SSl6());
					StructureCounter layoutCounter = PxaH.TxaJ<StructureCounter>(SSl6());
					if (layoutCounter == null || counter == null)
					{
						h0oi();
					}
					else if (lastLayoutCount != layoutCounter.GetCount() || lastChangeCount != counter.GetCount())
					{
						lastLayoutCount = layoutCounter.GetCount();
						lastChangeCount = counter.GetCount();
						h0oi();
					}
				}
				else
				{
					h0oi();
				}
				return oxHY;
			}
		}

		/// <summary>
		/// Only ChangeCounter is resolved here; any other type gives null.
		/// </summary>
		public virtual object Lookup(Type type)
		{
			if (type == typeof(ChangeCounter))
			{
				return changeCounter;
			}
			return null;
		}

		protected abstract void h0oi();

		protected mx2Q oxHA()
		{
			// Created on first use and then reused, so one creator serves every render of this
			// stripe.
			return visualCreator ?? (visualCreator = new LabeledVisualCreator(this));
		}

		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		public IListEnumerable<sxyv> Labels => labels;

		/// <summary>
		/// Assigning the same style reference does not raise the counter.
		/// </summary>
		internal void a(kxly value)
		{
			if (style != value)
			{
				style = value;
				ChangeCounter counter = changeCounter;
				long next = counter.GetCount() + 1;
				counter.SetCount(next);
			}
		}

		internal void a(InsetsD value)
		{
			insets = value;
		}

		internal void b(double value)
		{
			minimumSize = value;
		}

		/// <summary>
		/// MemberwiseClone copies references, so the label list, visual creator, counter and layout
		/// are replaced to stop the copy from sharing them. The labels list is swapped before the
		/// loop, so the editor from the copy's lookup adds the converted labels to the copy. The
		/// copy's counter is replaced only after that loop.
		/// </summary>
		public virtual object Clone()
		{
			VxTL cloneHelper = PxaH.ixa1<VxTL>(this);
			zxHk copy = (zxHk)MemberwiseClone();
			copy.a(cloneHelper.K05T(Style, this));
			copy.Tag = cloneHelper.H05A(Tag, this);
			copy.a(Insets);
			copy.labels = new ixA8();
			copy.visualCreator = null;
			Bxks labelEditor = PxaH.ixa1<Bxks>(copy);
			foreach (sxyv label in Labels)
			{
				labelEditor.W05r(cloneHelper.f05p(label.LayoutParameter, label), cloneHelper.n05X(label.Style, label), label.Text, label.PreferredSize, cloneHelper.d05D(label.Tag, label));
			}
			copy.changeCounter = new ChangeCounter();
			copy.oxHY = new SxoS((GxoV)oxHY);
			return copy;
		}

		/// <summary>
		/// Returns a clone when the item is ICloneable; otherwise returns the same instance.
		/// </summary>
		protected virtual MxHz a(MxHz item)
		{
			if (item is ICloneable)
			{
				return (MxHz)((ICloneable)item).Clone();
			}
			return item;
		}
	}
}
