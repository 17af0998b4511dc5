/*
 * Wraps a generator of object numbers as an object set that is built on first request and then
 * reused. GetEntity calls the generator once, with NullExecutionController.Instance, and stores
 * the result in a private ObjectSet backed by a ChunkList.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.Lifetimes;
using JetBrains.Util.DataStructures;

namespace JetBrains.dotMemoryUnit.Server
{
    internal class ObjectSetReference : IObjectSetReference
    {
        public ObjectSetId Id { get; } = ObjectSetId.NewId();
        private readonly Func<IExecutionController, IEnumerable<ObjectNumber>> myGenerate;
        private IObjectSet myObjects;

        public ObjectSetReference([NotNull] Func<IExecutionController, IEnumerable<ObjectNumber>> generate)
        {
            if (generate == null) throw new ArgumentNullException("generate");
            myGenerate = generate;
        }

        /// <summary>
        /// The executionController and lifetime arguments are not used. After the first call, every
        /// call returns the same cached set, so the generator never runs again.
        /// </summary>
        public IObjectSet GetEntity(IExecutionController executionController, Lifetime lifetime)
        {
            return myObjects ?? (myObjects = new ObjectSet(myGenerate(NullExecutionController.Instance)));
        }

        private class ObjectSet : ChunkList<ObjectNumber>, IObjectSet
        {
            public ObjectSet(IEnumerable<ObjectNumber> objects)
            : base(objects, 4)
            {
            }
        }
    }
}
