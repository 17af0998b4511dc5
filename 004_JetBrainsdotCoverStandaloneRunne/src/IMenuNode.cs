/*
 * A menu entry with an order Id, an icon and a name, both never null, and a description that may
 * be null.
 */
using JetBrains.Annotations;
using JetBrains.UI.Icons;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  public interface IMenuNode
  {
    [UsedImplicitly]
    int Id { get; }

    [NotNull, UsedImplicitly]
    IconId Image { get; }

    [NotNull, UsedImplicitly]
    string Name { get; }

    [CanBeNull, UsedImplicitly]
    string Description { get; }
  }
}
