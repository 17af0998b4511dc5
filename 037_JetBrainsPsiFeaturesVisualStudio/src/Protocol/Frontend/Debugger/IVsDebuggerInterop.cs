using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.PsiFeatures.VisualStudio.Protocol.Frontend.Debugger
{
  /// <summary>
  /// What the backend asks Visual Studio's debugger about the current frame; the frontend's DebuggerInterop answers.
  /// </summary>
  [RdRpc]
  [FrontendShellComponentInterface]
  public interface IVsDebuggerInterop
  {
    string QueryExpressionsType(string expression, bool allowExpressionEvaluation, bool allowSideEffects, string documentLocation);

    bool GetAllowImplicitEvaluation();
  }
}
