// Stand-in for the product's maker of symbols (PDB) from decompiled sources, so that the debugger steps into
// assemblies that have none.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.ExternalSource
{
  public interface IExternalSourcesPdbGenerator
  {
    bool CanGenerate();

    /// <summary>Makes symbols of the assemblies for the program being debugged.</summary>
    void EnableDebuggingForAssemblies(IList<FileSystemPath> assemblies, IDebugProgram program);

    /// <summary>Makes symbols of the assembly that the decompiled source file was made from.</summary>
    void EnableDebuggingForDecompiledSource(FileSystemPath sourceFile, IDebugProgram program);
  }
}
