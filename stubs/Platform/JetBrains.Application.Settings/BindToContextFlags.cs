// Stand-in for the platform's options of binding the settings store to a context.
namespace JetBrains.Application.Settings
{
  public enum BindToContextFlags
  {
    Normal,
    DefaultBehavior
  }
}
