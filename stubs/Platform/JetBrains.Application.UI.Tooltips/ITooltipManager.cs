// Stand-in for the IDE's tooltip manager (a host, not rebuilt); the parts only hand it on.
namespace JetBrains.Application.UI.Tooltips
{
  public interface ITooltipManager
  {
  }
}
