// Stand-in for the platform's section of a solution file (ProjectSection or GlobalSection): its name and its
// "key = value" lines.
using JetBrains.Util;

namespace JetBrains.ProjectModel.SolutionFileParser
{
  public class SlnFileSection
  {
    public SlnFileSection(string name)
    {
      Name = name;
    }

    public string Name { get; }

    /// <summary>When it is read: preProject or postProject, preSolution or postSolution.</summary>
    public string Value { get; set; }

    public OneToListMap<string, string> Properties { get; } = new OneToListMap<string, string>();
  }
}
