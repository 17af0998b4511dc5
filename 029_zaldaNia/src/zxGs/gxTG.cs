using System.Windows.Media;
using zaldaNia.Graph;

namespace zxGs;

/// <summary>
/// Contains methods to add or remove <see cref="T:zxGs.wxTR"/>s to and from item collections of a context.
/// </summary>
public static class gxTG
{
  /// <summary>
  /// Adds a <see cref="wxTR"/> to the item collection corresponding to the
  /// specified <see cref="T:Visual"/>.
  /// </summary>
  /// <param name="context">The context this item collection resides in.</param>
  /// <param name="visual">The <see cref="T:Visual"/> that identifies the item collection.</param>
  /// <param name="callback">The <see cref="T:zxGs.wxTR"/> that should be registered.</param>
  public static void SxTK([Fxfb] this BxAn context, [Fxfb] Visual visual, [Fxfb] wxTR callback)
  {
    // Does nothing when the context provides no manager.
    JVME manager = PxaH.TxaJ<JVME>(context);
    manager?.U062(visual, callback);
  }

  /// <summary>
  /// Removes all <see cref="wxTR"/> from the item collection corresponding to
  /// the specified <see cref="T:Visual"/>.
  /// </summary>
  /// <param name="context">The context this item collection resides in.</param>
  /// <param name="visual">The <see cref="T:Visual"/> that identifies the item collection.</param>
  public static void JxTj([Fxfb] this BxAn context, [CanBeNull] Visual visual)
  {
    if (visual != null)
    {
      // A null visual is ignored. Note that removal looks up a different manager type than the one
      // used for registration.
      UVMc manager = PxaH.TxaJ<UVMc>(context);
      manager?.M06H(context, visual);
    }
  }

  /// <summary>
  /// Removes a <see cref="wxTR"/> from the item collection corresponding to
  /// the specified <see cref="T:System.Windows.Media.Visual"/>.
  /// </summary>
  /// <param name="context">The context this item collection resides in.</param>
  /// <param name="visual">The <see cref="T:System.Windows.Media.Visual"/> that identifies the item collection.</param>
  /// <param name="callback">The <see cref="T:zxGs.wxTR"/> that should be unregistered.</param>
  public static void TxT8([Fxfb] this BxAn context, [CanBeNull] Visual visual, [Fxfb] wxTR callback)
  {
    if (visual != null)
    {
      UVMc manager = PxaH.TxaJ<UVMc>(context);
      manager?.U062(visual, callback);
    }
  }
}
