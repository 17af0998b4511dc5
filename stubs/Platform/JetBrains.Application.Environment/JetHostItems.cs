// Stand-in for the platform's last steps of describing an application's host, in the form of static calls: objects put
// into the container, and the run; and the stages of a host's description (an empty one, with its engine, its packages,
// its product's description, and full: in its environment zone), each step handing on the next stage.
using JetBrains.Application.Environment.HostParameters;
using JetBrains.Common.Util.Shell.ConsoleHelpers;

namespace JetBrains.Application.Environment
{
  public static class JetHostItems
  {
    public static JetHost CustomAdd(JetHost host, InsertObjectToComponentContianerMixIn mixIn) => host.CustomAdd(mixIn);

    public static HostRunVerdict CreateAndRun(JetHost host) => host.CreateAndRun();

    public abstract class Empty
    {
    }

    public abstract class Engine : Empty
    {
    }

    public abstract class Packages : Engine
    {
    }

    public abstract class ProductInfo : Packages
    {
    }

    public abstract class Full : ProductInfo
    {
      public abstract System.Collections.Generic.IList<object> Items { get; }

      public abstract Full CustomAdd(object mixin);

      public abstract Full CustomReplace<TMixin>(object mixin);
    }

    /// <summary>The item that names the environment zone.</summary>
    public sealed class EnvironmentZoneItem
    {
      public EnvironmentZoneItem(System.Type zone) => Zone = zone;

      public System.Type Zone { get; }
    }

    /// <summary>The item of a mixin that stands in place of the host's of its kind.</summary>
    public sealed class Replacement
    {
      public Replacement(System.Type kind, object mixin)
      {
        Kind = kind;
        Mixin = mixin;
      }

      public System.Type Kind { get; }

      public object Mixin { get; }
    }
  }
}
