// Stand-in for the platform's parsed solution file.
using System.Collections.Generic;
using JetBrains.ProjectModel.Impl;
using JetBrains.Util;

namespace JetBrains.ProjectModel.SolutionFileParser
{
  public interface ISlnFile
  {
    SolutionFormatVersion FormatVersion { get; }

    IList<SlnFileProject> Projects { get; }

    /// <summary>The sections of the Global part by name.</summary>
    OneToListMap<string, SlnFileSection> GlobalSections { get; }

    bool HasErrors { get; }

    /// <summary>The first error, with its line; null without errors.</summary>
    string ErrorMessage { get; }
  }
}
