// Stand-in for the platform's class of a tool window: showing it makes its instance (the host draws no window), whose
// content is made by the content factory registered, for as long as the instance is open; closing it ends the instance.
// The instances registered are counted among its open ones.
using System;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class ToolWindowClass
  {
    private Func<Lifetime, object> myEmptyContent;
    private Func<Lifetime, ToolWindowInstance, object> myInstanceContent;

    public ToolWindowClass(Type descriptorType)
    {
      DescriptorType = descriptorType;
    }

    public Type DescriptorType { get; }

    /// <summary>The open instance, or null.</summary>
    public ToolWindowInstance Instance { get; private set; }

    /// <summary>Makes the content of each instance opened while the lifetime lasts.</summary>
    public void RegisterEmptyContent(Lifetime lifetime, Func<Lifetime, object> createContent)
    {
      myEmptyContent = createContent;
      lifetime.OnTermination(() =>
      {
        if (myEmptyContent == createContent)
          myEmptyContent = null;
      });
    }

    /// <summary>Makes the content of each instance opened while the lifetime lasts, given the instance; the title and
    /// the icon are the descriptor's when null. Gives an instance of its own too, not shown yet, whose content the
    /// function makes when its control is created.</summary>
    public ToolWindowInstance RegisterInstance(Lifetime lifetime, string title, JetBrains.UI.Icons.IconId icon,
      Func<Lifetime, ToolWindowInstance, object> createContent)
    {
      var instance = new ToolWindowInstance(this, createContent);
      AddRegistered(instance);
      instance.Title.Value = title;
      instance.Icon.Value = icon;
      lifetime.OnTermination(instance.Close);
      myInstanceContent = createContent;
      lifetime.OnTermination(() =>
      {
        if (myInstanceContent == createContent)
          myInstanceContent = null;
      });
      return instance;
    }

    private readonly System.Collections.Generic.List<ToolWindowInstance> myRegistered = new System.Collections.Generic.List<ToolWindowInstance>();

    /// <summary>The instances open: the one shown and those registered.</summary>
    public System.Collections.Generic.IList<ToolWindowInstance> Instances
    {
      get
      {
        lock (myRegistered)
        {
          myRegistered.RemoveAll(instance => !instance.Lifetime.IsAlive);
          var instances = new System.Collections.Generic.List<ToolWindowInstance>(myRegistered);
          if (Instance != null && Instance.Lifetime.IsAlive)
            instances.Insert(0, Instance);
          return instances;
        }
      }
    }

    /// <summary>Fired before instances that ask first (QueryClose) close; a handler that sets Cancel keeps them open
    /// (a class of tabs asks its handlers).</summary>
    public ISignal<QueryCloseInstancesEventArgs> QueryCloseInstances =>
      (this as TabbedToolWindowClass)?.QueryCloseInstances ?? myQueryCloseInstances;

    private readonly ISignal<QueryCloseInstancesEventArgs> myQueryCloseInstances =
      new Signal<QueryCloseInstancesEventArgs>("ToolWindowClass.QueryCloseInstances");

    /// <summary>Counts a registered instance among the open ones.</summary>
    protected void AddRegistered(ToolWindowInstance instance)
    {
      lock (myRegistered)
        myRegistered.Add(instance);
    }

    public ToolWindowInstance Show(bool activate = false)
    {
      if (Instance == null)
      {
        Instance = new ToolWindowInstance(this);
        if (myInstanceContent != null)
          Instance.Content = myInstanceContent(Instance.Lifetime, Instance);
        else if (myEmptyContent != null)
          Instance.Content = myEmptyContent(Instance.Lifetime);
      }
      Instance.Show(activate);
      return Instance;
    }

    public void Close()
    {
      Instance?.Close();
      Instance = null;
    }
  }
}
