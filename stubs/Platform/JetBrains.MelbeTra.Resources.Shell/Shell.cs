// Stand-in for the product's shell, reached from code that its component container doesn't create: the components of
// the container the host started it with.
using System;
using System.Linq;
using JetBrains.Application.Components;

namespace JetBrains.MelbeTra.Resources.Shell
{
  public class Shell
  {
    private readonly IComponentContainer myContainer;

    private Shell(IComponentContainer container)
    {
      myContainer = container;
    }

    /// <summary>The running shell; throws before the host has started one.</summary>
    public static bool HasInstance => ourInstance != null;

    /// <summary>Whether the shell is the product's own test shell; one started here runs the product.</summary>
    public bool IsTestShell => false;

    public static Shell Instance => ourInstance ?? throw new InvalidOperationException("No shell runs.");

    private static Shell ourInstance;

    /// <summary>What the host does when it starts the shell over its container.</summary>
    public static void Start(IComponentContainer container) => ourInstance = new Shell(container);

    public T GetComponent<T>() => myContainer.GetComponents<T>().First();

    public System.Collections.Generic.IEnumerable<T> GetComponents<T>() => myContainer.GetComponents<T>();

    /// <summary>The component; null when the shell has none.</summary>
    public T TryGetComponent<T>() where T : class => myContainer.GetComponents<T>().FirstOrDefault();

    public JetBrains.Application.Threading.IShellLocks Locks => GetComponent<JetBrains.Application.Threading.IShellLocks>();

    /// <summary>What runs the shell's work on its thread: the shell locks' threading.</summary>
    public JetBrains.Application.Threading.IThreading Invocator => Locks;
  }
}
