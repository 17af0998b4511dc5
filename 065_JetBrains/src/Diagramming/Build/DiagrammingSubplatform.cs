/*
 * Holds the subplatform name, parsed from a relative path, that the build steps here use to select
 * projects.
 */
using System.Reflection;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Util;

namespace Diagramming.Build
{
  [Obfuscation(Exclude = false, ApplyToMembers = true)]
  public class DiagrammingSubplatform
  {
    public static SubplatformName DiagrammingSubplatformName = new (RelativePath.Parse(@"Psi.Features\Diagramming"));
  }
}
