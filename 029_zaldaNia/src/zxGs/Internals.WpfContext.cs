using System;
using zaldaNia.Controls;
using zaldaNia.Utils;

namespace zxGs
{
#pragma warning restore 1591
  /// <summary>
  /// Context that exposes a canvas control, an optional input mode context and a service lookup.
  /// </summary>
  class ControlContext : ex9E, rxOl, VxaX
#pragma warning restore 1591
  {
    private readonly CanvasControl control;
    private readonly qx6N inputModeContext;
    private readonly VxaX lookup;

    /// <summary>
    /// Initializes a new instance of the <see cref="ControlContext" /> class.
    /// </summary>
    /// <param name="control">The control.</param>
    public ControlContext(CanvasControl control)
      : this(control, null, hx8r.ix82)
    {}

    /// <summary>
    /// Initializes a new instance of the <see cref="ControlContext" /> class.
    /// </summary>
    /// <param name="control">The control.</param>
    /// <param name="inputModeContext">The input mode context</param>
    /// <param name="lookup">The lookup</param>
    public ControlContext(CanvasControl control, qx6N inputModeContext, VxaX lookup)
    {
      // A null lookup is rejected here so Lookup never has to check it; control may still be null.
      if (lookup == null) throw new ArgumentNullException("lookup", "lookup cannot be null, use Lookups.Empty instead.");
      this.control = (control);
      this.inputModeContext = inputModeContext;
      this.lookup = lookup;
    }

    /// <summary>
    /// The control of this instance.
    /// </summary>
    public CanvasControl P0yI()
    {
      return this.control;
    }
    /// <summary>
    /// The input mode context for this context instance.
    /// It is <c>null</c> if no input mode context was given in the
    /// constructor.
    /// </summary>
    public qx6N Y0y1()
    {
      return this.inputModeContext;
    }

    ///<summary>
    /// Returns the actual service instance for a given service type.
    ///</summary>
    /// <param name="type">The type to lookup.</param>
    /// <returns>An actual service instance for a given service type.</returns>
    public virtual object Lookup(Type type)
    {
      // Every request goes to the lookup given at construction; subclasses may override.
      return lookup.Lookup(type);
    }

    /// <returns>
    /// The value of the control's canvas context.
    /// If <code>P0yI() == null</code>, <code>1</code> will be returned.
    /// </returns>
    public double j0yN()
    {
      // Without a control, 1 is returned so callers still get a usable value.
      return P0yI() == null
        ? 1d
        : P0yI().CanvasContext.B0Zl;
    }

    /// <returns>
    /// The value of the control's canvas context.
    /// If <code>P0yI() == null</code>, <code>3</code> will be returned.
    /// </returns>
    public double a0yi()
    {
      // Without a control, 3 is returned.
      return P0yI() == null
        ? 3d
        : P0yI().CanvasContext.R0Zr;
    }
  }
}
