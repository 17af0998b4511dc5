namespace JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams
{
  /// <summary>  The ArchitectureModuleToModuleReference interface. </summary>
  public interface IArchitectureModuleToModuleReference : IProjectModelEdge
  {
    /// <summary>Gets or sets the thickness.   </summary>
    int Weight { get; set; }
  }
}
