// Stand-in for the platform's container of the wildcard items of the projects loaded from disk: each project file's
// items whose Include has a wildcard (and, for an SDK-style project, the C# files it takes implicitly), read when dumped.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace JetBrains.ProjectModel.ProjectsHost
{
  public class WildcardContainer
  {
    private readonly IList<IProjectMark> myProjectMarks;

    public WildcardContainer(IList<IProjectMark> projectMarks)
    {
      myProjectMarks = projectMarks;
    }

    /// <summary>A line for each project, then one for each of its wildcards (the item's type and its pattern).</summary>
    public void Dump(TextWriter writer)
    {
      foreach (var mark in myProjectMarks.Where(mark => !mark.IsSolutionFolder && File.Exists(mark.Location.FullPath)))
      {
        writer.WriteLine("{0} ({1})", mark.Name, mark.Location.FullPath);
        var project = XDocument.Load(mark.Location.FullPath).Root;
        if (project.Attribute("Sdk") != null)
          writer.WriteLine("  Compile **/*.cs (implicit)");
        foreach (var item in project.Descendants().Where(element => element.Parent?.Name.LocalName == "ItemGroup"))
        {
          var include = (string) item.Attribute("Include");
          if (include != null && include.IndexOfAny(new[] {'*', '?'}) >= 0)
            writer.WriteLine("  {0} {1}", item.Name.LocalName, include);
        }
      }
    }
  }
}
