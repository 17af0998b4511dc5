using System;

namespace zxGs
{
  /// <summary>
  /// A link in a lookup chain that delegates its lookups to the preceding link.
  /// </summary>
  internal abstract class ExT7 : SxTo, px8l
  {
    /// <summary>
    /// This is the preceding link; null ends the chain, and the link is set by the owning list.
    /// </summary>
    private px8l specialLookup;

    /// <summary>
    /// Specifies the parent lookup.
    /// </summary>
    /// <param name="link">The parent to use.</param>
    public void t05m(px8l link)
    {
      specialLookup = link;
    }

    /// <summary>
    /// Returns the result of the preceding lookup
    /// or <c>null</c> if no such lookup is set.
    /// </summary>
    /// <returns>The result of the preceding lookup or <c>null</c>.</returns>
    public virtual object Lookup(object context, Type type)
    {
      // With no link set, the lookup ends here and returns null instead of failing.
      if (specialLookup == null)
      {
        return null;
      }

      return specialLookup.Lookup(context, type);
    }
  }
}
