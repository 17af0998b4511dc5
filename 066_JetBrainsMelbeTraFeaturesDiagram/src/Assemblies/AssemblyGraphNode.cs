/*
 * Diagram node labelled with the assembly's name and its presented version on separate lines. A
 * third "(unresolved)" line is added when the node stands for a reference that did not resolve.
 */
using System;
using JetBrains.Metadata.Utils;
using JetBrains.MelbeTra.Feature.Services.Util;
using JetBrains.UI.Diagramming;

namespace JetBrains.MelbeTra.Features.Diagramming.Assemblies
{
  internal class AssemblyGraphNode : DiagramGraphNode
  {
    private readonly string myAssemblyName;

    public AssemblyGraphNode(AssemblyNameInfo assemblyNameInfo, bool unresolved)
    {
      myAssemblyName = string.Format("{0}{1}{2}{3}", assemblyNameInfo.Name, Environment.NewLine,
        AssemblyVersionUtil.PresentVersion(assemblyNameInfo), unresolved ? Environment.NewLine + "(unresolved)": "");
    }

    public override string Name
    {
      get { return myAssemblyName; }
    }
  }
}
