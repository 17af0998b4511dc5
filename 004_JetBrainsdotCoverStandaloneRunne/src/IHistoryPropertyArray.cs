/*
 * An entry whose Name may be null and whose Values string array is annotated never null; IsArray
 * is a separate flag beside them.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  public interface IHistoryPropertyArray
  {
    [CanBeNull, UsedImplicitly]
    string Name { get; }
    bool IsArray { get; }

    [NotNull, UsedImplicitly]
    [SuppressMessage("Design", "CA1819:Properties should not return arrays", Justification = "We need to show properties")]
    string[] Values { get; }
  }
}
