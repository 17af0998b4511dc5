// Stand-in for the platform's mark of an action that takes the place of a Visual Studio command, named by its command id.
using System;

namespace JetBrains.Application.UI.ActionsRevised.Menu
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class VsOverrideActionAttribute : Attribute
  {
    public VsOverrideActionAttribute(string vsOverriddenAction)
    {
      CommandId = vsOverriddenAction;
    }

    public string CommandId { get; }
  }
}
