/*
 * Adds to a menu entry the ProfileGroup it belongs to, annotated never null.
 */
using JetBrains.Annotations;
using JetBrains.dotCover.StandaloneRunner.History.Impl;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  public interface IProfileMenuNode: IMenuNode
  {
    [NotNull, UsedImplicitly]
    ProfileGroup Group { get; }
  }
}
