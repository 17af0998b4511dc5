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
