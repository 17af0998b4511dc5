// Stand-in for the product's decompiler that makes symbols of decompiled sources (an engine, not rebuilt): no
// decompiler is here, so it can make none.
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.ExternalSource
{
  [SolutionComponent]
  public class ExternalSourcesPdbGenerator : IExternalSourcesPdbGenerator
  {
    public bool CanGenerate() => false;

    public void EnableDebuggingForAssemblies(IList<FileSystemPath> assemblies, IDebugProgram program)
    {
    }

    public void EnableDebuggingForDecompiledSource(FileSystemPath sourceFile, IDebugProgram program)
    {
    }
  }
}
