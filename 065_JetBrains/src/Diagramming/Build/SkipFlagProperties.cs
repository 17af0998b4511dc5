/*
 * Emits a boolean skip flag as an MSBuild property for each project of the diagramming
 * subplatform, and logs a warning when the flag is set.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using JetBrains.Application.BuildScript.PreCompile.GeneratedMsbuild;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Build;
using JetBrains.Util;

namespace Diagramming.Build
{
  [Obfuscation(Exclude = false, ApplyToMembers = true)]
  public static class SkipFlagProperties
  {
    [BuildStep]
    public static void AddSkipFlags(AllAssembliesOnSources allAssembliesOnSources, ILogger logger, out IList<GeneratedMsbuildProperty> result)
    {
      // The out list is created before the early return, so callers get an empty list rather than
      // null when the subplatform is absent.
      result = new List<GeneratedMsbuildProperty>();
      if (!allAssembliesOnSources.Has(DiagrammingSubplatform.DiagrammingSubplatformName))
        return;

      var skip = false;

      if (skip)
        logger.Warn("Skipping diagramming obfuscation");

      // The value is formatted with the invariant culture, giving "True" or "False" whatever the
      // machine locale.
      foreach (var subplatformProjectWrapper in allAssembliesOnSources.SelectManyProjects().Where(it => it.SubplatformName == DiagrammingSubplatform.DiagrammingSubplatformName))
        result.Add(new GeneratedMsbuildProperty("SkipObfuscation", skip.ToString(CultureInfo.InvariantCulture), subplatformProjectWrapper));
    }
  }
}
