using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Defaults for ports.
  /// </summary>
  public interface IPortDefaults
  {
    /// <summary>
    /// Gets or sets the style.
    /// </summary>
    [NotNull]
    IPortStyle Style { get; set; }

    /// <summary>
    /// Gets or sets whether unused ports are removed automatically.
    /// </summary>
    bool AutoCleanup { get; set; }

    /// <summary>
    /// Gets or sets whether the style instance is shared.
    /// </summary>
    bool ShareStyleInstance { get; set; }

    /// <summary>
    /// Creates the style for a port of the given owner.
    /// </summary>
    [NotNull]
    IPortStyle CreateStyle([NotNull] IPortOwner owner);

    /// <summary>
    /// Gets or sets the location model parameter.
    /// </summary>
    [NotNull]
    IPortLocationModelParameter LocationModelParameter { get; set; }

    /// <summary>
    /// Gets or sets whether the location model parameter instance is shared.
    /// </summary>
    bool ShareLocationModelParameterInstance { get; set; }

    /// <summary>
    /// Creates the location model parameter for a port of the given owner.
    /// </summary>
    [NotNull]
    IPortLocationModelParameter CreateLocationModelParameter([NotNull] IPortOwner owner);
  }
}
