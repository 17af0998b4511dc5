/*
 * Compiles C# test code with the csc.exe taken from the Microsoft.Net.Compilers package of the
 * requested version. Build checks that exactly one of source files or project file is given and
 * restores the package through the supplied package getter. It then builds a csc command line from
 * the configuration, runs csc as a child process and copies extra files beside the produced
 * assembly. The restored packages folder is deleted when the lifetime ends, and a non-zero csc
 * exit code throws.
 */
using System;
using System.IO;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Compiler;
using JetBrains.Util;
using JetBrains.Util.Interop;
using JetBrains.Util.Storage.Packages;

namespace JetBrains.TestFramework.Compiler.MsNetCompilers
{
  [ShellComponent]
  public class MsNetCompilersTestCodeCompiler : ISpecificTestCodeCompiler
  {
    public bool CanHandle(Tuple<CompilerType, JetSemanticVersion> compilerVersion)
    {
      return compilerVersion.Item1 == CompilerType.MsNetCompilers;
    }

    /// <summary>
    /// A package getter is required here, because the compiler itself is fetched as a package.
    /// </summary>
    public BuildResult Build(Lifetime lifetime, [NotNull] BuildConfiguration buildConfiguration, [NotNull] IPackageGetter packageGetter)
    {
      if (buildConfiguration == null) 
        throw new ArgumentNullException(nameof(buildConfiguration));
      if (packageGetter == null)
        throw new ArgumentNullException(nameof(packageGetter));

      if (buildConfiguration.ProgramCsProjFile == null && buildConfiguration.ProgramSourceFiles == null) 
        throw new Exception("Nothing to build");
      if (buildConfiguration.ProgramSourceFiles != null && buildConfiguration.ProgramCsProjFile != null)
        throw new Exception("Both ProgramSourceFiles and ProgramCsPrjFile cannot be set");

      var compilerVersion = buildConfiguration.CompilerVersion;
      if (compilerVersion == null)
        throw new Exception("CompilerVersion is null");

      var assemblyName = TestCodeCompilerUtils.GetAssemblyName(buildConfiguration);

      var temporaryDirectory = FileSystemDefinition.CreateTemporaryDirectory(lifetime, null, "TestCodeCompiler");
      // The packages folder sits in the parent of the temporary directory, not inside it; its
      // deletion is registered separately on the lifetime below.
      var packages = temporaryDirectory.Directory / "packages";
      var targetAssembly = temporaryDirectory / (assemblyName + TestCodeCompilerUtils.GetExtension(buildConfiguration));

      var version = compilerVersion.Item2;
      var csc = GetCsc(packageGetter, version, packages);
      lifetime.AddAction(() => packages.Delete());
      var commandLine = CreateCommandLine(buildConfiguration, targetAssembly);
      // csc output is logged at INFO; the assembly location is fixed by the /out switch, so the
      // result needs no lookup afterwards.
      ErrorLevelException.ThrowIfNonZero(InvokeChildProcess.InvokeChildProcessIntoLogger(csc, commandLine, LoggingLevel.INFO));

      Postcompile(targetAssembly, buildConfiguration);

      return new BuildResult(targetAssembly);
    }

    /// <summary>
    /// Only copy files and netmodules are copied; the application config reaches csc through
    /// /appconfig instead.
    /// </summary>
    private void Postcompile(FileSystemPath targetAssembly, BuildConfiguration buildConfiguration)
    {
      TestCodeCompilerUtils.DeployCopyFiles(TestCodeCompilerUtils.GetCopyFiles(buildConfiguration.CopyFiles), targetAssembly);
      TestCodeCompilerUtils.DeployCopyFiles(TestCodeCompilerUtils.GetCopyFiles(buildConfiguration.NetmoduleFiles), targetAssembly);
    }

    /// <summary>
    /// Builds the csc arguments in a fixed order: inputs, then target, platform and language
    /// version, then the debug, optimize and unsafe switches, then the Win32 files and app config,
    /// then resources, references and defines, and /out last.
    /// </summary>
    private CommandLineBuilderJet CreateCommandLine(BuildConfiguration buildConfiguration, FileSystemPath targetAssembly)
    {
      var commandLine = new CommandLineBuilderJet();

      // compilation arguments - source files and project files
      if (buildConfiguration.ProgramSourceFiles != null)
      {
        foreach (var sourceFile in TestCodeCompilerUtils.GetAndCheckSourceFiles(buildConfiguration))
          commandLine.AppendFileName(TestCodeCompilerUtils.CheckAbsoluteFile(sourceFile));
      }
      if (buildConfiguration.ProgramCsProjFile != null)
      {
        commandLine.AppendFileName(TestCodeCompilerUtils.CheckAbsoluteFile(buildConfiguration.ProgramCsProjFile));
      }

      // target, platform, langversion
      TestCodeCompilerUtils.AppendToStringIfNotNull(commandLine, "/target:", buildConfiguration.CompilerTarget);
      TestCodeCompilerUtils.AppendToStringIfNotNull(commandLine, "/platform:", buildConfiguration.CompilerPlatform);
      commandLine.AppendSwitchIfNotNull("/langversion:", TestCodeCompilerUtils.GetLangVersionAsString(buildConfiguration));

      // debug, optimize, unsafe
      if (buildConfiguration.Debug)
      {
        // Debug builds also define the DEBUG symbol; optimize and unsafe are always stated
        // explicitly with + or -.
        commandLine.AppendSwitch("/define:DEBUG");
        commandLine.AppendSwitch("/debug+");
      }
      else
      {
        commandLine.AppendSwitch("/debug-");
      }
      commandLine.AppendSwitch(buildConfiguration.Optimize ? "/optimize+" : "/optimize-");
      commandLine.AppendSwitch(buildConfiguration.Unsafe ? "/unsafe+" : "/unsafe-");

      // win32 staff
      TestCodeCompilerUtils.AppendSwitchIfNotNullAndCheck(commandLine, "/win32res:", buildConfiguration.Win32Resource);
      TestCodeCompilerUtils.AppendSwitchIfNotNullAndCheck(commandLine, "/win32icon:", buildConfiguration.Win32Icon);
      TestCodeCompilerUtils.AppendSwitchIfNotNullAndCheck(commandLine, "/win32manifest", buildConfiguration.Win32Manifest);
      TestCodeCompilerUtils.AppendSwitchIfNotNullAndCheck(commandLine, "/appconfig:", buildConfiguration.ApplicationConfig);

      // resource, reference and define
      TestCodeCompilerUtils.AppendMultipleAndCheck(commandLine, "/resource:", buildConfiguration.EmbeddedResources);
      TestCodeCompilerUtils.AppendMultiple(commandLine, "/reference:", buildConfiguration.ReferencedAssemblyFiles);
      TestCodeCompilerUtils.AppendMultiple(commandLine, "/define:", buildConfiguration.Defines);

      // target assembly
      commandLine.AppendSwitchIfNotNull("/out:", targetAssembly);

      return commandLine;
    }

    /// <summary>
    /// Restores the Microsoft.Net.Compilers package at the given version into the packages folder
    /// and picks csc.exe from the restored directory's child files, with "Can't find csc.exe" as
    /// the message when it is missing.
    /// </summary>
    FileSystemPath GetCsc([NotNull] IPackageGetter packageGetter, [NotNull] JetSemanticVersion packageVersion, FileSystemPath packagesDir)
    {
      if (packageVersion == null)
        throw new ArgumentNullException(nameof(packageVersion));

      // Extract nuget with the version and find csc in it
      var packageId = new JetPackageIdentity("Microsoft.Net.Compilers", packageVersion);
      return packageGetter.RestorePackageTo(packageId, packagesDir).GetChildFiles("csc.exe").SingleOrFirstOrDefaultErr("Can't find csc.exe");
    }
  }
}
