// Stand-in for the platform's control that gives the tooltip manager its tooltip at a point (none there: null).
using JetBrains.Lifetimes;
using JetBrains.Util.Media;

namespace JetBrains.Application.UI.Tooltips
{
  public interface ITooltipProvider
  {
    ITooltipInfo GetTooltip(Lifetime lifetime, JetPhysicalPoint point);
  }
}
