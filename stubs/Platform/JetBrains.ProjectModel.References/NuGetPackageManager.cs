// Stand-in for the platform's manager of NuGet packages: a package uninstalled from a project leaves the project file's
// package references.
using System.Linq;
using System.Xml.Linq;
using JetBrains.ProjectModel.Search;

namespace JetBrains.ProjectModel.References
{
  [SolutionComponent(JetBrains.Application.Parts.Instantiation.DemandAnyThreadSafe)]
  public class NuGetPackageManager
  {
    private readonly ISolution mySolution;

    public NuGetPackageManager(ISolution solution)
    {
      mySolution = solution;
    }

    public void UninstallPackage(IProjectSearchDescriptor project, string id)
    {
      var file = mySolution.GetAllProjects().FirstOrDefault(p => p.Guid == project.ProjectGuid)?.ProjectFileLocation;
      if (file == null || !file.ExistsFile)
        return;
      var document = XDocument.Load(file.FullPath, LoadOptions.PreserveWhitespace);
      var references = document.Descendants().Where(element => element.Name.LocalName == "PackageReference" &&
                                                                string.Equals((string) element.Attribute("Include"), id, System.StringComparison.OrdinalIgnoreCase)).ToList();
      if (references.Count == 0)
        return;
      references.ForEach(reference => reference.Remove());
      document.Save(file.FullPath);
    }
  }
}
