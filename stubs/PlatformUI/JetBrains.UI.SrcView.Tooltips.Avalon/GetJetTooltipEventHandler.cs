// Stand-in for the platform's handler of the IDE's question of the tooltip to show over a WPF element.
namespace JetBrains.UI.SrcView.Tooltips.Avalon
{
  public delegate void GetJetTooltipEventHandler(object sender, GetJetTooltipEventArgs args);
}
