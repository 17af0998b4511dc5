/*
 * Exposes the snapshot cache home directory as a non-null observable string property.
 */
using JetBrains.Annotations;
using JetBrains.DataFlow;

namespace JetBrains.TeamCity.Common.Config {
  public interface ISnapshotCacheHomeDirAccessor {
    [NotNull]
    IProperty<string> HomeDirectory { get; }
  }
}
