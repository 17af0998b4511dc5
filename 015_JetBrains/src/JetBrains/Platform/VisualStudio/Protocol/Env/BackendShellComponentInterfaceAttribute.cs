using System;
using JetBrains.Application.Parts;

namespace JetBrains.Platform.VisualStudio.Protocol.Env
{
  /// <summary>Inheritable attribute to mark the interface as a backend-side shell component</summary>
  [AttributeUsage(AttributeTargets.Interface, Inherited = true)]
  public class BackendShellComponentInterfaceAttribute : PartAttribute
  {
  }
}
