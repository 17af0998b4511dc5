// Stand-in for the platform's parser of solution files (.sln): the header with its format version, the Project entries
// with their ProjectSections, and the GlobalSections of the Global part. A line it can't read is an error, and parsing
// stops there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using JetBrains.ProjectModel.Impl;
using JetBrains.Util;

namespace JetBrains.ProjectModel.SolutionFileParser
{
  public static class SolutionFileParser
  {
    private static readonly Regex ourHeader = new Regex(@"^Microsoft Visual Studio Solution File, Format Version (?<version>\d+\.\d+)$");
    private static readonly Regex ourProject = new Regex(@"^Project\(""(?<type>[^""]*)""\)\s*=\s*""(?<name>[^""]*)""\s*,\s*""(?<path>[^""]*)""\s*,\s*""(?<guid>[^""]*)""$");
    private static readonly Regex ourSection = new Regex(@"^(?<kind>ProjectSection|GlobalSection)\((?<name>[^)]*)\)\s*=\s*(?<value>\w+)$");

    public static ISlnFile ParseFile(FileSystemPath path)
    {
      var file = new SlnFile();
      var lines = File.ReadAllLines(path.FullPath);
      var number = 0;
      string Next() => number < lines.Length ? lines[number++].Trim() : null;
      ISlnFile Error(string message)
      {
        file.ErrorMessage = string.Format("{0} at line {1} of '{2}'", message, number, path.FullPath);
        return file;
      }

      string line;
      do
        line = Next();
      while (line != null && (line.Length == 0 || line.StartsWith("#")));
      var header = line == null ? Match.Empty : ourHeader.Match(line.TrimStart('\uFEFF'));
      if (!header.Success)
        return Error("No solution file header");
      file.FormatVersion = SolutionFormatVersion.FromFileFormatVersion(header.Groups["version"].Value);

      SlnFileProject project = null;
      OneToListMap<string, SlnFileSection> sections = null;
      SlnFileSection section = null;
      while ((line = Next()) != null)
      {
        if (line.Length == 0 || line.StartsWith("#"))
          continue;
        if (section != null)
        {
          if (line == "End" + (sections == file.GlobalSections ? "GlobalSection" : "ProjectSection"))
            section = null;
          else if (line.IndexOf('=') is var equals && equals > 0)
            section.Properties.Add(line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim());
          else
            return Error("Malformed section line");
        }
        else if (ourSection.Match(line) is var sectionMatch && sectionMatch.Success && sections != null &&
                 sectionMatch.Groups["kind"].Value == (sections == file.GlobalSections ? "GlobalSection" : "ProjectSection"))
        {
          section = new SlnFileSection(sectionMatch.Groups["name"].Value) {Value = sectionMatch.Groups["value"].Value};
          sections.Add(section.Name, section);
        }
        else if (project != null && line == "EndProject")
        {
          file.Projects.Add(project);
          project = null;
          sections = null;
        }
        else if (sections == file.GlobalSections && line == "EndGlobal")
          sections = null;
        else if (sections != null)
          return Error("Unexpected line");
        else if (line == "Global")
          sections = file.GlobalSections;
        else if (ourProject.Match(line) is var projectMatch && projectMatch.Success)
        {
          if (!Guid.TryParse(projectMatch.Groups["type"].Value, out var type) || !Guid.TryParse(projectMatch.Groups["guid"].Value, out var guid))
            return Error("Malformed project GUID");
          project = new SlnFileProject(projectMatch.Groups["name"].Value, type, guid, projectMatch.Groups["path"].Value, path);
          sections = project.ProjectSections;
        }
        else if (!line.Contains("="))
          return Error("Unexpected line");
      }
      if (project != null || sections != null)
        return Error("Unexpected end of file");
      return file;
    }

    private sealed class SlnFile : ISlnFile
    {
      public SolutionFormatVersion FormatVersion { get; set; } = SolutionFormatVersion.Unknown;

      public IList<SlnFileProject> Projects { get; } = new List<SlnFileProject>();

      public OneToListMap<string, SlnFileSection> GlobalSections { get; } = new OneToListMap<string, SlnFileSection>();

      public bool HasErrors => ErrorMessage != null;

      public string ErrorMessage { get; set; }
    }
  }
}
