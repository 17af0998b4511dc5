/*
 * Turns command-line keys and optional XML settings files into a case-insensitive dictionary of
 * option values, then converts that dictionary into DotMemoryUnitOptions. ParseCommandLine first
 * handles the help, XML-sample and debug switches. It then layers values: a global XML file named
 * by an environment variable, then an XML file given as the single non-keyed argument, then
 * explicit keys, with later sources overwriting earlier ones. After that it creates the requested
 * output file and directories, takes raw text after "--" as target arguments, fills boolean
 * defaults, warns about unknown keys and requires a target executable. ToOptions expects a
 * dictionary built this way, because it reads the boolean keys with the indexer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using JetBrains.Annotations;
using JetBrains.Application.Hosting;
using JetBrains.Profiler.Factories;
using JetBrains.Profiler.Windows.Options;
using JetBrains.dotMemoryUnit.Interop.Console;
using JetBrains.dotMemoryUnit.Interface;
using JetBrains.Util;
using JetBrains.CommandLine.Interop.Logging;
using JetBrains.CommandLine.Interop.Profiler;
using JetBrains.dotMemoryUnit.Server.Properties;
using JetBrains.dotMemory.Shellless.ConsoleUtils;

namespace JetBrains.dotMemoryUnit.Server.Runners
{
  [Obsolete("For backward compatibility only. Use DotMemoryUnitRunnerOptions instead.")]
  public static class CommandLineArgumentsBag
  {
    /// <summary>
    /// Environment variable whose value, if it names an existing file, is read as global XML
    /// settings before any file or key given on the command line.
    /// </summary>
    private const string XmlSettingEnvironmentVariable = "dotMemoryUnitXmlSettings";

    // This dictionary of string and OBJECT cause us to do un-safe cast in ToOptions. We should check all dictionary values before casting, or have separate 'typed dictionaries'
    static public DotMemoryUnitOptions ToOptions([NotNull] this IDictionary<string, object> argumentsBag)
    {
      // Optional values come from GetValueSafe and may be null. The boolean keys use the indexer
      // and need the defaults stored by ParseCommandLine. TargetExecutable is stored as a string
      // and parsed here, while the directory and file keys already hold FileSystemPath values.
      // InheritConsole is inverted into DoNotInheritConsole.
      var options = new DotMemoryUnitOptions
      {
        Executable = FileSystemPath.Parse((string) argumentsBag.GetValueSafe("TargetExecutable"), default(FileSystemPathInternStrategy)),
        Arguments = (string) argumentsBag.GetValueSafe("TargetArguments"),
        WorkingDir = (FileSystemPath) argumentsBag.GetValueSafe("TargetWorkingDir"),
        TempDir = (FileSystemPath) argumentsBag.GetValueSafe("TempDir"),
        WorkspaceDir = (FileSystemPath) argumentsBag.GetValueSafe("OverrideWorkspaceDir"),
        OutputFile = (FileSystemPath) argumentsBag.GetValueSafe("OutputFilePath"),
        IsExitCodePropagated = (bool) argumentsBag[@"ReturnTargetExitCode"],
        DoNotInheritConsole = !(bool) argumentsBag[@"InheritConsole"],
        IsInstrumentationDisabled = (bool) argumentsBag[@"NoInstrumentation"],
        NoCheckForUpdates = (bool) argumentsBag[@"nu"],
        LoggingOptions = LoggingOptions.Parse((string) argumentsBag.GetValueSafe("LogLevel"), (string) argumentsBag.GetValueSafe("LogFile")),
        CoreOptions = new ProfilerCoreOptions
        {
          Configuration = (((bool) argumentsBag["CoreDebug"]) ? CoreConfiguration.Debug : CoreConfiguration.Release).ToString(),
          LogMask = argumentsBag["CoreLogMask"]?.ToString()
        }
      };
      // When no name was given, a new GUID string becomes the instance name, so runs without a
      // name still get distinct ones.
      options.Internals = new DotMemoryUnitInternalOptions
      {
        InstanceName = (string) argumentsBag.GetValueSafe("name") ?? Guid.NewGuid().ToString(),
        UsageMode = (string) argumentsBag.GetValueSafe("dmuMode"),
      };

      return options;
    }

    /// <summary>
    /// Returns the merged option dictionary and, through commandLine, the parsed keys. Help, the
    /// XML sample and usage errors leave through an ExitException that carries the text and the
    /// exit code.
    /// </summary>
    public static Dictionary<string, object> ParseCommandLine([NotNull] string[] args, out ICommandLine commandLine)
    {
      // Only the arguments before the first one starting with "--" are parsed as keys. Everything
      // from there on belongs to the target and is recovered later from the raw
      // Environment.CommandLine.
      commandLine = new HostCommandLine(FileSystemUtil.GetCurrentDirectory(), args.TakeWhile(arg => !arg.StartsWith(@"--")).ToArray());

      // A backslash followed by a quote in the raw command line only prints a yellow warning;
      // parsing continues.
      if (Environment.CommandLine.IndexOf("\\\"", StringComparison.Ordinal) >= 0)
      {
        using (ConsoleDecoration.ForegroundColor(ConsoleColor.Yellow))
          Console.WriteLine(Resources.SlashQuote_Warning);
      }

      // With no keys and no non-keyed arguments, or with Help or ?, the help text is printed and
      // the exit code is success.
      if ((commandLine.Keys.Count == 0 && commandLine.NonKeyedParameters.Count == 0) || commandLine.IsKeyDefined("Help") || commandLine.IsKeyDefined("?"))
        throw new ExitException(Resources.Help, DotMemoryUnitServiceConstants.ExitCode.Success);

      if (commandLine.IsKeyDefined("PrintXmlConfig"))
        throw new ExitException(Resources.XmlFile, DotMemoryUnitServiceConstants.ExitCode.Success);

      // If the debug key is present, a debugger is launched before any validation.
      DebugBreak(commandLine);

      // At most one non-keyed argument is accepted, and it is read as an XML settings file path.
      if (commandLine.NonKeyedParameters.Count > 1)
        throw new ExitException(string.Format(Resources.InvalidCommandLine_TooManyNonKeyedArgs_Template, string.Join(Environment.NewLine, commandLine.NonKeyedParameters)), DotMemoryUnitServiceConstants.ExitCode.InvalidUsage);

      // Case-insensitive keys let XML element names and command-line keys in any casing overwrite
      // the same entry.
      var options = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

      string environmentVariableValue = Environment.GetEnvironmentVariable(XmlSettingEnvironmentVariable);
      var globalSettingsFile = FileSystemPath.TryParse(environmentVariableValue);

      // A missing or unparsable variable is ignored silently; only an existing file is read.
      if (!globalSettingsFile.IsEmpty && globalSettingsFile.ExistsFile)
      {
        Console.WriteLine(Resources.ReadGlobalXmlSettings_Template, globalSettingsFile, XmlSettingEnvironmentVariable);
        GetArgumentsFromXml(globalSettingsFile, options);
      }

      if (commandLine.NonKeyedParameters.Count == 1)
        GetArgumentsFromXml(commandLine.NonKeyedParameters[0], options);

      // Explicit keys are applied after both XML sources, so they win over them. An absent or
      // empty key leaves the XML value in place. Flag keys can only store true, so they cannot
      // turn off a flag an XML file set.
      TargetExecutable(commandLine.TryGetKeyValue(@"TargetExecutable"), options);
      TargetArguments(commandLine.TryGetKeyValue(@"TargetArguments"), options);
      TargetWorkingDir(commandLine.TryGetKeyValue(@"TargetWorkingDir"), options);
      TempDir(commandLine.TryGetKeyValue(@"TempDir"), options);
      InheritConsole(commandLine.TryGetKeyValue(@"InheritConsole"), options);
      AddKeyIfDefined(@"ReturnTargetExitCode", commandLine, options);
      AddKeyIfDefined(@"NoInstrumentation", commandLine, options);
      OverrideWorkspaceDir(commandLine.TryGetKeyValue(@"OverrideWorkspaceDir"), options);
      OutputFilePath(commandLine.TryGetKeyValue(@"OutputFilePath"), options);
      AddNotNullValue(@"name", commandLine.TryGetKeyValue(@"name"), options);
      AddKeyIfDefined(@"nu", commandLine, options);
      AddNotNullValue(@"dmuMode", commandLine.TryGetKeyValue(@"dmuMode"), options);
      AddNotNullValue(@"LogFile", commandLine.TryGetKeyValue(@"LogFile"), options);
      AddNotNullValue(@"LogLevel", commandLine.TryGetKeyValue(@"LogLevel"), options);
      CoreLogMask(commandLine.TryGetKeyValue(@"CoreLogMask"), options);
      AddKeyIfDefined("CoreDebug", commandLine, options);

      // The output file is opened and the directories are created now, so a bad path fails before
      // the target is started.
      CreateFileOrFail(@"OutputFilePath", options);
      CreateDirectoryOrFail(@"TargetWorkingDir", options);
      CreateDirectoryOrFail(@"OverrideWorkspaceDir", options);
      CreateDirectoryOrFail(@"TempDir", options);

      // Text after "--" replaces any TargetArguments from a key or an XML file.
      string targetArguments = GetTargetArgumentString(commandLine);
      if (targetArguments != null)
        options[@"TargetArguments"] = targetArguments;

      // Defaults are filled only after all sources are merged, so they never hide a supplied
      // value. They also let ToOptions index these keys directly. InheritConsole defaults to true
      // and the other flags to false.
      if (!options.ContainsKey("InheritConsole"))
        options["InheritConsole"] = true;

      if (!options.ContainsKey("ReturnTargetExitCode"))
        options["ReturnTargetExitCode"] = false;

      if (!options.ContainsKey("NoInstrumentation"))
        options["NoInstrumentation"] = false;

      if (!options.ContainsKey("nu"))
        options["nu"] = false;

      if (!options.ContainsKey("CoreLogMask"))
        options["CoreLogMask"] = null;

      if (!options.ContainsKey("CoreDebug"))
        options["CoreDebug"] = false;

      // Known keys are the string constants of CommandLineArgument, minus TargetArguments and
      // "--", plus the two log keys. They are lower-cased and sorted so each entered key can be
      // looked up by binary search.
      var knownKeys = typeof(CommandLineArgument).GetFields()
        .Select(field => field.GetValue(null))
        .OfType<string>()
        .Where(p => p != @"TargetArguments" && p != @"--")
        .Concat(new[] { @"LogFile", @"LogLevel" })
        .Select(p => p.ToLower())
        .OrderBy()
        .ToArray();

      foreach (string key in commandLine.Keys)
      {
        // An unknown key only prints a warning; it never stops parsing.
        if (!knownKeys.BinarySearch(key.ToLower()).IsHit)
          Console.WriteLine(Resources.UnknownKey_Template, key);
      }

      // Must be in the end, don't change it.
      if (!options.ContainsKey("TargetExecutable"))
        throw new ExitException(Resources.TargetExecutableIsRequired, DotMemoryUnitServiceConstants.ExitCode.InvalidUsage);

      return options;
    }

    [CanBeNull]
    private static string GetTargetArgumentString(ICommandLine commandLine)
    {
      // Finds where the last parsed key, value or non-keyed parameter ends in the raw command
      // line, using the first occurrence of each. It then looks for "--" only after that point.
      // Example: for a line ending in -TargetExecutable=a.exe -- x y, the largest end index lies
      // just after "a.exe", the search finds "--", and " x y" is returned with its leading space.
      int lastIndex = commandLine.Parameters
        .SelectMany(parameter => new[] { parameter.Key, parameter.Value })
        .Concat(commandLine.NonKeyedParameters)
        .WhereNotNull()
        .Select(GetIndexAfterSubstring)
        .Max();

      // Returns null when no "--" follows, which leaves any earlier TargetArguments unchanged.
      lastIndex = Environment.CommandLine.IndexOf(@"--", lastIndex, StringComparison.Ordinal);
      if (lastIndex >= 0)
        return Environment.CommandLine.Substring(lastIndex + 2);

      return null;
    }

    private static int GetIndexAfterSubstring([NotNull] string substring)
    {
      // If a parsed token cannot be found verbatim in the raw command line, parsing ends with
      // InvalidUsage.
      int index = Environment.CommandLine.IndexOf(substring, StringComparison.Ordinal);
      if (index < 0)
        throw new ExitException(Resources.InvalidCommandLine, DotMemoryUnitServiceConstants.ExitCode.InvalidUsage);
      return index + substring.Length;
    }

    private static void CoreLogMask([CanBeNull] string value, [NotNull] IDictionary<string, object> bag)
    {
      // Comma-separated names are trimmed, parsed case-insensitively and OR-ed together. An
      // invalid name prints a red message but does not stop parsing. It adds the enum's default
      // value, because Enum.TryParse sets that on failure.
      if (!value.IsEmpty())
      {
        var masks = value.Split(',');
        bag[@"CoreLogMask"] = masks.Aggregate(default(CoreLogMask), (current, maskString) =>
        {
          CoreLogMask mask;
          if (!Enum.TryParse(maskString.Trim(), true, out mask))
          {
            using (ConsoleDecoration.ForegroundColor(ConsoleColor.Red))
              Console.WriteLine(@"Invalid CoreLogMask: " + maskString);
          }

          return current | mask;
        });
      }
    }

    private static void AddNotNullValue([NotNull] string key, [CanBeNull] string value, [NotNull] IDictionary<string, object> bag)
    {
      // Null or empty values are skipped, so they never overwrite a value from an earlier source.
      if (!value.IsEmpty())
        bag[key] = value;
    }

    private static void AddKeyIfDefined([NotNull]string key, [NotNull] ICommandLine commandLine, [NotNull] IDictionary<string, object> bag)
    {
      if (commandLine.IsKeyDefined(key))
        bag[key] = true;
    }

    private static void OutputFilePath([CanBeNull] string value, [NotNull] IDictionary<string, object> bag)
    {
      // Like the other path helpers, this resolves a relative path against the current directory
      // and stores a FileSystemPath. Whether the path is usable is checked later by
      // CreateFileOrFail or CreateDirectoryOrFail.
      if (!value.IsEmpty())
        bag[@"OutputFilePath"] = ParsePathRelativeOrAbsolute(value);
    }

    private static void OverrideWorkspaceDir([CanBeNull] string value, [NotNull] IDictionary<string, object> bag)
    {
      if (!value.IsEmpty())
        bag[@"OverrideWorkspaceDir"] = ParsePathRelativeOrAbsolute(value);
    }

    private static void InheritConsole([CanBeNull] string value, [NotNull] IDictionary<string, object> bag)
    {
      // Unlike the flag keys, InheritConsole takes an explicit value. Any text bool.TryParse
      // rejects, even an empty string, ends with InvalidUsage.
      if (value != null)
      {
        bool parsedValue;
        if (!bool.TryParse(value, out parsedValue))
          throw new ExitException(string.Format(Resources.InvalidCommandLineArgument_Template, @"InheritConsole"), DotMemoryUnitServiceConstants.ExitCode.InvalidUsage);

        bag[@"InheritConsole"] = parsedValue;
      }
    }

    private static void TempDir([CanBeNull] string value, [NotNull] IDictionary<string, object> bag)
    {
      if (!value.IsEmpty())
        bag[@"TempDir"] = ParsePathRelativeOrAbsolute(value);
    }

    private static void TargetWorkingDir([CanBeNull] string value, [NotNull] IDictionary<string, object> bag)
    {
      if (!value.IsEmpty())
        bag[@"TargetWorkingDir"] = ParsePathRelativeOrAbsolute(value);
    }

    private static void TargetArguments([CanBeNull] string value, [NotNull] IDictionary<string, object> bag)
    {
      if (!value.IsEmpty())
        bag[@"TargetArguments"] = value;
    }

    private static void TargetExecutable([CanBeNull] string value, [NotNull] IDictionary<string, object> bag)
    {
      if (!value.IsEmpty())
      {
        var executablePath = ParsePathRelativeOrAbsolute(value);
        // The resolved path must be an existing file, yet the original string is stored, and
        // ToOptions parses that string again.
        if (executablePath.IsEmpty || !executablePath.ExistsFile)
          throw new ExitException(string.Format(Resources.InvalidOrNotExistFilePath_Template, @"TargetExecutable"), DotMemoryUnitServiceConstants.ExitCode.InvalidUsage);

        bag[@"TargetExecutable"] = value;
      }
    }

    private static void GetArgumentsFromXml([NotNull] string xml, [NotNull] IDictionary<string, object> bag)
    {
      // A file named on the command line is resolved against the current directory before loading.
      var path = FileSystemPath.ParseRelativelyTo(xml, FileSystemPath.Parse(Directory.GetCurrentDirectory(), default(FileSystemPathInternStrategy)));
      GetArgumentsFromXml(path, bag);
    }

    private static void GetArgumentsFromXml(FileSystemPath path, [NotNull] IDictionary<string, object> bag)
    {
      // Both the global file and a named file must exist; a missing one ends with InvalidUsage.
      if (path.IsEmpty || !path.ExistsFile)
        throw new ExitException(string.Format(Resources.InvalidOrNotExistFilePath_Template, Resources.XmlFileKeyName), DotMemoryUnitServiceConstants.ExitCode.InvalidUsage);

      var xmlDoc = new XmlDocument();
      // With a null resolver, Load does not fetch external resources such as a referenced DTD.
      xmlDoc.XmlResolver = null;
      xmlDoc.Load(path.FullPath);

      XmlElement settings = xmlDoc.DocumentElement;
      if (settings == null)
        throw new ExitException(string.Format(Resources.InvalidXmlFile_Template, Resources.XmlFile), DotMemoryUnitServiceConstants.ExitCode.InvalidUsage);

      // Only element children of the root are read. Unknown element names are ignored, values are
      // the trimmed inner text, and a later element overwrites an earlier one with the same key.
      foreach (XmlNode item in settings.ChildNodes)
      {
        if (item.NodeType == XmlNodeType.Element)
        {
          string keyName = item.Name;

          // item.Name becomes the bag key with its own casing; the case-insensitive dictionary
          // maps it to the same entry as the fixed spelling.
          Func<string, bool> rule = pattern => StringComparer.OrdinalIgnoreCase.Equals(keyName, pattern);
          string value = item.InnerText.Trim();

          if (rule(@"TargetExecutable"))
            TargetExecutable(value, bag);
          else if (rule(@"TargetArguments"))
            TargetArguments(value, bag);
          else if (rule(@"TargetWorkingDir"))
            TargetWorkingDir(value, bag);
          else if (rule(@"TempDir"))
            TempDir(value, bag);
          else if (rule(@"InheritConsole") || rule(@"ReturnTargetExitCode") || rule(@"NoInstrumentation") || rule(@"nu"))
            AddXmlBoolValue(item.Name, value, true, bag);
          else if (rule(@"OverrideWorkspaceDir"))
            OverrideWorkspaceDir(value, bag);
          else if (rule(@"OutputFilePath"))
            OutputFilePath(value, bag);
          else if (rule(@"name") || rule(@"dmuMode") || rule(@"LogFile") || rule(@"LogLevel"))
            AddNotNullValue(item.Name, value, bag);
        }
      }
    }

    private static void AddXmlBoolValue([NotNull] string name, [CanBeNull] string value, bool defaultValue, [NotNull] IDictionary<string, object> bag)
    {
      bool actualValue;
      // An empty element counts as the default, which the XML reader passes as true, so an empty
      // NoInstrumentation element turns the flag on. Any other text must parse as a bool.
      if (value.IsEmpty())
      {
        actualValue = defaultValue;
      }
      else
      {
        if (!bool.TryParse(value, out actualValue))
          throw new ExitException(string.Format(Resources.InvalidXmlKeyValue_Template, name, value), DotMemoryUnitServiceConstants.ExitCode.InvalidUsage);
      }
      bag[name] = actualValue;
    }

    private static FileSystemPath ParsePathRelativeOrAbsolute([NotNull] string value)
    {
      return FileSystemPath.ParseRelativelyTo(value, FileSystemPath.Parse(Environment.CurrentDirectory, default(FileSystemPathInternStrategy)));
    }

    private static void CreateFileOrFail([NotNull] string argumentName, [NotNull] Dictionary<string, object> bag)
    {
      object path;
      // Opening the output file exclusively for writing and closing it at once proves the path can
      // be written before the run. Any exception is printed in red and turned into InvalidUsage.
      if (bag.TryGetValue(@"OutputFilePath", out path))
      {
        var fsp = (FileSystemPath) path;
        bool isError = fsp.IsEmpty;
        if (!isError)
        {
          try
          {
            fsp.OpenFileForWritingExclusive().Close();
          }
          catch (Exception e)
          {
            using (ConsoleDecoration.ForegroundColor(ConsoleColor.Red))
              Console.WriteLine(e);
            isError = true;
          }
        }

        if (isError)
          throw new ExitException(string.Format(Resources.InvalidPath_Template, argumentName), DotMemoryUnitServiceConstants.ExitCode.InvalidUsage);
      }
    }

    private static void CreateDirectoryOrFail([NotNull] string argumentName, [NotNull] Dictionary<string, object> bag)
    {
      object path;
      // Creates the directory if a path was supplied for this key. An empty path, or an exception
      // from CreateDirectory (printed in red), ends with InvalidUsage.
      if (bag.TryGetValue(argumentName, out path))
      {
        var fsp = (FileSystemPath) path;
        bool isError = fsp.IsEmpty;
        if (!isError)
        {
          try
          {
            fsp.CreateDirectory();
          }
          catch (Exception e)
          {
            using (ConsoleDecoration.ForegroundColor(ConsoleColor.Red))
              Console.WriteLine(e);
            isError = true;
          }
        }

        if (isError)
          throw new ExitException(string.Format(Resources.InvalidDirectoryPath_Template, argumentName), DotMemoryUnitServiceConstants.ExitCode.InvalidUsage);
      }
    }

    private static void DebugBreak([NotNull]ICommandLine commandLine)
    {
      // Launching here lets a debugger attach before any of the argument handling below it runs.
      if (commandLine.IsKeyDefined(@"debug"))
        Debugger.Launch();
    }
  }
}
