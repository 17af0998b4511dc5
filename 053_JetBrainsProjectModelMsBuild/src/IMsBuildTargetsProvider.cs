/*
 * Supplies two lists of MSBuild target names, one for references and one for items.
 */
using System.Collections.Generic;

namespace JetBrains.ProjectModel.MsBuild
{
    public interface IMsBuildTargetsProvider
    {
        IEnumerable<string> TargetsForReferences { get; }
        IEnumerable<string> TargetsForItems { get; }
    }
}
