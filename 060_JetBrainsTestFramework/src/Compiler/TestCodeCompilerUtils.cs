/*
 * Extension and helper methods that derive what a specific compiler needs from a
 * BuildConfiguration: the output extension, the assembly name, validated file lists and the
 * language version text. Other helpers append switches to a CommandLineBuilderJet and copy build
 * outputs. Validation goes through CheckAbsoluteFile, which requires absolute paths to existing
 * files, and CheckFileName, which requires bare names without a directory. Both throw on failure
 * rather than returning a flag. The Get*Files methods turn null input into an empty array, while
 * GetAndCheckSourceFiles demands at least one source file.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.TestFramework.Compiler
{
  public static class TestCodeCompilerUtils
  {
    [NotNull]
    public static string GetExtension([NotNull] this BuildConfiguration configuration)
    {
      if (configuration == null)
      {
        throw new System.ArgumentNullException("configuration");
      }

      // Three executable targets share ".exe". Any value not listed throws
      // ArgumentOutOfRangeException.
      switch (configuration.CompilerTarget)
      {
        case CompilerTarget.Exe:
        case CompilerTarget.WinExe:
        case CompilerTarget.AppContainerExe:
          return ".exe";
        case CompilerTarget.Library:
          return ".dll";
        case CompilerTarget.Module:
          return ".netmodule";
        case CompilerTarget.WinMdObj:
          return ".winmd";
        default:
          throw new System.ArgumentOutOfRangeException();
      }
    }

    [NotNull]
    public static FileSystemPath[] GetAndCheckSourceFiles([NotNull] this BuildConfiguration buildConfiguration)
    {
      if (buildConfiguration == null)
        throw new System.ArgumentNullException("buildConfiguration");

      var csFiles = buildConfiguration.ProgramSourceFiles;
      // A null array and an empty array both throw ArgumentNullException here, without a parameter
      // name; every entry must then pass CheckAbsoluteFile.
      if (csFiles.IsNullOrEmpty())
        throw new System.ArgumentNullException();

      return csFiles.Select(CheckAbsoluteFile).ToArray();
    }

    [NotNull]
    public static string GetAssemblyName([NotNull] this BuildConfiguration configuration)
    {
      if (configuration == null)
      {
        throw new System.ArgumentNullException("configuration");
      }

      // Source files are validated even when a custom name is given, so a configuration without
      // valid sources fails here.
      var sourceFiles = configuration.GetAndCheckSourceFiles();

      var filePath = FileSystemPath.TryParse(configuration.CustomAssemblyName);
      // An empty parsed name falls back to the first source, so /t/A.cs gives "A". Otherwise the
      // custom name must be a bare file name, and "Lib.dll" gives "Lib".
      var file = filePath.IsEmpty ? sourceFiles.First() : CheckFileName(filePath);

      return file.NameWithoutExtension;
    }

    /// <summary>
    /// Checks run in order: null or empty, then absolute, then existence on disk. A relative path
    /// is rejected with FileNotFoundException before any existence test.
    /// </summary>
    [NotNull]
    public static FileSystemPath CheckAbsoluteFile([NotNull] FileSystemPath file)
    {
      if (file.IsNullOrEmpty())
        throw new System.ArgumentNullException("file");

      if (!file.IsAbsolute)
        throw new System.IO.FileNotFoundException("File {0} has to be absolute".FormatEx(file.QuoteIfNeeded()));

      if (!file.ExistsFile)
        throw new System.IO.FileNotFoundException("File {0} wasn't found".FormatEx(file.QuoteIfNeeded()));

      return file;
    }

    /// <summary>
    /// Only the directory part is inspected, so "a.dll" passes, "lib/a.dll" throws
    /// ApplicationException, and existence on disk is never checked.
    /// </summary>
    [NotNull]
    public static FileSystemPath CheckFileName([NotNull] FileSystemPath file)
    {
      if (file.IsNullOrEmpty())
        throw new System.ArgumentNullException("file");

      if (!file.Directory.IsEmpty)
        throw new System.ApplicationException("File {0} has directory".FormatEx(file.QuoteIfNeeded()));

      return file;
    }

    /// <summary>
    /// Copies an absolute existing file into outputDirectory, overwriting any file already there.
    /// Nothing is copied when the file already lies in that directory.
    /// </summary>
    public static void CopySpecial([NotNull] FileSystemPath assemblyFile, [NotNull] FileSystemPath outputDirectory)
    {
      if (outputDirectory.IsNullOrEmpty())
        throw new System.ArgumentNullException("outputDirectory");

      var assemblyExtension = CheckAbsoluteFile(assemblyFile).ExtensionWithDot;

      var isAssembly = assemblyExtension == ".exe" || assemblyExtension == ".dll";
      
      var debugSymbolFile = isAssembly
                              ? assemblyFile.ChangeExtension(".pdb")
                              : FileSystemPath.Empty;

      // For Foo.dll the extension ".dll" is replaced by ".dll.config", giving Foo.dll.config. For
      // non-assemblies both companion paths stay empty and are skipped.
      var applicationConfigFile = isAssembly
                                    ? assemblyFile.ChangeExtension("{0}.config".FormatEx(assemblyExtension))
                                    : FileSystemPath.Empty;

      if (outputDirectory != assemblyFile.Directory)
      {
        assemblyFile.CopyFile(outputDirectory.Combine(assemblyFile.Name), true);

        if (debugSymbolFile.ExistsFile)
        {
          debugSymbolFile.CopyFile(outputDirectory.Combine(debugSymbolFile.Name), true);
        }

        if (applicationConfigFile.ExistsFile)
        {
          applicationConfigFile.CopyFile(outputDirectory.Combine(applicationConfigFile.Name), true);
        }
      }
    }

    /// <summary>
    /// A null sequence copies nothing. Every file must be absolute and exist, because CopySpecial
    /// checks it, and a failure stops the loop after the earlier copies are done.
    /// </summary>
    public static void DeployCopyFiles([CanBeNull] IEnumerable<FileSystemPath> copyFiles, FileSystemPath assemblyFile)
    {
      foreach (var file in copyFiles ?? Enumerable.Empty<FileSystemPath>())
      {
        CopySpecial(file, assemblyFile.Directory);
      }
    }

    /// <summary>
    /// A null value adds nothing. Otherwise the value's ToString text is appended, so enums and
    /// paths appear as their names.
    /// </summary>
    public static void AppendToStringIfNotNull
      ([NotNull] this CommandLineBuilderJet cmdLine, [NotNull] string switchName, [CanBeNull] object value)
    {
      if (cmdLine == null)
        throw new System.ArgumentNullException("cmdLine");
      if (switchName == null)
        throw new System.ArgumentNullException("switchName");

      if (value == null)
        return;

      cmdLine.AppendSwitchIfNotNull(switchName, value.ToString());
    }

    public static void AppendMultiple
      ([NotNull] this CommandLineBuilderJet cmdLine, [NotNull] string switchName, [CanBeNull] IEnumerable<string> values)
    {
      // The values test comes before the argument checks, so a null values returns even when
      // cmdLine is null. Each element becomes its own occurrence of the switch.
      if (values == null)
        return;

      if (cmdLine == null)
        throw new System.ArgumentNullException("cmdLine");
      if (switchName == null)
        throw new System.ArgumentNullException("switchName");

      foreach (var value in values)
      {
        cmdLine.AppendSwitchIfNotNull(switchName, value);
      }
    }

    public static void AppendMultiple
      ([NotNull] this CommandLineBuilderJet cmdLine, [NotNull] string switchName, [CanBeNull] IEnumerable<FileSystemPath> values)
    {
      if (values == null)
        return;

      if (cmdLine == null)
        throw new System.ArgumentNullException("cmdLine");
      if (switchName == null)
        throw new System.ArgumentNullException("switchName");

      foreach (var value in values)
      {
        cmdLine.AppendSwitchIfNotNull(switchName, value);
      }
    }

    /// <summary>
    /// Each path must pass CheckAbsoluteFile. The first failing path throws and leaves the switches
    /// for earlier paths already appended.
    /// </summary>
    public static void AppendMultipleAndCheck
      ([NotNull] this CommandLineBuilderJet cmdLine, [NotNull] string switchName, [CanBeNull] IEnumerable<FileSystemPath> values)
    {
      if (values == null)
        return;

      if (cmdLine == null)
        throw new System.ArgumentNullException("cmdLine");
      if (switchName == null)
        throw new System.ArgumentNullException("switchName");

      foreach (var value in values)
      {
        cmdLine.AppendSwitchIfNotNull(switchName, CheckAbsoluteFile(value));
      }
    }

    public static void AppendSwitchIfNotNullAndCheck
      ([NotNull] this CommandLineBuilderJet cmdLine, [NotNull] string switchName, [CanBeNull] FileSystemPath value)
    {
      // A null path adds nothing; any other path is validated before it is appended.
      if (value == null)
        return;

      if (cmdLine == null)
        throw new System.ArgumentNullException("cmdLine");
      if (switchName == null)
        throw new System.ArgumentNullException("switchName");

      cmdLine.AppendSwitchIfNotNull(switchName, CheckAbsoluteFile(value));
    }

    /// <summary>
    /// Null becomes an empty array, and every entry must pass CheckAbsoluteFile.
    /// </summary>
    [NotNull]
    public static FileSystemPath[] GetCopyFiles([CanBeNull] FileSystemPath[] files)
    {
      return (files ?? EmptyArray<FileSystemPath>.Instance)
        .Select(CheckAbsoluteFile)
        .ToArray();
    }

    [NotNull]
    public static FileSystemPath[] GetEmbeddedResources([CanBeNull] FileSystemPath[] files)
    {
      return (files ?? EmptyArray<FileSystemPath>.Instance)
        .Select(CheckAbsoluteFile)
        .ToArray();
    }

    /// <summary>
    /// Absolute paths must exist, and relative ones must be bare names. For example, "a.dll"
    /// passes, while "lib/a.dll" throws ApplicationException.
    /// </summary>
    [NotNull]
    public static FileSystemPath[] GetReferencedAssemblyFiles([CanBeNull] FileSystemPath[] files)
    {
      return (files ?? EmptyArray<FileSystemPath>.Instance)
        .Select(x => x.IsAbsolute ? CheckAbsoluteFile(x) : CheckFileName(x))
        .ToArray();
    }

    [NotNull]
    public static FileSystemPath[] GetNetModuleFiles([CanBeNull] FileSystemPath[] files)
    {
      return (files ?? EmptyArray<FileSystemPath>.Instance)
        .Select(x => x.IsAbsolute ? CheckAbsoluteFile(x) : CheckFileName(x))
        .ToArray();
    }

    /// <summary>
    /// There is no null check, so a null configuration throws NullReferenceException at the switch.
    /// Any enum value not listed throws ArgumentOutOfRangeException.
    /// </summary>
    [NotNull]
    public static string GetLangVersionAsString([NotNull] this BuildConfiguration buildConfiguration)
    {
      switch (buildConfiguration.LangVersion)
      {
        case LangVersion.Default:
          return "Default";
        case LangVersion.ISO_1:
          return "ISO-1";
        case LangVersion.ISO_2:
          return "ISO-2";
        case LangVersion.CSharp3:
          return "3";
        case LangVersion.CSharp4:
          return "4";
        case LangVersion.CSharp5:
          return "5";
        case LangVersion.CSharp6:
          return "6";
        case LangVersion.CSharp7:
          return "7";
        case LangVersion.CSharp7_1:
          return "7.1";
        default:
          throw new System.ArgumentOutOfRangeException();
      }
    }
  }
}
