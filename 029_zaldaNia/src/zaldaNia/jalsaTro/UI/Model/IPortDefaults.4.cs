using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {

  /// <summary>
  /// Configuration object for new <see cref="IPort"/> instances.
  /// </summary>
  public interface IPortDefaults {

    /// <summary>
    /// Gets/Sets the style that is used for new ports.
    /// </summary>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.IPortStyle Style { get; set; }

    /// <summary>
    /// Gets/Sets whether unused ports are removed automatically.
    /// </summary>
    bool AutoCleanup { get; set; }

    /// <summary>
    /// Gets/Sets whether the style is shared by all new ports.
    /// </summary>
    bool ShareStyleInstance { get; set; }

    /// <summary>
    /// Creates the style for a new port of the given owner.
    /// </summary>
    [NotNull]
    zaldaNia.jalsaTro.UI.Drawing.IPortStyle CreatePortStyle([NotNull] IPortOwner owner);

    /// <summary>
    /// Gets/Sets the location model parameter that is used for new ports.
    /// </summary>
    [NotNull]
    IPortLocationModelParameter LocationModelParameter { get; set; }

    /// <summary>
    /// Gets/Sets whether the location model parameter is shared by all new ports.
    /// </summary>
    bool ShareLocationModelParameterInstance { get; set; }

    /// <summary>
    /// Creates the location model parameter for a new port of the given owner.
    /// </summary>
    [NotNull]
    IPortLocationModelParameter CreatePortLocationParameter([NotNull] IPortOwner owner);
  }
}
