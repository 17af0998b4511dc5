/*
 * Architecture graph node for an assembly. It is identified by the assembly's Mvid string, named
 * after the assembly, and holds a pointer back to it.
 */
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;

namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
    internal class ArchitectureAssemblyNode : ArchitectureGraphNodeBase, IArchitectureAssemblyNode
    {
        public ArchitectureAssemblyNode(IAssembly assembly)
            : base(assembly.GetSolution(), assembly.CreatePointer(), assembly.Mvid.ToString(), assembly.Name) { }
    }
}
