/*
 * Assembles IL source files into a netmodule by running the .NET Framework ilasm tool as a child
 * process. Build rejects project files and any target other than Module, maps the configured
 * compiler version to a framework version and locates ilasm.exe for it. It then puts the output,
 * source, platform and optimization switches on one command line. A non-zero exit code throws;
 * otherwise the netmodule path in a fresh temporary directory is returned.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Compiler.MsNetCompilers;
using JetBrains.Util;
using JetBrains.Util.Storage.Packages;
using JetBrains.Util.dataStructures;
using JetBrains.Util.Interop;
using Microsoft.Build.Utilities;

namespace JetBrains.TestFramework.Compiler.IlAsm
{
  [ShellComponent]
  public sealed class IlAsmTestCodeCompiler : ISpecificTestCodeCompiler
  {
    /// <summary>
    /// Chosen only for the IlAsm compiler type; the version is not checked here.
    /// </summary>
    public bool CanHandle(Tuple<CompilerType, JetSemanticVersion> compilerVersion)
    {
      return compilerVersion.Item1 == CompilerType.IlAsm;
    }

    public BuildResult Build(Lifetime lifetime, [NotNull] BuildConfiguration buildConfiguration, IPackageGetter packageGetter = null)
    {
      if (buildConfiguration == null)
        throw new ArgumentNullException(nameof(buildConfiguration));

      if (buildConfiguration.ProgramCsProjFile != null)
        throw new NotSupportedException("CsProj is not supported");
      if (buildConfiguration.ProgramSourceFiles == null)
        throw new Exception("Nothing to build");

      if (buildConfiguration.CompilerTarget != CompilerTarget.Module)
        throw new NotSupportedException("Only CompilerTarget.Module is supported");

      var compilerVersion = buildConfiguration.CompilerVersion;
      if (compilerVersion == null)
        throw new Exception("CompilerVersion is null");

      var ilAsmVersion = new Version2((uint) compilerVersion.Item2.Major, (uint) compilerVersion.Item2.Minor);

      var sourceFiles = TestCodeCompilerUtils.GetAndCheckSourceFiles(buildConfiguration);

      var ilasmVersion = GetIlasmVersion(ilAsmVersion);
      // ilasm.exe is taken from the framework directory of the mapped version, e.g. a configured
      // 3.5 maps to Version20 and so to the 2.0 framework's tool.
      var pathToIlasm = ToolLocationHelper.GetPathToDotNetFrameworkFile("ilasm.exe", ilasmVersion);

      // The output file is named after the assembly with a .netmodule extension in a temporary
      // directory tied to the caller's lifetime.
      var outputNetModule = FileSystemDefinition.CreateTemporaryDirectory(lifetime, null, "TestCodeCompiler").Combine(TestCodeCompilerUtils.GetAssemblyName(buildConfiguration) + ".netmodule");

      var cmdLine = new CommandLineBuilderJet();
      cmdLine.AppendSwitch("/dll");
      cmdLine.AppendSwitchIfNotNull("/output:", outputNetModule.FullPath);
      foreach (var sourceFile in sourceFiles)
        cmdLine.AppendFileName(sourceFile);
      // Platform and optimization switches follow the source file names on the command line.
      ApplyIlasmPlatform(buildConfiguration, cmdLine, ilasmVersion);
      ApplyIlasmOptimize(buildConfiguration, cmdLine);

      ErrorLevelException.ThrowIfNonZero(InvokeChildProcess.InvokeChildProcessIntoLogger(FileSystemPath.Parse(pathToIlasm), cmdLine, LoggingLevel.INFO));
      return new BuildResult(outputNetModule);
    }

    /// <summary>
    /// AnyCPU and x86 set the image flags directly, 1 for IL-only and 3 for IL-only plus 32-bit
    /// required; AnyCPU32BitPreferred and ARM are accepted only for the 4.0 tool and throw
    /// otherwise.
    /// </summary>
    private static void ApplyIlasmPlatform(BuildConfiguration configuration, CommandLineBuilderJet cmdl, TargetDotNetFrameworkVersion ilasmVersion)
    {
      switch (configuration.CompilerPlatform)
      {
        case CompilerPlatform.AnyCPU:
          cmdl.AppendSwitch("/FLAGS=1");
          break;
        case CompilerPlatform.AnyCPU32BitPreferred:
          if (ilasmVersion != TargetDotNetFrameworkVersion.Version40)
            throw new NotSupportedException("CompilerPlatform.AnyCPU32BitPreferred is supported only in ilasm 4.0");
          cmdl.AppendSwitch("/32BITPREFERRED");
          break;
        case CompilerPlatform.ARM:
          if (ilasmVersion != TargetDotNetFrameworkVersion.Version40)
            throw new NotSupportedException("CompilerPlatform.ARM is supported only in ilasm 4.0");
          cmdl.AppendSwitch("/ARM");
          break;
        case CompilerPlatform.x86:
          cmdl.AppendSwitch("/FLAGS=3");
          break;
        case CompilerPlatform.x64:
          cmdl.AppendSwitch("/X64");
          break;
        case CompilerPlatform.Itanium:
          cmdl.AppendSwitch("/ITANIUM");
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Adds nothing unless Optimize is set; /FOLD is added only for optimized builds that are not
    /// debug builds.
    /// </summary>
    private static void ApplyIlasmOptimize(BuildConfiguration configuration, CommandLineBuilderJet cmdl)
    {
      if (!configuration.Optimize)
        return;
      cmdl.AppendSwitch("/OPTIMIZE");
      if (!configuration.Debug)
        cmdl.AppendSwitch("/FOLD");
    }

    /// <summary>
    /// Maps the major version to a framework version: 1 to 1.1, 2 and 3 to 2.0, 4 to 4.0; the minor
    /// part is ignored and any other major throws.
    /// </summary>
    TargetDotNetFrameworkVersion GetIlasmVersion(Version2 compilerVersion)
    {
      switch (compilerVersion.Major)
      {
        case 1:
          return TargetDotNetFrameworkVersion.Version11;
        case 2:
        case 3:
          return TargetDotNetFrameworkVersion.Version20;
        case 4:
          return TargetDotNetFrameworkVersion.Version40;
        default:
          throw new NotSupportedException("compilerVersion: " + compilerVersion + " not supported");
      }
    }
  }
}
