/*
 * Combinable bits: edit is 1, launch is 2, both together 3.
 */
using System;

namespace JetBrains.dotCover.StandaloneRunner.History
{
  [Flags]
  public enum UpdateConfigurationFlags : byte
  {
    None = 0,
    UpdateEditTime = 1,
    UpdateLaunchTime = 1 << 1
  }
}
