/*
 * Runs a core layout wrapped in a chain of configurable stages. ApplyLayout checks the graph once
 * through ijiU and marks it with NodeSizeCheckedKey, then builds a new chain and calls ApplyLayout
 * on its outermost element. The chain starts from a CoreLayouter that calls the subclass's Yji9.
 * Around it come the sequence stages, then each enabled built-in stage in a fixed order, then the
 * leading stages. Every stage's fjMc is set to the layouter it wraps. Because the chain is rebuilt
 * on every call, stage settings can change between calls.
 */
using System;
using System.Collections.Generic;
using qAIS;
using qAMR;
using qAPs;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>Base class for multi-stage graph layout algorithms.</summary>
	public abstract class bAT6 : jAYF
	{
		/// <summary>
		/// Graph-level marker that ijiU has already run. Whoever adds it removes it in a finally
		/// block, so nested calls run the check once and never strip an outer caller's marker.
		/// </summary>
		private static readonly ThhK<bool> NodeSizeCheckedKey = new ThhK<bool>(typeof(bAT6), "MultiStageLayout", "MultiStageLayoutNodeSizeCheckedDpKey");

		private mqZr secondStage;

		private mqZr firstStage;

		private mqZr fifthStage;

		private mqZr sixthStage;

		private mqZr orientationStage;

		private mqZr fourthStage;

		private mqZr seventhStage;

		/// <summary>
		/// Defaults: the first, second, fifth, orientation and seventh stages are on; the fourth
		/// and sixth are off.
		/// </summary>
		internal bool firstStageEnabled = true;

		internal bool sixthStageEnabled;

		internal bool secondStageEnabled = true;

		internal bool fourthStageEnabled;

		internal bool fifthStageEnabled = true;

		internal bool orientationStageEnabled = true;

		internal bool seventhStageEnabled = true;

		/// <summary>
		/// Stages from wjiF; the last one added ends up outermost in the chain.
		/// </summary>
		internal IList<object> leadingStages;

		/// <summary>
		/// Stages from LjiT; they are wrapped in reverse, so the first one added is outermost among
		/// them.
		/// </summary>
		internal IList<object> sequenceStages;

		public bAT6()
		{
			leadingStages = new Lqf3(5);
			sequenceStages = new Lqf3(5);
			secondStage = new KlRg(null);
			firstStage = new ElqN(null);
			fifthStage = new KVln(null);
			sixthStage = new VlG3(null);
			orientationStage = new zAM9();
			fourthStage = new IlCw();
			((IlCw) fourthStage).wjkF(0L);
			seventhStage = new xlQW(null);
		}

		public abstract void Yji9([NotNull] LqyC graph);

		/// <summary>Does a sanity check of the graph.</summary>
		/// <remarks>
		/// This method is an extension point that can be used by subclasses to
		/// validate constraints of the input graph.
		/// </remarks>
		/// <param name="graph"></param>
		protected virtual void ijiU([NotNull] LqyC graph)
		{
			VlAI.a(graph);
		}

		/// <summary>Adds a new layout stage.</summary>
		/// <remarks>
		/// Stages that are added using this method are invoked before
		/// sequence stages.
		/// </remarks>
		public virtual void wjiF([NotNull] mqZr stage)
		{
			leadingStages.Add(stage);
		}

		/// <summary>Adds a new layout sequence stage.</summary>
		/// <remarks>
		/// The order in which sequence stages
		/// are added is also the order in which they are invoked.
		/// </remarks>
		public virtual void LjiT([NotNull] mqZr stage)
		{
			sequenceStages.Add(stage);
		}

		/// <summary>Removes a layout stage.</summary>
		public virtual void fji0([NotNull] mqZr stage)
		{
			// Removes the first occurrence from each list; a stage found in neither list is
			// ignored.
			int index = leadingStages.IndexOf(stage);
			if (index >= 0)
			{
				mqf8.a<object>(leadingStages, index);
			}
			index = sequenceStages.IndexOf(stage);
			if (index >= 0)
			{
				mqf8.a<object>(sequenceStages, index);
			}
		}

		/// <summary>
		/// A stage set through these properties is used only while its enable flag is true.
		/// </summary>
		[NotNull]
		public virtual mqZr mji6
		{
			get
			{
				return fourthStage;
			}
			set
			{
				fourthStage = value;
			}
		}

		[NotNull]
		public virtual mqZr gjiE
		{
			get
			{
				return secondStage;
			}
			set
			{
				secondStage = value;
			}
		}

		[NotNull]
		public virtual mqZr vjib
		{
			get
			{
				return firstStage;
			}
			set
			{
				firstStage = value;
			}
		}

		[NotNull]
		public virtual mqZr zjiN
		{
			get
			{
				return fifthStage;
			}
			set
			{
				fifthStage = value;
			}
		}

		[NotNull]
		public virtual mqZr ejic
		{
			get
			{
				return sixthStage;
			}
			set
			{
				sixthStage = value;
			}
		}

		[NotNull]
		public virtual mqZr djig
		{
			get
			{
				return seventhStage;
			}
			set
			{
				seventhStage = value;
			}
		}

		[NotNull]
		public virtual mqZr DjiW
		{
			get
			{
				return orientationStage;
			}
			set
			{
				orientationStage = value;
			}
		}

		/// <summary>Returns whether the orientating stage is invoked.</summary>
		public virtual bool MjiC()
		{
			return orientationStageEnabled;
		}

		/// <summary>Specifies if the orientating stage should be invoked.</summary>
		/// <param name="enabled">true if the orientating stage should be used, false otherwise
		/// </param>
		public virtual void hjir(bool enabled)
		{
			orientationStageEnabled = enabled;
		}

		/// <summary>Returns the orientation of the core algorithm's layout.</summary>
		public virtual YqQ4 ojiL()
		{
			// Orientation is read only from a zAM9 stage; any other stage type gives the default
			// value.
			zAM9 orienter = orientationStage as zAM9;
			if (orienter != null)
			{
				return orienter.JjMQ;
			}
			return default(YqQ4);
		}

		/// <summary>Sets the orientation for the core algorithm's layout.</summary>
		public virtual void wjin(YqQ4 orientation)
		{
			zAM9 orienter = orientationStage as zAM9;
			if (orienter != null)
			{
				// Only raw values 0 to 3 pass. When the stage isn't a zAM9, the check is skipped
				// and no error is raised.
				sbyte value = (sbyte) orientation;
				if (value < 0 || value > 3)
				{
					throw new ArgumentException("Invalid layout orientation value: " + value.ToString());
				}
				orienter.JjMQ = orientation;
			}
		}

		public virtual bool Tjia()
		{
			return secondStageEnabled;
		}

		public virtual void QjiD(bool enabled)
		{
			secondStageEnabled = enabled;
		}

		public virtual bool qjiI()
		{
			return fourthStageEnabled;
		}

		public virtual void Jjif(bool enabled)
		{
			fourthStageEnabled = enabled;
		}

		public virtual bool ojiZ()
		{
			return seventhStageEnabled;
		}

		public virtual void sjiy(bool enabled)
		{
			seventhStageEnabled = enabled;
		}

		public virtual bool xji4()
		{
			return fifthStageEnabled;
		}

		public virtual void RjiQ(bool enabled)
		{
			fifthStageEnabled = enabled;
		}

		public virtual bool yjMH()
		{
			return firstStageEnabled;
		}

		public virtual void VjMA(bool enabled)
		{
			firstStageEnabled = enabled;
		}

		public virtual bool mjMq()
		{
			return sixthStageEnabled;
		}

		public virtual void LjMl(bool enabled)
		{
			sixthStageEnabled = enabled;
		}

		/// <summary>
		/// Turns off all seven built-in stages; stages added through wjiF or LjiT stay in the
		/// chain.
		/// </summary>
		public virtual void qjMh()
		{
			sixthStageEnabled = false;
			firstStageEnabled = false;
			fourthStageEnabled = false;
			secondStageEnabled = false;
			fifthStageEnabled = false;
			orientationStageEnabled = false;
			seventhStageEnabled = false;
		}

		/// <summary>
		/// Builds from the inside out and overwrites each stage's fjMc, so a stage instance is
		/// linked only into the latest chain. With the defaults, one sequence stage S and one
		/// leading stage L, the result is L, seventh, fifth, fourth-free orientation, second,
		/// first, S, then the core.
		/// </summary>
		private jAYF BuildLayoutChain()
		{
			jAYF layouter = new CoreLayouter(this);
			for (int index = sequenceStages.Count - 1; index >= 0; index--)
			{
				mqZr stage = (mqZr) sequenceStages[index];
				stage.fjMc = layouter;
				layouter = stage;
			}
			if (firstStageEnabled)
			{
				firstStage.fjMc = layouter;
				layouter = firstStage;
			}
			if (secondStageEnabled)
			{
				secondStage.fjMc = layouter;
				layouter = secondStage;
			}
			if (orientationStageEnabled)
			{
				orientationStage.fjMc = layouter;
				layouter = orientationStage;
			}
			if (fourthStageEnabled)
			{
				fourthStage.fjMc = layouter;
				layouter = fourthStage;
			}
			if (fifthStageEnabled)
			{
				fifthStage.fjMc = layouter;
				layouter = fifthStage;
			}
			if (sixthStageEnabled)
			{
				sixthStage.fjMc = layouter;
				layouter = sixthStage;
			}
			if (seventhStageEnabled)
			{
				seventhStage.fjMc = layouter;
				layouter = seventhStage;
			}
			for (int index = 0; index < leadingStages.Count; index++)
			{
				mqZr stage = (mqZr) leadingStages[index];
				stage.fjMc = layouter;
				layouter = stage;
			}
			return layouter;
		}

		public virtual void ApplyLayout([NotNull] LqyC graph)
		{
			bool keyAdded = false;
			// The check runs only when no marker exists yet, and keyAdded records that this call
			// owns the marker.
			if (graph.ijb7(NodeSizeCheckedKey) == null)
			{
				ijiU(graph);
				graph.ujeh(NodeSizeCheckedKey, Jh3E.oh3x(true));
				keyAdded = true;
			}
			try
			{
				BuildLayoutChain().ApplyLayout(graph);
			}
			finally
			{
				if (keyAdded)
				{
					graph.Ijbk(NodeSizeCheckedKey);
				}
			}
		}

		/// <summary>
		/// Innermost element of the chain. It repeats the marker check, so ijiU also runs when the
		/// graph arriving here lacks the marker, and is skipped when the graph is already marked.
		/// </summary>
		internal class CoreLayouter : jAYF
		{
			private readonly bAT6 layout;

			public virtual void ApplyLayout(LqyC graph)
			{
				bool keyAdded = false;
				if (graph.ijb7(bAT6.NodeSizeCheckedKey) == null)
				{
					layout.ijiU(graph);
					graph.ujeh(bAT6.NodeSizeCheckedKey, Jh3E.oh3x(true));
					keyAdded = true;
				}
				try
				{
					layout.Yji9(graph);
				}
				finally
				{
					if (keyAdded)
					{
						graph.Ijbk(bAT6.NodeSizeCheckedKey);
					}
				}
			}

			internal CoreLayouter(bAT6 layout)
			{
				this.layout = layout;
			}
		}
	}
}
