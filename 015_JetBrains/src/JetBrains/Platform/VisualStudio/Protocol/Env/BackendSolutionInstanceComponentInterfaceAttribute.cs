using System;
using JetBrains.Application.Parts;

namespace JetBrains.Platform.VisualStudio.Protocol.Env
{
  /// <summary>Inheritable attribute to mark the interface as a backend solution-instance component</summary>
  [AttributeUsage(AttributeTargets.Interface, Inherited = true)]
  public class BackendSolutionInstanceComponentInterfaceAttribute : PartAttribute
  {
  }
}
