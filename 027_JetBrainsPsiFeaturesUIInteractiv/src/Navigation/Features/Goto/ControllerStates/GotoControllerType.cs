/*
 * Enumerates four goto controller kinds, implicitly numbered zero through three in order.
 */
namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto.ControllerStates
{
  public enum GotoControllerType
  {
    EarlyGoto,
    GotoEverything,
    GotoType,
    GotoText
  }
}
