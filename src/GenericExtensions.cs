/*
 * Generic helpers for arrays, lists and dictionaries; Filter builds a new list, while the others
 * read or change the collection passed in. The list helpers that take an index wrap it into range,
 * and most reads from an empty list return the type's default instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;
using CymeMex.Models.v1;


public static class GenericExtensions
{

	/// <summary>
	/// A reference-type value lands in every slot as the same object.
	/// </summary>
	public static void Populate<T>(this T[] arr, T value) {
		for (int i = 0; i < arr.Length; ++i) {
			arr[i] = value;
		}
	}

	// Utilities

	public static void AddExclusive<T>(this IList<T> list, T data) {
		// Contains decides by the element's equality, so an item equal to one already present is
		// skipped.
		if (!list.Contains(data)) {
			list.Add(data);
		}
	}

	/// <summary>
	/// The elements that pass the filter, in their order, as a new list.
	/// </summary>
	public static List<T> Filter<T>(this IEnumerable<T> list, System.Func<T, bool> filter) {
		List<T> filtered = new List<T>();
		foreach (T item in list) {
			if (filter(item)) {
				filtered.Add(item);
			}
		}
		return filtered;
	}

	public static T GetRandom<T>(this IList<T> list) {
		if (list.Count == 0) {
			return default(T);
		}
		OrtusRandom rand = new OrtusRandom();
		return list[System.Convert.ToInt32(rand.Next((ulong)list.Count))];
	}

	public static T PopRandom<T>(this IList<T> list) {
		OrtusRandom rand = new OrtusRandom();
		int randomIndex = System.Convert.ToInt32(rand.Next((ulong)list.Count));
		T data = list[randomIndex];
		list.RemoveAt(randomIndex);
		return data;
	}

	public static T Pop<T>(this IList<T> list, int index) {
		if (list.Count == 0) {
			return default(T);
		}
		// Wraps by whole steps of Count: with Count 4, index 9 becomes 5 then 1, and -1 becomes 3.
		while (index >= list.Count) {
			index -= list.Count;
		}
		while (index < 0) {
			index += list.Count;
		}
		T elem = list[index];
		list.RemoveAt(index);
		return elem;
	}
	
	public static T Get<T>(this IList<T> list, int index) {
		if (list.Count == 0) {
			return default(T);
		}
		while (index >= list.Count) {
			index -= list.Count;
		}
		while (index < 0) {
			index += list.Count;
		}
		T elem = list[index];
		return elem;
	}

	public static T GetLast<T>(this IList<T> list) {
		if (list.Count == 0) {
			return default(T);
		}
		return list[list.Count - 1];
	}

	public static TValue Pop<TKey,TValue>(this IDictionary<TKey,TValue> dict, TKey key) {
		// A missing key makes the indexer throw before anything is removed.
		TValue elem = dict[key];
		dict.Remove(key);
		return elem;
	}

	public static void Map<T>(this IList<T> list, System.Action<T> fn) {
		for (int i = 0; i < list.Count; ++i) {
			fn(list[i]);
		}
	}
	
	/// <summary>
	/// Unlike Map, each element is overwritten in place with fn's result.
	/// </summary>
	public static void Apply<T>(this IList<T> list, System.Func<T,T> fn) {
		for (int i = 0; i < list.Count; ++i) {
			list[i] = fn(list[i]);
		}
	}
}
