/*
 * Serializable importance levels in the order High, Normal, Low, so High is the default value.
 */
using System;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  [Serializable]
  public enum MessageImportance
  {
    High, 
    Normal,
    Low
  }
}
