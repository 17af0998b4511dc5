/*
 * Keyed value storage with an indexer and a removal method, plus a delegate that maps a key to a
 * value.
 */
namespace zaldaNia.Canvas.Model{using System;
public delegate V KeyToValueFunc<K,V>(K key);public interface IValueStore<K,V>{V this[K key]{get;set;}void RemoveValue(K key);}}
