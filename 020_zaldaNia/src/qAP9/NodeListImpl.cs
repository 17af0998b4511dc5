/*
 * Builds and scores placement candidates for labels attached to nodes of a graph. ModelLabelItem
 * fills its candidate list (rVS7) from the label's model: either one candidate at the label's
 * current parameter, or every candidate that model offers. LabelCandidateFactory does the same for
 * a node label, and can also express candidates of a different model in the label's own model.
 * Models that fail a round-trip test, and a missing model, fall back to "free" candidates laid out
 * in columns and rows around the node's bounds.
 */
namespace qAP9
{

	/// <summary>
	/// Wraps one node label as a candidate-bearing item whose candidates are rebuilt from the
	/// label's model by ejC9.
	/// </summary>
	internal class ModelLabelItem : hVSi
    {
		internal gAYd Label;

		public ModelLabelItem(int id, gAYd label) : base(id)
		{
			jVSk = 0;
			Label = label;
		}

		/// <summary>
		/// When c() is true, only the label's present placement is offered; otherwise the model's
		/// full candidate set is used. With a null model, rVS7 is left untouched.
		/// </summary>
		public override void ejC9(LqyC graph)
		{
			uq4l model = Label.hjez;
			object parameter = Label.djeQ;
			rAp6 node = graph.AjLW(Label);
			if (c())
			{
				if (model != null)
				{
					// An unset parameter falls back to the model's RjDA, so the single candidate
					// always carries a parameter from the model.
					if (parameter == null)
					{
						parameter = model.RjDA;
					}
					Bhm5 size = Label.CjeS.lj5o;
					rVS7 = new qqOh();
					rVS7.Add(new Rlq1(model.HjEM(size, graph.OjLx(node), parameter), parameter, Label, false));
				}
			}
			else if (model != null)
				rVS7 = model.ejEi(Label, graph.OjLx(node));
		}

		public override void YjCU()
		{
			// Resets the label's parameter to its model's RjDA.
			Label.djeQ = Label.hjez.RjDA;
		}

		public override string ToString()
		{
			return Label.ToString();
		}
    }


    internal class LabelCandidateFactory
	{
		/// <summary>
		/// A 30 by 30 layout used by IsFreeModel as the reference node for its round-trip test.
		/// </summary>
		private static readonly eAYX TestBounds = new RAYx(0, 0, 30, 30);

		/// <summary>
		/// Three boxes with different positions, sizes and up vectors; a model passes IsFreeModel
		/// only if it can reproduce all of them.
		/// </summary>
		private static readonly nhmK[] TestBoxes = {new nhmK(15, 5, 30, 10, 1, 0), new nhmK(- 15, - 15, 100, 30, 0.5, 0.5), new nhmK(50, 90, 40, 15, 0, - 1)};

		private LabelCandidateFactory()
		{
		}

		/// <summary>
		/// Chooses among three modes: currentOnly gives one candidate at the current box; a null
		/// candidateModel, or the label's own model, gives that model's candidates; any other model
		/// has its candidates generated on a temporary label and mapped back into the label's
		/// model.
		/// </summary>
		internal static qqOh CreateCandidates(LqyC graph, rAp6 node, gAYd label, uq4l candidateModel, bool currentOnly)
		{
			qqOh candidates = new qqOh();
			eAYX nodeLayout = graph.yj2l(node);
			uq4l model = label.hjez;
			// A missing parameter is taken from the model's RjDA; with no model the box below is
			// the label's own CjeS.
			object parameter = label.djeQ ?? (model != null ? model.RjDA : null);
			nhmK box = model != null ? model.HjEM(label.CjeS.lj5o, nodeLayout, parameter) : label.CjeS;
			if (currentOnly)
			{
				candidates.Add(new Rlq1(box, parameter, label, false));
			}
			else if (candidateModel == null || (object) candidateModel == (object) model)
			{
				candidates.WqOY(CreateModelCandidates(graph, node, label, model));
			}
			else
			{
				// Finds the candidate model's parameter for the current box so the temporary label
				// starts where the real label is.
				object candidateParameter = candidateModel.GjEb(box, nodeLayout);
				gAYd candidateLabel = CreateTemporaryLabel(label.CjeS, candidateModel, candidateParameter);
				WVYw cursor = CreateModelCandidates(graph, node, candidateLabel, candidateModel).Cursor();
				while (cursor.vj5N())
				{
					Rlq1 candidate = (Rlq1) cursor.sj55;
					candidates.Add(ConvertCandidate(candidate, label, model, nodeLayout));
					cursor.fj57();
				}
			}
			return candidates;
		}

		private static qqOh CreateFreeCandidates(LqyC graph, rAp6 node, gAYd label)
		{
			return CreateFreeCandidates(graph, node, label, 4.0);
		}

		/// <summary>
		/// A null model, and any model IsFreeModel accepts, falls back to free candidates at
		/// distance 4.
		/// </summary>
		private static qqOh CreateModelCandidates(LqyC graph, rAp6 node, gAYd label, uq4l model)
		{
			eAYX nodeLayout = graph.yj2l(node);
			return model != null && !IsFreeModel(model) ? model.ejEi(label, nodeLayout) : CreateFreeCandidates(graph, node, label);
		}

		/// <summary>
		/// Places one candidate on each side of the node for every column step, then one above and
		/// below for every row step, so the list holds twice the sum of the two counts. Each box is
		/// a copy of the label's box moved via djKu to the slot's centre point.
		/// </summary>
		private static qqOh CreateFreeCandidates(LqyC graph, rAp6 node, gAYd label, double distance)
		{
			qqOh candidates = new qqOh();
			nhmK box = label.CjeS;
			Bhm5 labelSize = label.Oje4;
			uq4l model = label.hjez;
			eAYX nodeLayout = graph.yj2l(node);
			vAxE nodeBounds = graph.QjaU(node);
			int maxCount = GetMaxCandidateCount(graph);
			// The column count follows how many label extents (rhmJ) fit along the node, then is
			// capped by GetMaxCandidateCount.
			int count = gqw7.a(System.Math.Max(3.0, nodeBounds.rhmJ / labelSize.rhmJ));
			count = System.Math.Min(count, maxCount);
			// Spreads slots so the first starts at nodeBounds.Y and the last ends at nodeBounds.Y
			// + rhmJ; e.g. node rhmJ 60, label rhmJ 20, count 3 gives step 20 and slots at Y,
			// Y+20, Y+40.
			double step = (nodeBounds.rhmJ - labelSize.rhmJ) / (count - 1);
			// The left column sits distance away from the node, shifted by the label's EhmX so its
			// near edge faces the node.
			double left = nodeBounds.X - distance - (double)labelSize.EhmX;
			double right = nodeBounds.X + nodeBounds.EhmX + distance;
			double y = nodeBounds.Y;
			for (int index = 0; index < count; ++index)
			{
				fhpl leftPosition = new fhpl(left, y);
				nhmK leftBox = new nhmK(box);
				leftBox.djKu(leftPosition.X + labelSize.Width * 0.5, leftPosition.Y + labelSize.Height * 0.5);
				object parameter = model != null ? model.GjEb(leftBox, nodeLayout) : null;
				Rlq1 candidate = new Rlq1(leftBox, parameter, label, false);
				candidates.Add(candidate);
				fhpl rightPosition = new fhpl(right, y);
				nhmK rightBox = new nhmK(box);
				rightBox.djKu(rightPosition.X + labelSize.Width * 0.5, rightPosition.Y + labelSize.Height * 0.5);
				parameter = model != null ? model.GjEb(rightBox, nodeLayout) : null;
				candidate = new Rlq1(rightBox, parameter, label, false);
				candidates.Add(candidate);
				y += step;
			}
			// The row count allows two extra label widths and is capped at 15 regardless of graph
			// size.
			count = gqw7.a(System.Math.Max(3.0, nodeBounds.EhmX / labelSize.EhmX + 2.0));
			count = System.Math.Min(count, 15);
			// Rows run from one label EhmX before nodeBounds.X to nodeBounds.X + EhmX, so corner
			// slots overhang the node on both sides.
			step = (nodeBounds.EhmX + labelSize.EhmX) / (count - 1);
			double top = nodeBounds.Y - distance - (double)labelSize.rhmJ;
			double bottom = nodeBounds.Y + nodeBounds.rhmJ + distance;
			double x = nodeBounds.X - labelSize.EhmX;
			for (int index = 0; index < count; ++index)
			{
				fhpl topPosition = new fhpl(x, top);
				nhmK topBox = new nhmK(box);
				topBox.djKu(topPosition.X + labelSize.Width * 0.5, topPosition.Y + labelSize.Height * 0.5);
				object parameter = model != null ? model.GjEb(topBox, nodeLayout) : null;
				Rlq1 candidate = new Rlq1(topBox, parameter, label, false);
				candidates.Add(candidate);
				fhpl bottomPosition = new fhpl(x, bottom);
				nhmK bottomBox = new nhmK(box);
				bottomBox.djKu(bottomPosition.X + labelSize.Width * 0.5, bottomPosition.Y + labelSize.Height * 0.5);
				parameter = model != null ? model.GjEb(bottomBox, nodeLayout) : null;
				candidate = new Rlq1(bottomBox, parameter, label, false);
				candidates.Add(candidate);
				x += step;
			}
			return candidates;
		}

		/// <summary>
		/// Re-expresses a foreign candidate's box as a parameter of the target model, then lets
		/// that model rebuild the box at the same size.
		/// </summary>
		private static Rlq1 ConvertCandidate(Rlq1 candidate, gAYd label, uq4l model, eAYX nodeLayout)
		{
			object parameter = model.GjEb(candidate.FjDe, nodeLayout);
			return new Rlq1(model.HjEM(candidate.FjDe.lj5o, nodeLayout, parameter), parameter, label, false);
		}

		private static gAYd CreateTemporaryLabel(nhmK box, uq4l model, object parameter)
		{
			IAYk label = new IAYk();
			label.a(model);
			label.Mjee(parameter);
			label.aje6(box);
			return label;
		}

		/// <summary>
		/// An mq4W model counts as free only if, for each test box, turning it into a parameter and
		/// back yields the same box within tolerance 1.0. Any other model is reported as free.
		/// </summary>
		private static bool IsFreeModel(uq4l model)
		{
			if (model is mq4W)
			{
				int index;
				for (index = 0; index < TestBoxes.Length; ++index)
				{
					object parameter = model.GjEb(TestBoxes[index], TestBounds);
					nhmK box = model.HjEM(TestBoxes[index].lj5o, TestBounds, parameter);
					if (!nhmK.Jhma(TestBoxes[index], box, 1.0))
					{
						return false;
					}
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// Fewer candidates for larger graphs: more than 500 (by yAmf) gives 5, more than 100 gives
		/// 10, otherwise 15.
		/// </summary>
		private static int GetMaxCandidateCount(LqyC graph)
		{
			int count = 15;
			if (graph.yAmf() > 500)
			{
				count = 5;
			}
			else if (graph.yAmf() > 100)
			{
				count = 10;
			}
			return count;
		}
    }
}
