/*
 * Selects items of type T by exactly one criterion: a single item, a collection, a sequence, a
 * bool map or a predicate. Optionally, a nested filter of the same type removes exclusions. Every
 * criterion setter clears the others first, so the last one set wins. Matches tests one candidate,
 * FilterItems and FilterWithExcludes narrow a sequence, and FindFirst picks the first survivor.
 * CreateFilter turns the whole setup into an EdgeBoundMap<T, bool>. An exclusion filter without
 * criteria of its own is ignored wherever HasFilters is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GraphCore;

namespace GraphLayout
{
	public class ItemFilter<T> where T : class
	{
		/// <summary>
		/// Excludes win over any criterion. Only one criterion can be set, and with none set
		/// nothing matches, so an exclusion filter without criteria excludes nothing.
		/// </summary>
		private bool Matches(T candidate)
		{
			if (this.excludes != null && this.excludes.HasFilters() && this.excludes.Matches(candidate))
			{
				return false;
			}
			if (this.item != null)
			{
				return this.item == candidate;
			}
			if (this.source != null)
			{
				return this.source.Contains(candidate);
			}
			if (this.items != null)
			{
				return this.items.Contains(candidate);
			}
			if (this.mapper != null)
			{
				return this.mapper[candidate];
			}
			if (this.predicate != null)
			{
				return this.predicate(candidate);
			}
			return false;
		}

		/// <summary>
		/// Returns null when this filter has no criteria and no effective excludes. FindFirst turns
		/// that null into default, while FilterWithExcludes on an exclusion filter reads it as
		/// excluding nothing.
		/// </summary>
		[Nullable]
		internal IEnumerable<T> ApplyExcludes([NotNull] IEnumerable<T> candidates)
		{
			if (this.excludes != null && this.excludes.HasFilters())
			{
				return this.FilterWithExcludes(candidates);
			}
			return this.FilterItems(candidates);
		}

		/// <summary>
		/// With an item set, the item is returned only if candidates contain it and excludes do not
		/// match it. Otherwise the result is the first element of the filtered sequence, or
		/// default.
		/// </summary>
		[Nullable]
		internal T FindFirst([NotNull] IEnumerable<T> candidates)
		{
			if (this.item == null)
			{
				IEnumerable<T> enumerable = this.ApplyExcludes(candidates);
				if (enumerable == null)
				{
					return default(T);
				}
				return enumerable.FirstOrDefault<T>();
			}
			else
			{
				if (!candidates.Contains(this.item))
				{
					return default(T);
				}
				if (this.excludes == null || !this.excludes.HasFilters() || !this.excludes.Matches(this.item))
				{
					return this.item;
				}
				return default(T);
			}
		}

		/// <summary>
		/// Only null is tested, so an empty Items list still counts as a criterion. Excludes are
		/// checked recursively down the chain.
		/// </summary>
		internal bool HasFilters()
		{
			if (this.item != null)
			{
				return true;
			}
			if (this.mapper != null || this.predicate != null || this.items != null || this.source != null)
			{
				return true;
			}
			if (this.excludes != null)
			{
				return this.excludes.HasFilters();
			}
			return false;
		}

		private bool IsItem(T candidate)
		{
			return candidate == this.item;
		}

		/// <summary>
		/// With Item set, the result is true only for that item, or the constant from lVWd(false)
		/// if the item is itself excluded. Mapper and predicate are ANDed with the negated
		/// exclusion map. With nothing set the result is null, or just the negated exclusion map.
		/// </summary>
		[Nullable]
		internal virtual EdgeBoundMap<T, bool> CreateFilter()
		{
			bool hasExcludes = this.excludes != null && this.excludes.HasFilters();
			if (this.item != null)
			{
				if (hasExcludes && this.excludes.Matches(this.item))
				{
					return MapperFactory.lVWd<T, bool>(false);
				}
				return MapperFactory.HVWf<T, bool>(new MapperGetter<T, bool>(this.IsItem));
			}
			if (this.mapper != null)
			{
				if (!hasExcludes)
				{
					// The mapper instance itself is returned, so later changes to it show through.
					return this.mapper;
				}
				EdgeBoundMap<T, bool> excludeMapper = this.excludes.CreateFilter();
				return MapperFactory.HVWf<T, bool>(new MapperGetter<T, bool>(candidate => this.mapper[candidate] && !excludeMapper[candidate]));
			}
			if (this.predicate != null)
			{
				if (!hasExcludes)
				{
					return MapperFactory.HVWf<T, bool>(new MapperGetter<T, bool>(this.predicate.Invoke));
				}
				EdgeBoundMap<T, bool> excludeMapper = this.excludes.CreateFilter();
				return MapperFactory.HVWf<T, bool>(new MapperGetter<T, bool>(candidate => this.predicate(candidate) && !excludeMapper[candidate]));
			}
			if (this.items == null && this.source == null)
			{
				if (!hasExcludes)
				{
					return null;
				}
				EdgeBoundMap<T, bool> excludeMapper = this.excludes.CreateFilter();
				return MapperFactory.HVWf<T, bool>(new MapperGetter<T, bool>(candidate => !excludeMapper[candidate]));
			}
			// For items or source, p3YL(false) is called before filling and true is written only
			// for candidates that are not excluded. Example: items {a, b, c} with excludes Item =
			// b writes true for a and c only.
			NodeDictionary<T, bool> result = new NodeDictionary<T, bool>();
			result.p3YL(false);
			EdgeBoundMap<T, bool> excluded = hasExcludes ? this.excludes.CreateFilter() : null;
			IEnumerable<T> candidates = this.items ?? this.source;
			foreach (T candidate in candidates)
			{
				if (!hasExcludes || !excluded[candidate])
				{
					result[candidate] = true;
				}
			}
			return result;
		}

		private bool MapperAccepts(T candidate)
		{
			return this.mapper[candidate];
		}

		private bool PredicateAccepts(T candidate)
		{
			return this.predicate(candidate);
		}

		/// <summary>
		/// Ignores excludes. For items or source, the same instance comes back when candidates is
		/// that very object. Otherwise Intersect yields distinct elements in the order of the
		/// filter's own collection.
		/// </summary>
		[Nullable]
		private IEnumerable<T> FilterItems([NotNull] IEnumerable<T> candidates)
		{
			if (this.item != null)
			{
				if (!candidates.Contains(this.item))
				{
					return xxDX<T>.YxDD;
				}
				return new pxhZ<T>(this.item);
			}
			else
			{
				if (this.mapper != null)
				{
					return candidates.Where(new Func<T, bool>(this.MapperAccepts));
				}
				if (this.predicate != null)
				{
					return candidates.Where(new Func<T, bool>(this.PredicateAccepts));
				}
				if (this.items != null)
				{
					if ((object)candidates == this.items)
					{
						return this.items;
					}
					return this.items.Intersect(candidates);
				}
				if (this.source != null)
				{
					if ((object)candidates == this.source)
					{
						return this.source;
					}
					return this.source.Intersect(candidates);
				}
				return null;
			}
		}

		/// <summary>
		/// A filter without its own criteria passes every candidate on to the exclusion step.
		/// Predicate, item or mapper exclusions are applied lazily with Where. For the remaining
		/// cases, the list is materialised so it can be enumerated twice, then Except removes what
		/// the exclusion filter selects and also drops duplicates.
		/// </summary>
		[NotNull]
		private IEnumerable<T> FilterWithExcludes([NotNull] IEnumerable<T> candidates)
		{
			IEnumerable<T> enumerable = this.FilterItems(candidates) ?? candidates;
			if (this.excludes != null && this.excludes.HasFilters())
			{
				if (this.excludes.predicate != null)
				{
					Predicate<T> excludePredicate = this.excludes.predicate;
					return enumerable.Where(candidate => !excludePredicate(candidate));
				}
				if (this.excludes.item != null)
				{
					T excludeItem = this.excludes.item;
					return enumerable.Where(candidate => candidate != excludeItem);
				}
				if (this.excludes.mapper != null)
				{
					EdgeBoundMap<T, bool> excludeMapper = this.excludes.mapper;
					return enumerable.Where(candidate => !excludeMapper[candidate]);
				}
				List<T> list = enumerable.ToList<T>();
				IEnumerable<T> enumerable2 = this.excludes.ApplyExcludes(list);
				if (enumerable2 != null)
				{
					return list.Except(enumerable2);
				}
				return list;
			}
			return enumerable;
		}

		/// <summary>
		/// Excludes is left alone, so exclusions survive a change of criterion.
		/// </summary>
		private void ClearFilters()
		{
			this.mapper = null;
			this.predicate = null;
			this.source = null;
			this.items = null;
			this.item = default(T);
		}

		public ItemFilter()
		{
		}

		public ItemFilter([NotNull] ICollection<T> items, [Nullable] ItemFilter<T> excludes = null)
		{
			this.Items = items;
			this.Excludes = excludes;
		}

		public ItemFilter([NotNull] IEnumerable<T> source, [Nullable] ItemFilter<T> excludes = null)
		{
			this.Source = source;
			this.Excludes = excludes;
		}

		public ItemFilter([NotNull] EdgeBoundMap<T, bool> mapper, [Nullable] ItemFilter<T> excludes = null)
		{
			this.Mapper = mapper;
			this.Excludes = excludes;
		}

		public ItemFilter([NotNull] Predicate<T> @delegate, [Nullable] ItemFilter<T> excludes = null)
		{
			this.Predicate = @delegate;
			this.Excludes = excludes;
		}

		/// <summary>
		/// Unlike the other constructors, this one takes no excludes; set Excludes afterwards if
		/// needed.
		/// </summary>
		public ItemFilter([NotNull] T item)
		{
			this.Item = item;
		}

		[Nullable]
		public EdgeBoundMap<T, bool> Mapper
		{
			get
			{
				return this.mapper;
			}
			set
			{
				this.ClearFilters();
				this.mapper = value;
			}
		}

		[Nullable]
		public Predicate<T> Predicate
		{
			get
			{
				return this.predicate;
			}
			set
			{
				this.ClearFilters();
				this.predicate = value;
			}
		}

		/// <summary>
		/// Reading Items when it is null installs a new List through the setter. This clears any
		/// mapper, predicate, source or item already set, and makes HasFilters true even while the
		/// list stays empty.
		/// </summary>
		[NotNull]
		public ICollection<T> Items
		{
			get
			{
				if (this.items == null)
				{
					this.Items = new List<T>();
				}
				return this.items;
			}
			set
			{
				this.ClearFilters();
				this.items = value;
			}
		}

		[Nullable]
		public IEnumerable<T> Source
		{
			get
			{
				return this.source;
			}
			set
			{
				this.ClearFilters();
				this.source = value;
			}
		}

		[Nullable]
		public T Item
		{
			get
			{
				return this.item;
			}
			set
			{
				this.ClearFilters();
				this.item = value;
			}
		}

		/// <summary>
		/// Reading Excludes creates an empty exclusion filter. It has no effect until a criterion
		/// is set on it, because each use first checks HasFilters.
		/// </summary>
		[NotNull]
		public ItemFilter<T> Excludes
		{
			get
			{
				if (this.excludes == null)
				{
					this.excludes = new ItemFilter<T>();
				}
				return this.excludes;
			}
			set
			{
				this.excludes = value;
			}
		}

		[Nullable]
		private EdgeBoundMap<T, bool> mapper;

		[Nullable]
		private Predicate<T> predicate;

		private ICollection<T> items;

		private IEnumerable<T> source;

		[Nullable]
		private T item;

		private ItemFilter<T> excludes;
	}
}
