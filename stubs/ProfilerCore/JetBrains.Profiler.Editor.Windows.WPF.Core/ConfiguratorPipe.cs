// Stand-in for the profiler's pipe into a configurator's configuration: setting the measurement, the target or the kind
// of target sets that part of the configuration being edited (a target of another kind is made anew).
using System;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.Info;

namespace JetBrains.Profiler.Editor.Windows.WPF.Core
{
  public class ConfiguratorPipe
  {
    public ConfiguratorPipe(Lifetime lifetime, ProfileConfiguration configuration)
    {
      InfoController = new Property<IInfo>(lifetime, "ConfiguratorPipe.Info", configuration.Info);
      ArgumentController = new Property<IArgument>(lifetime, "ConfiguratorPipe.Argument", configuration.Argument);
      ArgumentTypeController = new Property<Type>(lifetime, "ConfiguratorPipe.ArgumentType", configuration.Argument?.GetType());
      InfoController.Change.Advise(lifetime, args => configuration.Info = args.New);
      ArgumentController.Change.Advise(lifetime, args => configuration.Argument = args.New);
      ArgumentTypeController.Change.Advise(lifetime, args =>
      {
        if (args.New != null && configuration.Argument?.GetType() != args.New)
          ArgumentController.Value = (IArgument) Activator.CreateInstance(args.New);
      });
    }

    public IProperty<IInfo> InfoController { get; }

    public IProperty<IArgument> ArgumentController { get; }

    public IProperty<Type> ArgumentTypeController { get; }
  }
}
