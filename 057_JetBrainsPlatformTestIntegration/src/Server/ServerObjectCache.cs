/*
 * Process-wide cache of test objects created by reflection, keyed by type name plus the text of
 * the constructor arguments. Each created object gets its own lifetime definition, which is
 * terminated when the entry is dropped. Objects implementing ITestWithSite receive that lifetime
 * and the component container held by the singleton. Creating a TestFixture-attributed type first
 * empties the whole cache.
 */
using System;
using System.Linq;
using System.Text;

using JetBrains.Annotations;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Collections;

using NUnit.Framework;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server
{
  public class ServerObjectCache
  {
    #region Singleton

    private static volatile ServerObjectCache ourInstance;
    private static readonly object syncRoot = new object();

    private readonly IComponentContainer myComponentContainer;
    
    private ServerObjectCache(IComponentContainer cc)
    {
      myComponentContainer = cc;
    }
 
    /// <summary>
    /// Uses double-checked locking; the container from the first call is kept, and later arguments
    /// are ignored.
    /// </summary>
    public static ServerObjectCache GetInstance(IComponentContainer cc)
    {
      if (ourInstance != null)
        return ourInstance;
      lock (syncRoot)
        if (ourInstance == null)
          ourInstance = new ServerObjectCache(cc);
      return ourInstance;
    }

    #endregion
    
    [NotNull] private HashMap<string, Pair<object, LifetimeDefinition>> objectCache = new HashMap<string, Pair<object, LifetimeDefinition>>();

    public object InstantiateTypeOrGetCached([NotNull]Type type, [CanBeNull]object[] ctorParameters)
    {
      var key = GetKey(type, ctorParameters);
      
      // A cached hit is returned only if it is still an instance of the requested type.
      if (objectCache.ContainsKey(key))
      {
        var iTestWithSiteCached = objectCache[key].First;
        if (iTestWithSiteCached != null && type.IsInstanceOfType(iTestWithSiteCached))
          return iTestWithSiteCached;
      }
      
      // Drops every entry, terminating each lifetime, before a fixture type is instantiated; the
      // attribute search includes inherited attributes.
      if (type.GetCustomAttributes(typeof (TestFixtureAttribute), true).Cast<TestFixtureAttribute>().Any())
      {
        // Clear the cache before instantiating new Fixture.
        var cachedKeys = objectCache.Keys.ToArray();
        foreach (var iTestWithSiteKey in cachedKeys)
          DropObjectFromCache(iTestWithSiteKey);
      }
      
      // GetConstructor with an empty type array finds only a public parameterless instance
      // constructor; without one this throws, naming the type.
      if (ctorParameters == null)
      {
        var defaultConstructor = type.GetConstructor(EmptyArray<Type>.Instance);
        if (defaultConstructor == null) throw new InvalidOperationException("Could not find the default ctor in type " + type.AssemblyQualifiedName);
      }
      
      var testObject = ctorParameters == null 
        ? Activator.CreateInstance(type) 
        : Activator.CreateInstance(type, ctorParameters);

      // The parent is Eternal, so within this class the lifetime ends only through
      // DropObjectFromCache.
      var lifetime = Lifetime.Define(Lifetime.Eternal); // The test instance lifetime can be bound to the App Domain! 

      objectCache.Add(key, Pair.Of(testObject, lifetime)); // for proper work we might use Weak References here.

      var withSite = testObject as ITestWithSite;
      // For a nested type matching IsClosureForLambdaCallingStaticMethodsOnly, a new instance of
      // the declaring type receives the site instead; that instance is neither cached nor
      // returned.
      if (withSite == null && type.IsClosureForLambdaCallingStaticMethodsOnly() && type.DeclaringType != null)
      {
        var declaring = Activator.CreateInstance(type.DeclaringType);
        withSite = declaring as ITestWithSite;
      }
      if (withSite != null)
        withSite.SetSite(lifetime.Lifetime, myComponentContainer);
      
      return testObject;
    }
    
    public void DropObjectFromCache(string key)
    {
      if (!objectCache.ContainsKey(key)) return;
      objectCache[key].Second.Terminate();
      objectCache.Remove(key);
    }

    /// <summary>
    /// For example, type Ns.Foo with arguments {1, null} gives "Ns.Foo@1@&lt;null&gt;"; arguments
    /// whose ToString text is equal share a key.
    /// </summary>
    [NotNull]
    private static string GetKey([NotNull]Type type, object[] ctorParameters)
    {
      var sb = new StringBuilder();
      sb.Append(type.FullName);
      if (ctorParameters != null)
      {
        foreach (var p in ctorParameters)
        {
          sb.Append("@");
          sb.Append(p ?? "<null>");
        }
      }

      return sb.ToString();
    }
  }
}
