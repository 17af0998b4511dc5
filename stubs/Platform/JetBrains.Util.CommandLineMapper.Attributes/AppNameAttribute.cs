// Stand-in for the command-line mapper's program name in help; with a filter type, only where that filter allows it.
using System;

namespace JetBrains.Util.CommandLineMapper.Attributes
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class AppNameAttribute : Attribute
  {
    public AppNameAttribute(string name, Type filterType = null)
    {
      Name = name;
      FilterType = filterType;
    }

    public string Name { get; }

    public Type FilterType { get; }
  }
}
