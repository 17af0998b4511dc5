using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Labeling
{
	/// <summary>
	/// One label of a labeling run: its label layout, its candidates (<see cref="PlacedLabel"/>s, built by its
	/// label model, or the one place where it stands when it is fixed), whether it is fixed and whether the
	/// labeler chose a candidate for it. Written from its callers (AbstractLabelingAlgorithm, ConflictGraphLabeler2,
	/// ConflictGraphLabeler).
	/// </summary>
	public class LabelItem
	{
		private readonly int index;
		private readonly ILabelLayout label;
		private DoublyLinkedList candidates;
		private bool isFixed;
		private bool placed;

		/// <param name="index">The label's position among the labels of the run.</param>
		/// <param name="label">The node or edge label layout.</param>
		public LabelItem(int index, ILabelLayout label)
		{
			this.index = index;
			this.label = label;
		}

		public virtual DoublyLinkedList GetCandidates()
		{
			return candidates;
		}

		public virtual void SetCandidates(DoublyLinkedList candidates)
		{
			this.candidates = candidates;
		}

		public virtual void SetFixed(bool isFixed)
		{
			this.isFixed = isFixed;
		}

		/// <summary>
		/// A fixed label keeps the place where it stands, so its one candidate is chosen before the others.
		/// </summary>
		public virtual bool IsPrioritized()
		{
			return isFixed;
		}

		public virtual void SetPlaced(bool placed)
		{
			this.placed = placed;
		}

		public virtual bool IsPlaced()
		{
			return placed;
		}

		/// <summary>
		/// No candidate was chosen: the label keeps the parameter it had, where its model put it.
		/// </summary>
		public virtual void MarkUnplaced()
		{
			placed = false;
		}

		public override string ToString()
		{
			return "Label " + index + ": " + label;
		}
	}
}
