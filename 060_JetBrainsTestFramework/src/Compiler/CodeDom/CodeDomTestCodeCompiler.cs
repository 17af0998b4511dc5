/*
 * Builds C# test programs either in process through CodeDom or through MSBuild, depending on
 * whether the configuration lists source files or a project file. For source files, the compiler
 * switches become one options string, CSharpCodeProvider compiles into a fresh temporary
 * directory, and the application config, copy files and netmodules are copied beside the result.
 * For a project file, a temporary copy of the project gets the extra references and defines, then
 * the default MSBuild build manager builds it into its own temporary directory. A failed compile
 * or build is raised as an NUnit assertion, so the calling test fails.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Compiler;
using JetBrains.TestFramework.Compiler.MsNetCompilers;
using JetBrains.Util;
using JetBrains.Util.Storage.Packages;
using JetBrains.Util.dataStructures;
using JetBrains.Util.Interop;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using Microsoft.CSharp;
using NUnit.Framework;

namespace JetBrains.TestFramework.Compiler.CodeDom
{
  /// <summary>
  /// Registered as a shell component and picked among the specific compilers through CanHandle,
  /// which answers only for the CodeDom compiler type.
  /// </summary>
  [ShellComponent]
  public sealed class CodeDomTestCodeCompiler : ISpecificTestCodeCompiler
  {
    /// <summary>
    /// Runs the Build target on a rewritten copy of the project inside a nested lifetime, so the
    /// project collection and the project copy are released when the call returns, and reports
    /// where the executable is expected.
    /// </summary>
    private BuildResult BuildCsProj(Lifetime lifetime, [NotNull] BuildConfiguration buildConfiguration)
    {
      if (buildConfiguration == null)
        throw new ArgumentNullException(nameof(buildConfiguration));

      if (buildConfiguration.ProgramCsProjFile == null)
        throw new ArgumentException("Project file is not specified", nameof(buildConfiguration));

      return lifetime.UsingNested(lt =>
      {
        var compilerVersion = buildConfiguration.CompilerVersion;
        if (compilerVersion == null)
          throw new Exception("CompilerVersion is null");

        // Only the major and minor parts of the semantic version are kept and passed as the
        // MSBuild tools version of the request; patch and prerelease parts are dropped.
        var msbuildVer = new Version2((uint) compilerVersion.Item2.Major, (uint) compilerVersion.Item2.Minor);

        var projFile = CreateCsProjCopyWithApiFileReference(buildConfiguration, lt);
        // The output directory is tied to the outer lifetime rather than the nested one, so the
        // built program outlives this call while the project copy does not.
        var outputDir = FileSystemDefinition.CreateTemporaryDirectory(lifetime, null, "TestCodeCompiler").FullPath;

        // Global properties override the project's own values: Configuration follows the Debug
        // flag, Platform takes the enum member's name unchanged, and OutputPath sends all output
        // to the temporary directory so the result path below can be predicted.
        var globalProperties = new Dictionary<string, string>
        {
          {"Configuration", buildConfiguration.Debug ? "Debug" : "Release"},
          {"Platform", buildConfiguration.CompilerPlatform.ToString()},
          {"OutputPath", outputDir}
        };

        // A private project collection keeps this build's loaded projects apart, and registering
        // it on the nested lifetime disposes it after the build.
        var projectCollection = new ProjectCollection();
        lt.AddDispose(projectCollection);
        // With an empty logger list MSBuild diagnostics are not reported; only the overall result
        // code is checked.
        BuildParameters buildParameters = new BuildParameters(projectCollection)
        {
          Loggers = new List<Microsoft.Build.Framework.ILogger>()
        };

        var buildRequestData = new BuildRequestData(projFile.FullPath, globalProperties, msbuildVer.ToString(), new[] {"Build"}, null);

        var buildResult = BuildManager.DefaultBuildManager.Build(buildParameters, buildRequestData);
        if (buildResult.OverallResult == BuildResultCode.Failure)
          throw new AssertionException("Build failed!");

        // The path is derived rather than read from MSBuild: OutputPath plus the original
        // project's name with .exe, e.g. Program.csproj gives Program.exe in the temporary
        // directory, whatever output type the project declares.
        return new BuildResult(FileSystemPath.Parse(Path.Combine(outputDir, buildConfiguration.ProgramCsProjFile.NameWithoutExtension + ".exe")));
      });
    }

    /// <summary>
    /// Loads the project XML, adds the configured references and defines, and saves it as a
    /// temporary file; returns null when no project file is set or the document has no root
    /// element.
    /// </summary>
    private static FileSystemPath CreateCsProjCopyWithApiFileReference(BuildConfiguration configuration, Lifetime lifetime)
    {
      if (configuration.ProgramCsProjFile == null)
        return null;

      var xmlDoc = new XmlDocument { XmlResolver = null };
      xmlDoc.Load(configuration.ProgramCsProjFile.FullPath);

      var root = xmlDoc.DocumentElement;
      if (root == null) return null;

      if (configuration.ReferencedAssemblyFiles != null)
      {
        // New references are placed before the first existing Reference element; when the project
        // has none, they go into a new ItemGroup at the end of the project.
        var referencesNode = root.GetElementsByTagName("Reference")[0];
        XmlNode newItemGroup = null;
        if (referencesNode == null)
        {
          // New elements use the root's namespace URI so they sit in the same MSBuild XML
          // namespace as the rest of the project instead of an empty one.
          newItemGroup = xmlDoc.CreateElement("ItemGroup", root.NamespaceURI);
          root.AppendChild(newItemGroup);
        }
        foreach (var referenceFile in configuration.ReferencedAssemblyFiles)
        {
          var referenceNode = xmlDoc.CreateElement("Reference", root.NamespaceURI);
          // The reference is named by the file name without extension, e.g. C:\libs\Foo.dll
          // becomes Include="Foo"; a HintPath holding the full path is added only when that bare
          // name differs from the full path.
          referenceNode.SetAttribute("Include", referenceFile.NameWithoutExtension);
          if (referenceFile.NameWithoutExtension != referenceFile.FullPath)
          {
            var hintPathNode = xmlDoc.CreateElement("HintPath", root.NamespaceURI);
            hintPathNode.AppendChild(xmlDoc.CreateTextNode(referenceFile.FullPath));
            referenceNode.AppendChild(hintPathNode);
          }
          // Each new reference is inserted before the same original Reference element, so the new
          // ones keep their configured order ahead of the existing ones.
          if (referencesNode == null)
            newItemGroup.AppendChild(referenceNode);
          else if (referencesNode.ParentNode != null)
            referencesNode.ParentNode.InsertBefore(referenceNode, referencesNode);
        }
      }

      if (configuration.Defines != null)
      {
        // Every DefineConstants element gets the extra symbols appended, so each configuration
        // group receives them; e.g. "DEBUG;TRACE" with defines A and B becomes "DEBUG;TRACE;A;B".
        // A project without any DefineConstants element gets no extra defines.
        var constNodes = root.GetElementsByTagName("DefineConstants");
        foreach (var constsNode in constNodes)
        {
          var defineConstantsNode = (XmlNode) constsNode;
          defineConstantsNode.InnerText = defineConstantsNode.InnerText + ";" + StringUtil.Join(configuration.Defines, ";");
        }
      }

      // The copy goes into the original project's directory, so relative paths inside the project
      // resolve against the same folder as for the original.
      var csProjCopy = FileSystemDefinition.CreateTemporaryFile(lifetime, configuration.ProgramCsProjFile.Directory, ".bin", "");
      xmlDoc.Save(csProjCopy.FullPath);
      return csProjCopy;
    }

    /// <summary>
    /// Compiles the sources in process with the requested compiler version and returns the produced
    /// assembly path; if any error is reported, the whole diagnostic list is logged and the test
    /// fails.
    /// </summary>
    [NotNull]
    private static FileSystemPath CompileCs([NotNull] Version2 compilerVersion, [NotNull] CompilerParameters parameters, [NotNull] IEnumerable<FileSystemPath> sourceFiles)
    {
      if (compilerVersion == null)
        throw new ArgumentNullException(nameof(compilerVersion));

      TestCodeCompiler.LogMessage("Compilation started.");
      // The provider option is the version text prefixed with "v", the form the CodeDom
      // CompilerVersion option uses.
      var provider = new CSharpCodeProvider(new Dictionary<string, string> {{"CompilerVersion", "v" + compilerVersion}});

      var results = provider.CompileAssemblyFromFile(parameters, sourceFiles.Select(x => x.FullPath).ToArray());

      var errors = results.Errors;
      // HasErrors is set only by error diagnostics, so warnings alone never fail the build; once
      // it does fail, the listing below also shows the warnings.
      if (errors.HasErrors)
      {
        var stringBuilder = new StringBuilder();
        foreach (CompilerError error in errors.Cast<CompilerError>())
        {
          stringBuilder.AppendFormat("  ");
          if (!error.FileName.IsNullOrEmpty())
            stringBuilder.AppendFormat("{0}({1}:{2}): ", error.FileName, error.Line, error.Column);
          stringBuilder.AppendFormat("{0} {1}: {2}", error.IsWarning ? "warning" : "error", error.ErrorNumber, error.ErrorText).AppendLine();
        }
        TestCodeCompiler.LogRawMessage(stringBuilder.ToString());
        TestCodeCompiler.LogMessage("Compilation failed.");
        throw new AssertionException("Compilation failed");
      }

      TestCodeCompiler.LogMessage("Compilation succeeded.");

      return TestCodeCompilerUtils.CheckAbsoluteFile(FileSystemPath.Parse(results.PathToAssembly));
    }

    /// <summary>
    /// Produces one csc option string: target and platform always, the Win32 files, optimize,
    /// unsafe and defines only when set, then the language version and one /addmodule per
    /// netmodule. E.g. a Library target for x64 with Optimize gives /target:library /platform:x64
    /// /optimize followed by the langversion switch.
    /// </summary>
    [NotNull]
    private static string CreateCompilerOptions([NotNull] BuildConfiguration configuration)
    {
      if (configuration == null) throw new ArgumentNullException(nameof(configuration));

      var options = new List<string>
      {
        "/target:" + CompilerTargetToString(configuration.CompilerTarget), 
        "/platform:" + CompilerPlatformToString(configuration.CompilerPlatform)
      };
      if (!configuration.Win32Icon.IsNullOrEmpty()) options.Add("/win32icon:" + TestCodeCompilerUtils.CheckAbsoluteFile(configuration.Win32Icon));
      if (!configuration.Win32Resource.IsNullOrEmpty()) options.Add("/win32res:" + TestCodeCompilerUtils.CheckAbsoluteFile(configuration.Win32Resource));
      if (!configuration.Win32Manifest.IsNullOrEmpty()) options.Add("/win32manifest:" + TestCodeCompilerUtils.CheckAbsoluteFile(configuration.Win32Manifest));
      if (configuration.Optimize) options.Add("/optimize");
      if (configuration.Unsafe) options.Add("/unsafe");
      if (!configuration.Defines.IsNullOrEmpty()) options.Add("/define:" + StringUtil.Join(configuration.Defines, ";"));
      options.Add("/langversion:" + TestCodeCompilerUtils.GetLangVersionAsString(configuration));
      options.AddRange(TestCodeCompilerUtils.GetNetModuleFiles(configuration.NetmoduleFiles).Select(netModuleFile => "/addmodule:" + netModuleFile.FullPath));

      return CommandLineUtil.ToString(options);
    }

    /// <summary>
    /// Copies the config beside the assembly, overwriting an existing one; .config is appended to
    /// the full file name, e.g. Test.exe gets Test.exe.config. A null or empty config path is
    /// skipped.
    /// </summary>
    private static void DeployApplicationConfig([CanBeNull] FileSystemPath applicationConfig, [NotNull] FileSystemPath assemblyFile)
    {
      if (!applicationConfig.IsNullOrEmpty())
        applicationConfig.CopyFile(assemblyFile.ChangeExtension(assemblyFile.ExtensionWithDot + ".config"), true);
    }

    public bool CanHandle(Tuple<CompilerType, JetSemanticVersion> compilerVersion)
    {
      return compilerVersion.Item1 == CompilerType.CodeDom;
    }

    public BuildResult Build(Lifetime lifetime, [NotNull] BuildConfiguration buildConfiguration, IPackageGetter packageGetter = null)
    {
      if (buildConfiguration == null)
        throw new ArgumentNullException(nameof(buildConfiguration));
      // Exactly one input must be given: neither or both throws before any work is done.
      if (buildConfiguration.ProgramCsProjFile == null && buildConfiguration.ProgramSourceFiles == null)
        throw new Exception("Nothing to build");
      if (buildConfiguration.ProgramSourceFiles != null && buildConfiguration.ProgramCsProjFile != null)
        throw new Exception("Both ProgramSourceFiles and ProgramCsPrjFile cannot be set");

      if (buildConfiguration.ProgramSourceFiles != null)
        return BuildCsSources(lifetime, buildConfiguration);
      else
        return BuildCsProj(lifetime, buildConfiguration);
    }

    /// <summary>
    /// Collects and checks sources, references, resources, copy files and netmodules, compiles into
    /// a new temporary directory, then places the config and extra files next to the assembly.
    /// </summary>
    private BuildResult BuildCsSources(Lifetime lifetime, BuildConfiguration buildConfiguration)
    {
      if (buildConfiguration == null)
        throw new ArgumentNullException(nameof(buildConfiguration));

      var compilerVersion = buildConfiguration.CompilerVersion;
      if (compilerVersion == null)
        throw new Exception("CompilerVersion is null");

      var codeDomVersion = new Version2((uint) compilerVersion.Item2.Major, (uint) compilerVersion.Item2.Minor);

      var sourceFiles = TestCodeCompilerUtils.GetAndCheckSourceFiles(buildConfiguration);
      var referencedAssemblyFiles = TestCodeCompilerUtils.GetReferencedAssemblyFiles(buildConfiguration.ReferencedAssemblyFiles);
      var embeddedResources = TestCodeCompilerUtils.GetEmbeddedResources(buildConfiguration.EmbeddedResources);
      var copyFiles = TestCodeCompilerUtils.GetCopyFiles(buildConfiguration.CopyFiles);
      // Netmodules are already passed as /addmodule by the options builder; here they are gathered
      // again only to be copied beside the output.
      var netModuleFiles = TestCodeCompilerUtils.GetCopyFiles(buildConfiguration.NetmoduleFiles);

      var parameters = new CompilerParameters
      {
        CompilerOptions = CreateCompilerOptions(buildConfiguration),
        GenerateExecutable = IsExecutable(buildConfiguration.CompilerTarget),
        IncludeDebugInformation = buildConfiguration.Debug,
        OutputAssembly = FileSystemDefinition.CreateTemporaryDirectory(lifetime, null, "TestCodeCompiler").Combine(TestCodeCompilerUtils.GetAssemblyName(buildConfiguration) + TestCodeCompilerUtils.GetExtension(buildConfiguration)).FullPath
      };
      parameters.ReferencedAssemblies.AddRange(referencedAssemblyFiles.Select(x => x.FullPath).ToArray());
      parameters.EmbeddedResources.AddRange(embeddedResources.Select(x => x.FullPath).ToArray());

      FileSystemPath assemblyFile = CompileCs(codeDomVersion, parameters, sourceFiles);

      DeployApplicationConfig(buildConfiguration.ApplicationConfig, assemblyFile);
      TestCodeCompilerUtils.DeployCopyFiles(copyFiles, assemblyFile);
      TestCodeCompilerUtils.DeployCopyFiles(netModuleFiles, assemblyFile);

      return new BuildResult(assemblyFile);
    }

    /// <summary>
    /// Only the three executable targets make CodeDom generate an executable; Library, Module,
    /// WinMdObj and any other value give false.
    /// </summary>
    public static bool IsExecutable(CompilerTarget compilerTarget)
    {
      switch (compilerTarget)
      {
        case CompilerTarget.Exe:
        case CompilerTarget.WinExe:
        case CompilerTarget.AppContainerExe:
          return true;
        default:
          return false;
      }
    }

    [NotNull]
    public static string CompilerTargetToString(CompilerTarget compilerTarget)
    {
      switch (compilerTarget)
      {
        case CompilerTarget.Exe:
          return "exe";
        case CompilerTarget.WinExe:
          return "winexe";
        case CompilerTarget.AppContainerExe:
          return "appcontainerexe";
        case CompilerTarget.Library:
          return "library";
        case CompilerTarget.Module:
          return "module";
        case CompilerTarget.WinMdObj:
          return "winmdobj";
        default:
          throw new ArgumentOutOfRangeException("compilerTarget");
      }
    }

    /// <summary>
    /// Maps each platform to its lowercase csc value, e.g. AnyCPU32BitPreferred becomes
    /// anycpu32bitpreferred; an unknown value throws.
    /// </summary>
    [NotNull]
    public static string CompilerPlatformToString(CompilerPlatform compilerPlatform)
    {
      switch (compilerPlatform)
      {
        case CompilerPlatform.AnyCPU:
          return "anycpu";
        case CompilerPlatform.AnyCPU32BitPreferred:
          return "anycpu32bitpreferred";
        case CompilerPlatform.ARM:
          return "arm";
        case CompilerPlatform.x86:
          return "x86";
        case CompilerPlatform.x64:
          return "x64";
        case CompilerPlatform.Itanium:
          return "itanium";
        default:
          throw new ArgumentOutOfRangeException("compilerPlatform");
      }
    }
  }
}
