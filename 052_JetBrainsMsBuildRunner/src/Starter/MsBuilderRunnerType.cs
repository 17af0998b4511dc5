/*
 * Serializable runner kinds, with None as the default value.
 */
using System;

namespace JetBrains.MsBuildRunner.Starter
{
  [Serializable]
  public enum MsBuilderRunnerType
  {
    None,
    SolutionBuilder,
    ProjectModel
  }
}
