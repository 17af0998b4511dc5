// Stand-in for the platform's sizes and lengths across WinForms and WPF (named by 034's text control, which uses none).
namespace JetBrains.Application.UI.CrossFramework
{
  public static class SizeAndLength
  {
  }
}
