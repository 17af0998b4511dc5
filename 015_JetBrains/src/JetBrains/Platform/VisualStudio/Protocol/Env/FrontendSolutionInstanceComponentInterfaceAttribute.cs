using System;
using JetBrains.Application.Parts;

namespace JetBrains.Platform.VisualStudio.Protocol.Env
{
  /// <summary>Inheritable attribute to mark the interface as a frontend solution-instance component</summary>
  [AttributeUsage(AttributeTargets.Interface, Inherited = true)]
  public class FrontendSolutionInstanceComponentInterfaceAttribute : PartAttribute
  {
  }
}
