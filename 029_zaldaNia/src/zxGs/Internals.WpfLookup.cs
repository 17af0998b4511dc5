/*
 * Supplies a stateless descriptor for canvas objects. The visual creator comes from the user
 * object when that object can provide one. Bounds, visibility and hit testing each use one fixed
 * shared instance, whatever the object.
 */
using System;
using zaldaNia.Controls;
using zaldaNia.Controls.Primitives;
using zaldaNia.Graph;
using zaldaNia.Input;
using zaldaNia.Utils;

namespace zxGs
{
#pragma warning restore 1591
  sealed class VisualCreatorDescriptor : TV0D
#pragma warning restore 1591
  {
    /// <summary>
    /// The default instance.
    /// </summary>
    public static readonly VisualCreatorDescriptor Instance = new VisualCreatorDescriptor();

    /// <seealso cref="TV0D.GetVisualCreator(Object)">TV0D.GetVisualCreator(object)</seealso>
    public mx2Q GetVisualCreator(object forUserObject)
    {
      // A null or non-Ix2O object falls back to fx2C.Ex2q, so a creator is returned either way.
      var creator = forUserObject as Ix2O;
      return creator == null ? fx2C.Ex2q : creator.GetVisualCreator();
    }

    public bool E06I(rxOl context, DV0m canvasObject)
    {
      // Both arguments are ignored, so every object is accepted.
      return true;
    }

    /// <seealso cref="TV0D.GetBoundsProvider(Object)">TV0D.GetBoundsProvider(object)</seealso>
    public Lx1I GetBoundsProvider(object forUserObject)
    {
      // The argument is unused, and every object gets this same provider.
      return kxT5.CxTQ;
    }

    /// <seealso cref="TV0D.GetVisibilityTestable(Object)">TV0D.GetVisibilityTestable(object)</seealso>
    public v3CP GetVisibilityTestable(object forUserObject)
    {
      return B375.J374;
    }

    /// <seealso cref="TV0D.GetHitTestable(Object)">TV0D.GetHitTestable(object)</seealso>
    public ix1k GetHitTestable(object forUserObject)
    {
      return Vxka.Yxkf;
    }
  }
}
