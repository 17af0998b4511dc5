/*
 * Declares the component-model assembly reference class for this debugger assembly.
 */
using JetBrains.Application;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.resources
{
  public class AssemblyReferenceClass_PsiFeaturesVisualStudioDebugger : AssemblyReferenceClass_ComponentModel {}
}
