/*
 * Declares the Windows-only xmlfile command, which takes its profiling settings from an existing
 * XML configuration file given as required positional argument 1 with OptionOrder 0.
 */
using System;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  [CommandDefinition("xmlfile", HelpText = "Profile an application using settings from an XML configuration file (can be created with the Configuration2Xml tool).")]
  [WindowsOptionFilter]
  public sealed class XmlFileCommand : BaseModeCommand, IXmlModeCommand
  {
    [FileOption(1, "<config-path>", HelpText = "Path to the XML configuration file", MustExist = true, IsRequired = true)]
    [OptionOrder(0)]
    private readonly FileSystemPath myConfigPath;

    public FileSystemPath ConfigPath => myConfigPath;

    public XmlFileCommand()
    {
    }

    /// <summary>
    /// Unlike StartCommand, no profile type is passed: the base gets the snapshot location,
    /// timeout, exit-code and update-check settings, and only the config path is stored here.
    /// </summary>
    public XmlFileCommand(FileSystemPath configPath, string storeSnapshotLocation, TimeSpan? takeSnapshotTimeout = null, bool transparentExitCodeOption = false, bool noCheckForUpdates = false)
      : base(storeSnapshotLocation, takeSnapshotTimeout, transparentExitCodeOption, noCheckForUpdates)
    {
      myConfigPath = configPath;
    }
  }
}
