/*
 * Builds traffic filters from query clauses and runs them as a chain. TrafficQueryService.Select
 * invokes each caller's lambda on the shared TrafficTypeQuerySyntaxSugar, whose TypeId, Namespace
 * and Assembly properties produce clauses. Each clause creates its ITrafficTypeGenerator only when
 * asked. When several clauses are given, their generators are wrapped in a
 * TrafficTypeGeneratorSequence, which passes each generator's TypeAggregate to the next one as an
 * already resolved reference. AllTrafficTypesReference is a reference that aggregates type traffic
 * between a GC number and a snapshot's GC number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.dotMemory.Model.Interface.Snapshot;
using JetBrains.dotMemory.Model.Interface.Traffic;
using JetBrains.dotMemoryUnit.Server.Model.Interface;
using Armature;
using JetBrains.dotMemory.Model.Interface.Metadata;

namespace JetBrains.dotMemoryUnit.Server.Model {
  [UsedImplicitly]
  public class TrafficQueryService : ITrafficQueryService {
    [NotNull] private readonly IFactory myFactory;
    [NotNull] private readonly ITrafficTypeQuerySyntaxSugar mySyntaxSugar;

    public TrafficQueryService(
      [NotNull] ITrafficTypeQuerySyntaxSugar syntaxSugar,
      [NotNull] IFactory factory) {
      if (syntaxSugar == null)
        throw new ArgumentNullException("syntaxSugar");
      if (factory == null)
        throw new ArgumentNullException("factory");

      mySyntaxSugar = syntaxSugar;
      myFactory = factory;
    }

    /// <summary>
    /// An empty sequence throws. A single clause returns its own generator directly, with no
    /// sequence wrapper. Clause order is kept, so the first lambda's generator filters first.
    /// </summary>
    public ITrafficTypeGenerator Select(params Func<ITrafficTypeQuerySyntaxSugar, ITrafficTypeQueryClause>[] sequence) {
      if (sequence.Length == 0)
        throw new ArgumentException();
      if (sequence.Length == 1)
        return sequence[0].Invoke(mySyntaxSugar).GetGenerator();

      // Every generator is created here, before any filtering runs. The whole generator array is
      // passed to the factory as one constructor argument.
      return myFactory.Create<TrafficTypeGeneratorSequence>(
        new object[] {
          sequence
            .Select(func => func.Invoke(mySyntaxSugar).GetGenerator()).ToArray()
        });
    }
  }

  [UsedImplicitly]
  public class TrafficTypeGeneratorSequence : ITrafficTypeGenerator {
    [NotNull] private readonly ITrafficTypeGenerator[] myGenerators;

    public TrafficTypeGeneratorSequence([NotNull] ITrafficTypeGenerator[] generators) {
      if (generators == null)
        throw new ArgumentNullException("generators");

      myGenerators = generators;
    }

    /// <summary>
    /// Each generator receives the previous result wrapped in a stub; the first one receives the
    /// caller's parent reference. For two generators A and B, B filters A's output, and the final
    /// GetEntity only returns B's aggregate. With no generators, the parent itself is resolved and
    /// returned.
    /// </summary>
    public TypeAggregate FilterTraffic(IEntityReference<TypeAggregate> parent, IExecutionController executionController) {
      // Progress has one step per generator plus one step for the final resolution, so three
      // generators give four steps.
      using (executionController.StartProgress(myGenerators.Length + 1, null)) {
        var currentGenerator = parent;

        foreach (var generator in myGenerators) {
          var typeAggregate = generator.FilterTraffic(currentGenerator, executionController.CreateSubOperation(1));

          // Wrapping lets an already computed aggregate be passed where the generators expect a
          // reference that is resolved later.
          currentGenerator = new AggregateReferenceStub(typeAggregate);
        }

        // The transient lifetime is disposed once the entity has been returned.
        using (var lifetimeDefinition = new TransientLifetime("FilterTraffic")) {
          return currentGenerator.GetEntity(executionController.CreateSubOperation(1), lifetimeDefinition);
        }
      }
    }

    /// <summary>
    /// Ignores both the execution controller and the lifetime, and hands back the aggregate it was
    /// built with.
    /// </summary>
    private class AggregateReferenceStub : IEntityReference<TypeAggregate> {
      private readonly TypeAggregate myEntity;

      public AggregateReferenceStub(TypeAggregate entity) {
        myEntity = entity;
      }

      public TypeAggregate GetEntity(IExecutionController executionController, JetBrains.Lifetimes.Lifetime lifetime) {
        return myEntity;
      }
    }
  }

  [UsedImplicitly]
  public class AllTrafficTypesReference : IAllTrafficTypesReference, IEntityReference<TypeAggregate> {
    [NotNull] private readonly ITypeTrafficAggregator myAggregator;
    private readonly GCNumber myFrom;
    [NotNull] private readonly ISnapshot myToSnapshot;

    public AllTrafficTypesReference(
      [NotNull] ITypeTrafficAggregator aggregator,
      GCNumber from,
      [NotNull] ISnapshot toSnapshot) {
      if (aggregator == null)
        throw new ArgumentNullException("aggregator");
      if (toSnapshot == null)
        throw new ArgumentNullException("toSnapshot");

      myAggregator = aggregator;
      myFrom = from;
      myToSnapshot = toSnapshot;
    }

    /// <summary>
    /// Computes the aggregate anew on every call, over traffic from myFrom up to the target
    /// snapshot's GC number. The lifetime is not used.
    /// </summary>
    public TypeAggregate GetEntity(IExecutionController executionController, JetBrains.Lifetimes.Lifetime lifetime) {
      return myAggregator.Aggregate(myFrom, myToSnapshot.GCNumber, executionController);
    }
  }

  [UsedImplicitly]
  public class TrafficTypeIdProperty : ITrafficTypeIdProperty {
    [NotNull] private readonly IFactory myFactory;

    public TrafficTypeIdProperty([NotNull] IFactory factory) {
      if (factory == null)
        throw new ArgumentNullException(nameof(factory));

      myFactory = factory;
    }

    /// <summary>
    /// The generator is created by the factory each time the clause's GetGenerator runs, not when
    /// BelongsTo is called. The true flag selects membership, and NotBelongsTo passes false for the
    /// complement.
    /// </summary>
    public ITrafficTypeQueryClause BelongsTo(IEnumerable<TypeId> collection) {
      return new TrafficTypeQueryClause(() => myFactory.Create<IsOfTypeTrafficGenerator>(collection, true));
    }

    public ITrafficTypeQueryClause NotBelongsTo(IEnumerable<TypeId> collection) {
      return new TrafficTypeQueryClause(() => myFactory.Create<IsOfTypeTrafficGenerator>(collection, false));
    }
  }

  [UsedImplicitly]
  public class TrafficTypeQueryClause : ITrafficTypeQueryClause {
    [NotNull] private readonly Func<ITrafficTypeGenerator> myGetGenerator;

    public TrafficTypeQueryClause(
      [NotNull] Func<ITrafficTypeGenerator> getGenerator) {
      if (getGenerator == null)
        throw new ArgumentNullException("getGenerator");

      myGetGenerator = getGenerator;
    }

    /// <summary>
    /// Invokes the stored delegate on every call, so repeated calls can yield distinct generator
    /// instances.
    /// </summary>
    public ITrafficTypeGenerator GetGenerator() {
      return myGetGenerator();
    }
  }

  [UsedImplicitly]
  public class TrafficTypeQuerySyntaxSugar : ITrafficTypeQuerySyntaxSugar {
    [NotNull] private readonly TrafficTypeIdProperty myTypeId;
    [NotNull] private readonly TrafficNamespaceProperty myNamespaceProperty;
    [NotNull] private readonly TrafficAssemblyProperty myTrafficAssemblyProperty;

    public TrafficTypeQuerySyntaxSugar(
      [NotNull] TrafficTypeIdProperty typeId,
      [NotNull] TrafficNamespaceProperty namespaceProperty,
      [NotNull] TrafficAssemblyProperty trafficAssemblyProperty) {
      if (typeId == null)
        throw new ArgumentNullException("typeId");
      if (namespaceProperty == null)
        throw new ArgumentNullException("namespaceProperty");
      if (trafficAssemblyProperty == null)
        throw new ArgumentNullException("trafficAssemblyProperty");

      myTypeId = typeId;
      myNamespaceProperty = namespaceProperty;
      myTrafficAssemblyProperty = trafficAssemblyProperty;
    }

    public ITrafficTypeIdProperty TypeId {
      get { return myTypeId; }
    }

    public ITrafficNamespaceProperty Namespace {
      get { return myNamespaceProperty; }
    }

    public ITrafficAssemblyProperty Assembly {
      get { return myTrafficAssemblyProperty; }
    }
  }
}
