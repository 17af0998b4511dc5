/*
 * Records property changes of graph items as undo history. BeginPropertyEdit snapshots each item's
 * value through a DelegatingMapper. The returned PropertiesDisposable compares those snapshots
 * with the current values on Commit or Dispose and adds a history element for each change, while
 * Cancel discards the entry instead. BeginEdit pairs this with the undo engine's compound edit
 * when an engine exists.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Graph;

namespace zaldaNia.Utils
{
	/// <summary>
	/// One snapshot: the item, the mapper that reads its property, and the value read when the edit
	/// began.
	/// </summary>
	internal struct DisposableProperty
	{
		public readonly object Instance;

		public readonly object MyValue;

		public readonly DelegatingMapper MapperInstance;

		public DisposableProperty(DelegatingMapper Mapper, object Instance, object Value)
		{
			this.Instance = Instance;
			MyValue = Value;
			MapperInstance = Mapper;
		}
	}

	internal class PropertiesDisposable : ConsumeTrackingDisposable, IDisposable
	{
		private readonly IEnumerable<DisposableProperty> myColor;

		private readonly PropertyHistoryInfo myResult;

		/// <summary>
		/// myColors is set when Commit runs and myDescription when Cancel runs; Dispose commits
		/// only when neither is set, and Commit does nothing after Cancel.
		/// </summary>
		private bool myColors;

		private bool myDescription;

		/// <summary>
		/// The history entry goes to the registry right away, before any change is known, and
		/// Commit fills it in later.
		/// </summary>
		public PropertiesDisposable(IPropertyRegistry registry, IEnumerable<DisposableProperty> properties, string key, string description)
		{
			myResult = new PropertyHistoryInfo(key, description);
			registry.Add(myResult);
			myColor = properties;
		}

		public virtual void Commit()
		{
			myColors = true;
			if (myDescription)
			{
				return;
			}
			if (myResult.IsFinished())
			{
				return;
			}
			foreach (DisposableProperty red in myColor)
			{
				object color = red.MapperInstance.InvokeGet(red.Instance);
				// Only values that differ under the mapper's own equality get a history element
				// holding the old and new value.
				if (!red.MapperInstance.PropertyEquals(color, red.MyValue))
				{
					myResult.Add(new PropertyHistoryElement(red.MapperInstance, red.Instance, red.MyValue, color, myResult.UndoRedoTrigger, myResult.HistoryKey));
				}
			}
		}

		public void Dispose()
		{
			if (!myDescription)
			{
				if (!myColors)
				{
					Commit();
				}
			}
		}

		public void Cancel()
		{
			myDescription = true;
			myResult.RemoveExact();
			myResult.Dispose();
		}
	}

	internal class PropertyRegistry : IPropertyRegistry
	{
		private readonly UndoEngine undoEngine;

		private readonly IGraph graph;

		public PropertyRegistry(UndoEngine undoEngine, IGraph graph)
		{
			this.undoEngine = undoEngine;
			this.graph = graph;
		}

		public ConsumeTrackingDisposable BeginPropertyEdit<T>(string key, string description, IEnumerable<T> items, MapperProvider<T> mapperProvider = null)
		{
			if (mapperProvider == null)
			{
				// By default the mapper is whatever the item's Lookup returns for
				// DelegatingMapper, and items without one are skipped. Values are read now, so
				// later changes show up as differences on Commit.
				mapperProvider = GetMapper<T>;
			}
			List<DisposableProperty> properties = new List<DisposableProperty>();
			foreach (T item in items)
			{
				DelegatingMapper mapper = mapperProvider(item);
				if (mapper != null)
				{
					properties.Add(new DisposableProperty(mapper, item, mapper.InvokeGet(item)));
				}
			}
			return new PropertiesDisposable(this, properties, key, description);
		}

		internal static DelegatingMapper GetMapper<T>(T item)
		{
			if (item is ILookup lookup)
			{
				return lookup.Lookup(typeof(DelegatingMapper)) as DelegatingMapper;
			}
			return null;
		}

		public void Add(IHistoryEntry entry)
		{
			if (undoEngine != null)
			{
				undoEngine.AddUnit(entry);
				return;
			}
			// With no undo engine, the entry is disposed rather than kept.
			entry.Dispose();
		}

		public ConsumeTrackingDisposable BeginEdit(string key, string description)
		{
			if (undoEngine == null)
			{
				return BeginPropertyEdit<IModelItem>(key, description, GraphItems.GetAll(graph), null);
			}
			ConsumeTrackingDisposable engineEdit = undoEngine.BeginCompoundEdit(key, description);
			ConsumeTrackingDisposable itemEdit = BeginPropertyEdit<IModelItem>(key, description, GraphItems.GetAll(graph), null);
			return new CompoundDisposable(engineEdit, itemEdit);
		}
	}

	internal sealed class CompoundDisposable : ConsumeTrackingDisposable, IDisposable
	{
		private ConsumeTrackingDisposable first;

		private ConsumeTrackingDisposable second;

		private bool finished;

		public CompoundDisposable(ConsumeTrackingDisposable first, ConsumeTrackingDisposable second)
		{
			this.first = first;
			this.second = second;
		}

		public void Cancel()
		{
			if (!finished)
			{
				finished = true;
				first.Cancel();
				second.Cancel();
				first = null;
				second = null;
			}
		}

		public void Commit()
		{
			if (!finished)
			{
				finished = true;
				// The property edit is committed before the engine edit, so its changes are
				// recorded first; the finished flag turns any later Commit, Cancel or Dispose into
				// a no-op.
				second.Commit();
				first.Commit();
				second = null;
				first = null;
			}
		}

		public void Dispose()
		{
			if (!finished)
			{
				Commit();
			}
		}
	}
}
