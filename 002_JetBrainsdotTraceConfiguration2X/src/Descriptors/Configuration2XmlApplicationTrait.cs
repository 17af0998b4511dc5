/*
 * Describes the standalone application to the environment: its command-line help text, its toolbar
 * group and how it behaves when a second instance starts.
 */
using JetBrains.Application;
using JetBrains.Application.Environment;
using JetBrains.UI.RichText;
using JetBrains.dotTrace.Configuration2Xml.Descriptors.Actions;

namespace JetBrains.dotTrace.Configuration2Xml.Descriptors
{
  [EnvironmentComponent]
  public class Configuration2XmlApplicationTrait : IStandaloneApplicationTrait
  {
    public RichText CommandLineHelpText
    {
      get { return "Usage:\nConfiguration2Xml.exe\n\n"; }
    }

    public string MainMenuActionID
    {
      // No main menu action is given, so the toolbar group is the only top-level action container
      // named here.
      get { return null; }
    }

    public string MainToolbarActionID
    {
      // The toolbar is identified by the group's class name.
      get { return typeof (Configuration2XmlMainToolbarGroup).Name; }
    }

    public SingleInstanceStandaloneProductBehaviorFlags SingleInstanceBehavior
    {
      get { return SingleInstanceStandaloneProductBehaviorFlags.BringOwnerWindowToFrontIfStarted; }
    }
  }
}
