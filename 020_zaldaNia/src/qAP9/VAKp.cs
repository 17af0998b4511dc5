/*
 * Registers edge label areas as weighted obstacles in a partition, and marks each partition cell
 * with the labels it overlaps. When either of two configuration flags is on, ijNa adds each
 * label's padded box to the partition with a gAKv that carries the label and its weight. YjND
 * later gathers the gAKv data of a cell's obstacles into the RlMN.rlMx and RlMN.vlMg entries, and
 * sjN8 calls hYl7 for both keys.
 */
using System;
using System.Collections;

namespace qAP9
{
	internal class VAKp : uAKT
	{
		/// <summary>
		/// Pairs an obstacle owner, here a label, with its weight.
		/// </summary>
		internal class gAKv
		{
			internal readonly object rAKB;

			internal readonly double OAKE;

			internal gAKv(object owner, double weight)
			{
				this.rAKB = owner;
				this.OAKE = weight;
			}

			internal virtual object a()
			{
				return this.rAKB;
			}

			/// <summary>
			/// Returns null when the owner is not a PAYe.
			/// </summary>
			internal virtual PAYe b()
			{
				if (this.rAKB is PAYe)
				{
					return (PAYe)this.rAKB;
				}
				return null;
			}
		}

		/// <summary>
		/// The key of an optional graph data provider; labels for which it returns true are not
		/// registered.
		/// </summary>
		internal static readonly object mAK9 = "EdgeLabelPartitionExtension.IGNORE_LABEL_DP";

		/// <summary>
		/// Set in ijNa; when it is false, no labels are registered and YjND does nothing.
		/// </summary>
		internal bool xAKF;

		public override void ijNa(QlNU configuration, Plic partition)
		{
			base.ijNa(configuration, partition);
			bool flag = configuration.AjcI.njM3();
			this.xAKF = (flag || configuration.AjcI.Ejkv());
			if (this.xAKF)
			{
				LqyC graph = configuration.XjKM;
				IDataProvider weightMap = graph.ijb7(bALm.WALT);
				IDataProvider ignoreMap = graph.ijb7(VAKp.mAK9);
				fqJR cursor = graph.Cjbp();
				while (cursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					// Edges for which Hjkq().fjbI holds are skipped, together with all their
					// labels.
					if (!configuration.Hjkq().fjbI(edge))
					{
						RAY7 edgeLayout = graph.Pj2h(edge);
						eAYX sourceLayout = graph.yj2l(edge.Source);
						eAYX targetLayout = graph.yj2l(edge.Target);
						PAYe[] labels = graph.tj2G(edge);
						for (int i = 0; i < labels.Length; i++)
						{
							PAYe label = labels[i];
							if (ignoreMap == null || !ignoreMap.GetBool(label))
							{
								// A margin of 3.0 pads each side; for example, a 20 by 10 box at
								// (5, 5) becomes 26 by 16 at (2, 2).
								vAxE bounds = VAKp.a(label, edgeLayout, sourceLayout, targetLayout, 3.0);
								partition.uYlP(bounds, VAKp.a(label, weightMap));
							}
						}
					}
					cursor.fj57();
				}
			}
		}

		internal static vAxE a(PAYe label, RAY7 edgeLayout, eAYX sourceLayout, eAYX targetLayout, double margin)
		{
			vAxE bounds = VAKp.a(label, edgeLayout, sourceLayout, targetLayout).Oje4;
			return new vAxE(bounds.X - margin, bounds.Y - margin, bounds.Width + 2 * margin, bounds.Height + 2 * margin);
		}

		internal static nhmK a(PAYe label, RAY7 edgeLayout, eAYX sourceLayout, eAYX targetLayout)
		{
			Bhm5 size = label.CjeS.lj5o;
			return label.hjez.HjEM(size, edgeLayout, sourceLayout, targetLayout, label.djeQ);
		}

		internal static VAKp.gAKv a(object owner, IDataProvider weightMap)
		{
			// The weight is 1.0 when no weight provider is registered.
			return new VAKp.gAKv(owner, (weightMap == null) ? 1.0 : weightMap.GetDouble(owner));
		}

		public override void YjND(wlMu cell)
		{
			if (!this.xAKF)
			{
				return;
			}
			Lqf3 owners = new Lqf3();
			Lqf3 weights = new Lqf3();
			System.Collections.Generic.IList<object> obstacles = base.DjNf().HYq3(cell);
			int num = 0;
			while (true)
			{
				if (num < obstacles.Count)
				{
					YlMA obstacle = (YlMA)obstacles[num];
					object data = obstacle.tYlv();
					if (data is VAKp.gAKv)
					{
						VAKp.gAKv labelData = (VAKp.gAKv)data;
						owners.Add(labelData.rAKB);
						weights.Add(labelData.OAKE);
					}
					num++;
					continue;
				}
				// Owners and weights are parallel lists, so index i in one matches index i in the
				// other. A cell with no label obstacle gets neither entry.
				if (owners.get_Count() > 0)
				{
					cell.IYlM(RlMN.rlMx, owners);
					cell.IYlM(RlMN.vlMg, weights);
				}
				return;
			}
		}

		public override void sjN8(wlMu cell)
		{
			cell.hYl7(RlMN.rlMx);
			cell.hYl7(RlMN.vlMg);
		}
	}
}
