// Stand-in for the platform's base of the generated classes that name one compiled icon each.
namespace JetBrains.UI.Icons.CompiledIcons
{
  public abstract class CompiledIconClass
  {
  }
}
