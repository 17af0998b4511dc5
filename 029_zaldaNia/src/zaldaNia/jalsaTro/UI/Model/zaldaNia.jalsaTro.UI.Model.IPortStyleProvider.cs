using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// The accessor to all defaults that might be used at ports.
	/// </summary>
	public interface IPortDefaults {
		/// <summary>
		/// The currently associated style defaults.
		/// </summary>
		[NotNull]
		IPortStyle Style { get; set; }

		/// <summary>
		/// Indicates whether this instance is responsible for the
		/// life cycle management of the styles it uses.
		/// </summary>
		bool AutoCleanup { get; set; }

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
		IPortStyle CreatePortStyle([NotNull] IPortOwner owner);

		/// <summary>
		/// The currently associated location parameter defaults.
		/// </summary>
		[NotNull]
		IPortLocationModelParameter LocationModelParameter { get; set; }

		/// <summary>
		/// Allows control over parameter instance sharing capabilities.
		/// </summary>
		/// <remarks>
		/// If set to <see langword="true"/>, different parameter instances using the same parameters will be 
		/// combined to the same instance in memory.
		/// </remarks>
		bool ShareLocationModelParameterInstance { get; set; }

		/// <summary>
		/// Returns the parameter instance specifically owned by the given owner instance.
		/// </summary>
		/// <param name="owner">The owner of the parameter.</param>
		/// <returns>The resulting parameter instance.</returns>
		[NotNull]
		IPortLocationModelParameter CreatePortLocationParameter([NotNull] IPortOwner owner);
	}
}
