// Stand-in for the platform's command processor as its users see it: whether a command runs, which one, and work run as
// a command of a name.
using System;
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;

namespace JetBrains.Application.CommandProcessing
{
  public static class CommandProcessorEx
  {
    private static readonly ConditionalWeakTable<ICommandProcessor, State> ourStates = new ConditionalWeakTable<ICommandProcessor, State>();

    private sealed class State
    {
      public readonly Property<bool> IsExecutingCommand = new Property<bool>("CommandProcessor.IsExecutingCommand", false);
      public CommandInfo CurrentCommand;
      public readonly Property<string> CurrentBatchChangeName = new Property<string>("CommandProcessor.CurrentBatchChangeName");
    }

    public sealed class CommandInfo
    {
      public CommandInfo(string name) => Name = name;

      public string Name { get; }
    }

    extension(ICommandProcessor processor)
    {
      public IProperty<bool> IsExecutingCommand => ourStates.GetOrCreateValue(processor).IsExecutingCommand;

      /// <summary>Null while no command runs.</summary>
      public CommandInfo CurrentCommand => ourStates.GetOrCreateValue(processor).CurrentCommand;

      /// <summary>The name of the batch change that runs (a change of many documents as one), null while none does.</summary>
      public IProperty<string> CurrentBatchChangeName => ourStates.GetOrCreateValue(processor).CurrentBatchChangeName;

      /// <summary>Runs the action as the command of the name; a command run inside another is part of it.</summary>
      public void WithCommand(string name, Action action)
      {
        var state = ourStates.GetOrCreateValue(processor);
        if (state.IsExecutingCommand.Value)
        {
          action();
          return;
        }
        state.CurrentCommand = new CommandInfo(name);
        state.IsExecutingCommand.Value = true;
        try
        {
          action();
        }
        finally
        {
          state.IsExecutingCommand.Value = false;
          state.CurrentCommand = null;
        }
      }
    }
  }
}
