using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Holds the labels of an item.
	/// </summary>
	public class LabelContainer : TaggedLookupBase, ILabelOwner {
		private IListEnumerable<ILabel> labels;
		/// <summary>
		/// Constructs a model with the given labels.
		/// </summary>
		/// <param name="labelCollection">The set of labels.</param>
		public LabelContainer([NotNull] IListEnumerable<ILabel> labelCollection)
			: this(null, labelCollection) {
		}
		/// <summary>
		/// Constructs a model with the given labels.
		/// </summary>
		/// <param name="lookup">The lookup that represents nextLookup in the lookup chain.</param>
		/// <param name="labelCollection">The set of labels.</param>
		public LabelContainer(ILookupSource lookup, [NotNull] IListEnumerable<ILabel> labelCollection)
			: base(lookup) {
			// Checked here so that Labels is never null, matching the setter's rule.
			if (labelCollection == null) {
				throw new System.ArgumentNullException("labelCollection");
			}
			labels = labelCollection;
		}

		#region Implementation of ILabelOwner

		/// <summary>
		/// Gets or sets the Labels.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">The setter throws an exception if you try to set a null value.</exception>
		public IListEnumerable<ILabel> Labels {
			get { return labels; }
			set {
				if (value == null) {
					// Rejecting null keeps the invariant that Labels always returns a list.
					throw new System.ArgumentNullException();
				}
				labels = value;
			}
		}

		#endregion
	}
}
