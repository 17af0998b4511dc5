using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  /// <summary>
  /// Groups property arrays under a name that may be null, with a Show flag. Properties is
  /// annotated never null, so an empty group is an empty array.
  /// </summary>
  public interface IHistoryPropertySet
  {
    [UsedImplicitly]
    bool Show { get; }

    [CanBeNull, UsedImplicitly]
    string Name { get; }

    [NotNull, UsedImplicitly]
    [SuppressMessage("Design", "CA1819:Properties should not return arrays", Justification = "We need to show properties")]
    IHistoryPropertyArray[] Properties { get; }
  }
}
