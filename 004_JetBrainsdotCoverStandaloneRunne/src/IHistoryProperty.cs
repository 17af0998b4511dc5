/*
 * Three strings, all annotated never null: a name, a shown value and a tooltip value.
 */
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  public interface IHistoryProperty
  {
    [NotNull, UsedImplicitly]
    string Name { get; }
    
    [NotNull, UsedImplicitly]
    string Value { get; }

    [NotNull, UsedImplicitly]
    string TooltipValue { get; }
  }
}
