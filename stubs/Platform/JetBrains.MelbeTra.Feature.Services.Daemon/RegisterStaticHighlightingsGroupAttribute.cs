// Stand-in for the language engine's declaration of a group of highlightings of fixed severity: its id is the name of
// the class that declares it.
using System;

namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class RegisterStaticHighlightingsGroupAttribute : Attribute
  {
    public static string GetGroupIdString(Type groupType) => groupType.Name;
  }
}
