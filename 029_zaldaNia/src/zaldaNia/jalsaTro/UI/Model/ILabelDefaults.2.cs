using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Provides the defaults to be used for labels.
	/// </summary>
	public interface ILabelDefaults {

		/// <summary>
		/// Returns or sets the configured style.
		/// </summary>
		[NotNull]
		ILabelStyle Style { get; set; }

		/// <summary>
		/// Returns or sets if a style should automatically adjust the label's preferred size to fit the specific
		/// style rendering.
		/// </summary>
		bool AutoAdjustPreferredSize { get; set; }

		/// <summary>
		/// Allows control over model parameter instance sharing capabilities.
		/// </summary>
		/// <remarks>
		/// If set to <see langword="true"/>, different model parameter instances using the same parameters will be
		/// combined to the same instance in memory.
		/// </remarks>
		bool ShareLabelModelParameterInstance { get; set; }

		/// <summary>
		/// Allows control over style instance sharing capabilities.
		/// </summary>
		/// <remarks>
		/// If set to <see langword="true"/>, different style instances using the same parameters will be
		/// combined to the same instance in memory.
		/// </remarks>
		bool ShareStyleInstance { get; set; }

		/// <summary>
		/// Returns the style instance specifically owned by the given owner instance.
		/// </summary>
		/// <param name="owner">The owner of the style.</param>
		/// <returns>The resulting style instance.</returns>
		[NotNull]
		ILabelStyle CreateLabelStyle([NotNull]ILabelOwner owner);

		/// <summary>
		/// Returns or sets the configured label model parameter.
		/// </summary>
		[NotNull]
		ILabelModelParameter LabelModelParameter { get; set; }

		/// <summary>
		/// Returns the model parameter instance specifically owned by the given owner instance.
		/// </summary>
		/// <param name="owner">The owner of the parameter.</param>
		/// <returns>The resulting parameter instance.</returns>
		[NotNull]
		ILabelModelParameter CreateLabelModelParameter([NotNull]ILabelOwner owner);

	}
}
