/*
 * Combinable bits: last-open is 1, configuration is 2, both together 3.
 */
using System;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  [Flags]
  public enum UpdateSnapshotFlags : byte
  {
    None = 0,
    UpdateLastOpenTime = 1,
    UpdateConfiguration = 1 << 1
  }
}
