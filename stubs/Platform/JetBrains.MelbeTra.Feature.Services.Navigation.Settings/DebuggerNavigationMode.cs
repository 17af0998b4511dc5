// Stand-in for the navigation engine's choice of where go to declaration goes from a debugger's value: the declared type
// of the value, or its actual type.
namespace JetBrains.MelbeTra.Feature.Services.Navigation.Settings
{
  public enum DebuggerNavigationMode
  {
    DeclaredType,
    ActualType
  }
}
