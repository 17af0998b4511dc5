/*
 * Holds one participant's report of which solution-load task kind it is ready to run, together
 * with the callback that lets it proceed. The constructor installs a no-op callback and a fresh
 * CanRunTaskKind property. Each Bind overload makes a source property flow into CanRunTaskKind for
 * the lifetime and replaces the callback, so the last bind wins. The scheduler overload places a
 * barrier for every task kind and reports a kind when the scheduler's current task has this
 * class's name. It then lifts that kind's barrier when the callback is invoked.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.I18n;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Tasks;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.OopCommon.ProjectModel.Tasks;

public class SolutionLoadTaskSchedulerSynchronizationState
{
    public string Id { get; }
    public IProperty<SolutionLoadTaskKinds?> CanRunTaskKind { get; }

    [NotNull]
    private Func<SolutionLoadTaskKinds, Task> myCanRunTaskKindAsync;

    public Task CanRunTaskKindAsync(SolutionLoadTaskKinds kind)
    {
        return myCanRunTaskKindAsync(kind);
    }

    public SolutionLoadTaskSchedulerSynchronizationState(string id)
    {
        Id = id;

        // Until Bind runs, allowing a kind completes immediately and releases nothing.
        myCanRunTaskKindAsync = kinds => Task.CompletedTask;

        CanRunTaskKind = new Property<SolutionLoadTaskKinds?>(new PropertyId<SolutionLoadTaskKinds?>($"{id}.CanRunTaskKind"));
    }


    public void Bind(Lifetime lifetime, IProperty<SolutionLoadTaskKinds?> canRunProperty, [NotNull] Func<SolutionLoadTaskKinds, Task> allowToRunFunc)
    {
        canRunProperty.FlowInto(lifetime, CanRunTaskKind);
        myCanRunTaskKindAsync = allowToRunFunc;
    }

    public void Bind<T>(Lifetime lifetime, IProperty<T> canRunProperty, Func<T, SolutionLoadTaskKinds?> converter, [NotNull] Func<SolutionLoadTaskKinds, Task> allowToRunFunc)
    {
        canRunProperty.FlowInto(lifetime, CanRunTaskKind, converter);
        myCanRunTaskKindAsync = allowToRunFunc;
    }

    public void Bind(Lifetime lifetime, ISolutionLoadTasksScheduler scheduler)
    {
        const string taskName = nameof(SolutionLoadTaskSchedulerSynchronizationState);

        var taskKindCookies = new Dictionary<SolutionLoadTaskKinds, ISolutionLoadTasksBarrierCookie>();
        // Every enum value gets its own barrier cookie, so the scheduler holds every kind until
        // the matching callback disposes it.
        foreach (var kind in EnumEx.GetValues<SolutionLoadTaskKinds>())
        {
            taskKindCookies.Add(kind, scheduler.SetTasksBarrier(GetType(), kind, "SolutionLoadTaskSchedulerSynchronizationState".IMPORTANT_TODO()));
        }

        // A current task counts only if its TaskName equals this class name; any other task, or
        // none, maps to null, which the synchronizer ignores.
        Bind(lifetime, scheduler.CurrentTask, task => task is { TaskName: taskName } ? task.Kind : null, kinds =>
        {
            // Each kind's barrier is lifted once and then forgotten, so a second request for the
            // same kind returns a faulted task rather than throwing.
            if (taskKindCookies.TryGetValue(kinds, out var cookie))
            {
                cookie.Dispose();
                taskKindCookies.Remove(kinds);
                return Task.CompletedTask;
            }

            return Task.FromException(new InvalidOperationException($"{Id}: solution load task kind cookie {kinds} not found"));
        });
    }
}
