// Stand-in for the platform's keys of the project model in a data context.
using JetBrains.Application.DataContext;

namespace JetBrains.ProjectModel.DataContext
{
  /// <summary>
  /// Typed keys that ask a data context for the solution, a project, project model elements or
  /// assembly references.
  /// </summary>
  public static class ProjectModelDataConstants
  {
    public static readonly DataConstant<ISolution> SOLUTION = new DataConstant<ISolution>("SOLUTION");
    public static readonly DataConstant<IProject> PROJECT = new DataConstant<IProject>("PROJECT");
    public static readonly DataConstant<model2.References.ReferencesFolder> REFERENCES_FOLDER = new DataConstant<model2.References.ReferencesFolder>("REFERENCES_FOLDER");
    public static readonly DataConstant<IProjectModelElement> PROJECT_MODEL_ELEMENT = new DataConstant<IProjectModelElement>("PROJECT_MODEL_ELEMENT");
    public static readonly DataConstant<IProjectModelElement[]> PROJECT_MODEL_ELEMENTS = new DataConstant<IProjectModelElement[]>("PROJECT_MODEL_ELEMENTS");
    public static readonly DataConstant<Model2.Assemblies.Interfaces.IAssemblyToAssemblyReference[]> ASSEMBLY_TO_ASSEMBLY_REFERENCES = new DataConstant<Model2.Assemblies.Interfaces.IAssemblyToAssemblyReference[]>("ASSEMBLY_TO_ASSEMBLY_REFERENCES");
  }
}
