// Stand-in for the platform's mark of a settings key class: its entries are settings stored under it.
using System;

namespace JetBrains.Application.Settings
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SettingsKeyAttribute : Attribute
  {
    public SettingsKeyAttribute(Type parent, string description)
    {
      Parent = parent;
      Description = description;
    }

    public Type Parent { get; }
    public string Description { get; }
  }
}
