using System;
using JetBrains.Application.Parts;

namespace JetBrains.Platform.VisualStudio.Protocol.Env
{
  /// <summary>Inheritable attribute to mark the interface as a backend solution-singleton component</summary>
  [AttributeUsage(AttributeTargets.Interface, Inherited = true)]
  public class BackendSolutionComponentInterfaceAttribute : PartAttribute
  {
  }
}
