// Stand-in for the IDE integration's placement of actions into a menu of Visual Studio's command table (TParent).
namespace JetBrains.VsIntegration.Shell.Actions.Revised.Menu
{
  public interface IVsctInsert<TParent>
  {
  }
}
