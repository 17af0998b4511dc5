/*
 * Wraps another UqJ3 and, when the settings ask for it and the graph has partition ids under
 * nhPx.bhPo, runs that core once per distinct partition instead of once on the whole graph. Before
 * each run the partition value is passed to a GhOA built over the graph, and xY6i is called on it
 * when all runs end or when one fails. After each successful run, the BqXD chains the core left in
 * nodeData are tied to one shared BqXD. Gjns goes straight to the core.
 */
namespace qAP9
{
  using zaldaNia.Algorithms;
  using System;
  using System.Collections.Generic;
  using System.Runtime.CompilerServices;

  /// <summary>
  /// Calculates a layout for each partition separately.
  /// </summary>
  internal class FqrY : UqJ3
  {
    private readonly UqJ3 core;

    /// <summary>
    /// Read and written through a() and a(bool); when set, the chain end of every component root is
    /// linked, instead of the one chain reached from the graph's aApH entry.
    /// </summary>
    private bool componentWise;

    internal FqrY(UqJ3 core) : this(core, false)
    {
    }

    internal FqrY(UqJ3 core, bool forceSeparation)
    {
      this.core = core;
      this.forceSeparation = forceSeparation;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool a()
    {
      return componentWise;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void a(bool value)
    {
      componentWise = value;
    }

    public virtual bool Gjns(RqtS settings)
    {
      return core.Gjns(settings);
    }

    public virtual bool Bjna(zaldaNia.Algorithms.Graph /*!*/ graph, NqCc nodeData, RqtS settings)
    {
      IDataProvider partitionIds = graph.ijb7(nhPx.bhPo);

      // Mode 0 or a missing provider always keeps one combined run; forceSeparation then overrides
      // any other mode, and without it only mode 1 splits.
      sbyte mode = settings.BjeZ();
      bool separate;
      if (partitionIds == null || mode == 0)
      {
        separate = false;
      }
      else if (forceSeparation)
      {
        separate = true;
      }
      else
      {
        separate = mode == 1;
      }

      if (!separate)
      {
        return core.Bjna(graph, nodeData, settings);
      }

      // Distinct partition values in first-seen order; for example, nodes with ids A, null, A, B
      // give A, NullKey, B, so each partition is laid out exactly once.
      System.Collections.Generic.IList<object> list = new Lqf3();
      oqwb seen = new oqwb();

      for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
      {
        rAp6 node = nodes.qjnJ;
        object partition;
        if (partitionIds.Get(node) == null)
        {
          partition = NullKey;
        }
        else
        {
          partition = partitionIds.Get(node);
        }

        if (!seen.Add(partition))
        {
          continue;
        }

        list.Add(partition);
      }

      // One BqXD shared by every partition: each run's chain ends are pointed at it through bjnM,
      // which joins the separate results.
      BqXD next = new BqXD((BqXD) null, true);
      GhOA partitionHider = new GhOA(graph, partitionIds);

      IIterator iterator = mqf8.c<object>(list);
      while (iterator.HasNext())
      {
        object partition = iterator.Next();
        partitionHider.OY6v(NullKey.Equals(partition) ? null : partition);

        // On failure xY6i is still called before returning, so the GhOA does not keep the last
        // partition setting.
        if (!core.Bjna(graph, nodeData, settings))
        {
          partitionHider.xY6i();
          return false;
        }

        if (!componentWise)
        {
          FindLast((BqXD) nodeData.Get(graph.aApH)).bjnM(next);
        }
        else
        {
          Aqop components = new Aqop(graph, nodeData);
          for (gqJh roots = components.f(components.a()).iqsw(); roots.vj5N(); roots.fj57())
          {
            rAp6 root = roots.qjnJ;
            components.c(root).bjnM(next);
          }

          components.c();
        }
      }

      partitionHider.xY6i();
      return true;
    }

    public override string /*!*/ ToString()
    {
      return "SeparateTypeAggregation{core=" + core + "}";
    }

    /// <summary>
    /// Follows gjnb links to the last BqXD of a chain; start must not be null.
    /// </summary>
    private static BqXD /*!*/ FindLast(BqXD /*!*/ start)
    {
      BqXD bqXD = start;
      while (bqXD.gjnb != null)
      {
        bqXD = bqXD.gjnb;
      }

      return bqXD;
    }

    private bool forceSeparation;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool b()
    {
      return forceSeparation;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void b(bool value)
    {
      forceSeparation = value;
    }

    /// <summary>
    /// Stands in for a null partition id, so those nodes form a group of their own in the set and
    /// list; it is turned back into null before it reaches the hider.
    /// </summary>
    private static readonly object NullKey = new object();
  }
}
