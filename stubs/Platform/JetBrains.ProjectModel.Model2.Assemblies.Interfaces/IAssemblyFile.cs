// Stand-in for the platform's file of an assembly: the assembly it is a file of.
namespace JetBrains.ProjectModel.Model2.Assemblies.Interfaces
{
  public interface IAssemblyFile
  {
    IAssembly Assembly { get; }
  }
}
