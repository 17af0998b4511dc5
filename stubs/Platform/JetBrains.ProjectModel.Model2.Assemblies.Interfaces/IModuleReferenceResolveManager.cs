// Stand-in for the platform's resolver of the modules that references name (the reference actions hold it).
namespace JetBrains.ProjectModel.Model2.Assemblies.Interfaces
{
  public interface IModuleReferenceResolveManager
  {
  }
}
