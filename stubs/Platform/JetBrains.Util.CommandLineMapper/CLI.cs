// Stand-in for the command-line mapper's entry: the greeting of a console program and the folder that paths on its
// command line are relative to.
using System;
using System.Reflection;

namespace JetBrains.Util.CommandLineMapper
{
  public static class CLI
  {
    /// <summary>Relative paths on the command line are taken from here; from the current folder while it is null.</summary>
    public static FileSystemPath StartupDirectory { get; set; }

    /// <summary>The product's name with the version of the program that runs, when it has one; the year is not shown.</summary>
    public static string GreetingOf(string productName, int sinceYear)
    {
      var version = Assembly.GetEntryAssembly()?.GetName().Version;
      return version == null || version == new Version(0, 0, 0, 0) ? productName : $"{productName} {version}";
    }

    public static class Mapper
    {
      /// <summary>A mapper of the option class with the settings.</summary>
      public static ICommandLineMapper<T> Custom<T>(System.Action<MapperConfig> configure)
      {
        var config = new MapperConfig();
        configure(config);
        return new CommandLineMapper<T>(config);
      }
    }

    public static class Parser
    {
      /// <summary>A parser of the whole command line, the program's name first.</summary>
      public static ICommandLineParser Universal(string commandLine, System.Action<ParserConfig> configure = null)
      {
        var config = new ParserConfig();
        configure?.Invoke(config);
        return new UniversalParser(commandLine, config);
      }
    }

    public static class Builder
    {
      public static ArgumentsBuilder<T> UnixStyle<T>() => new ArgumentsBuilder<T>();
    }

    /// <summary>The path for the text, relative to the startup folder; null when the text is no path.</summary>
    internal static FileSystemPath ResolvePath(string text)
    {
      try
      {
        return (StartupDirectory ?? FileSystemUtil.GetCurrentDirectory()).Combine(text);
      }
      catch (ArgumentException)
      {
        return null;
      }
    }
  }
}
