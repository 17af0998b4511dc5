// Stand-in for the coverage tool's light container over a component container of the platform: what the component
// container holds, and what it takes from those it is chained to.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Components;

namespace JetBrains.dotCover.Shared.LightContainer
{
  public class ShellBasedContainer : ILightContainer
  {
    public ShellBasedContainer(IComponentContainer componentContainer)
    {
      ComponentContainer = componentContainer;
    }

    public IComponentContainer ComponentContainer { get; }

    public T TryGetComponent<T>() where T : class => ComponentContainer.GetComponents<T>().FirstOrDefault();

    public T GetComponent<T>() where T : class =>
      TryGetComponent<T>() ?? throw new InvalidOperationException("No component of " + typeof(T).FullName);

    public IEnumerable<T> GetComponents<T>() where T : class => ComponentContainer.GetComponents<T>();
  }
}
