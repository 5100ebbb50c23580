/*
 * Reimplements common LINQ-style queries over IEnumerable<T> with plain foreach loops. The methods
 * that return a bool, a count, a sum, a single element or a list walk the sequence as soon as they
 * are called. The methods that return IEnumerable are yield iterators: they do nothing until their
 * result is enumerated, and they run again on each new enumeration.
 */
using System;
using System.Collections.Generic;

namespace CymeMex.Utilities.Shared
{
	/// Use this if you don't want to worry about depending on the assembly Systems.Linq!
	public static class SafeLinq
	{
		/// <summary>
		/// A null predicate matches everything, so the call then returns true exactly when the
		/// sequence has at least one element; the loop stops at the first match.
		/// </summary>
		public static bool Any<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
		{
			foreach(T t in enumerable)
			{
				if(predicate == null || predicate.Invoke(t))
					return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Equality is decided by calling each element's Equals with the searched instance as the
		/// argument, stopping at the first hit.
		/// </summary>
		public static bool Contains<T>(this IEnumerable<T> enumerable, T instance)
		{
			foreach(T t in enumerable)
			{
				if(t.Equals(instance))
					return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// With the default null predicate every element is counted, so a three-item sequence gives
		/// 3.
		/// </summary>
		public static int Count<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate = null)
		{
			int toReturn = 0;
			
			foreach(T t in enumerable)
			{
				if(predicate == null || predicate.Invoke(t))
					toReturn++;
			}
			
			return toReturn;
		}
		
		public static int Sum<T>(this IEnumerable<T> enumerable, Func<T, int> predicate)
		{
			int toReturn = 0;
			
			foreach(T t in enumerable)
			{
				toReturn += predicate(t);
			}
			
			return toReturn;
		}
		
		#region EXCEPT
		/// <summary>
		/// Drops every element equal to toExclude, not just the first one, and keeps the remaining
		/// items in order.
		/// </summary>
		public static IEnumerable<T> Except<T>(this IEnumerable<T> enumerable, T toExclude)
		{
			foreach(T item in enumerable)
			{
				if(!toExclude.Equals(item))
				{
					yield return item;
				}
			}
		}
		
		/// <summary>
		/// The exclusion sequence is walked again for every source item, so it must be
		/// re-enumerable, and the cost grows with both lengths multiplied.
		/// </summary>
		public static IEnumerable<T> Except<T>(this IEnumerable<T> enumerable, IEnumerable<T> toExclude)
		{
			foreach(T item in enumerable)
			{
				bool isContained = false;
				
				foreach(T otherItem in toExclude)
				{
					if(otherItem.Equals(item))
					{
						isContained = true;
						break;
					}
				}
					
				if(!isContained)
					yield return item;
			}
		}
		#endregion
		
		#region first
		/// <summary>
		/// Returns default(T) both for an empty sequence and when nothing matches, so a null or
		/// zero result doesn't show which of the two happened.
		/// </summary>
		public static T FirstOrDefault<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate = null)
		{
			foreach(T t in enumerable)
			{
				if(predicate == null || predicate.Invoke(t))
					return t;
			}
			
			return default(T);
		}
		#endregion
		
		#region min/max utility functions
		public static int Max<T>(this IEnumerable<T> enumerable, Func<T, int> predicate)
		{
			// The nullable value means no element has been seen yet, so the first projected value
			// always becomes the starting maximum, even if it is negative.
			int? toRet = null;
			
			foreach(T item in enumerable)
			{
				int temp = predicate(item);
				
				if(toRet == null || temp > toRet)
					toRet = temp;
			}

			// An empty sequence returns int.MinValue instead of throwing.
			if(toRet == null)
				return int.MinValue;
			
			return (int)toRet;
		}
		
		public static int Min<T>(this IEnumerable<T> enumerable, Func<T, int> predicate)
		{
			int? toRet = null;
			
			foreach(T item in enumerable)
			{
				int temp = predicate(item);
				
				if(toRet == null || temp < toRet)
					toRet = temp;
			}

			// Likewise, an empty sequence returns int.MaxValue here.
			if(toRet == null)
				return int.MaxValue;
			
			return (int)toRet;
		}
		#endregion
		
		#region SELECT
		public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> enumerable, Func<TSource, TResult> selectFunc)
		{
			foreach(TSource item in enumerable)
			{
				yield return selectFunc(item);
			}
		}
		#endregion
		
		#region SelectMany
		public static IEnumerable<TResult> SelectMany<TSource, TResult>(this IEnumerable<TSource> enumerable, Func<TSource, IEnumerable<TResult>> selectFunc)
		{
			foreach(TSource item in enumerable)
			{
				IEnumerable<TResult> subEnumerable = selectFunc.Invoke(item);
				foreach(TResult subitem in subEnumerable)
					yield return subitem;
			}
		}
        #endregion

		#region SKIP TAKE

		/// <summary>
		/// The first count items are pulled and discarded; a count of zero or less yields
		/// everything.
		/// </summary>
		public static IEnumerable<T> Skip<T>(this IEnumerable<T> enumerable, int count)
		{
			int numberSkippedSoFar = 0;

			foreach( T item in enumerable)
			{
				if(numberSkippedSoFar < count)
					numberSkippedSoFar++;
				else
					yield return item;
			}
		}
		
		/// <summary>
		/// Stops pulling from the source once count items have been yielded, so a very long source
		/// is not walked to its end; a count of zero or less yields nothing.
		/// </summary>
		public static IEnumerable<T> Take<T>(this IEnumerable<T> enumerable, int count)
		{
			int numberTakenSoFar = 0;
			
			foreach( T item in enumerable)
			{
				if(numberTakenSoFar >= count)
					break;
				else
				{
					numberTakenSoFar++;
					yield return item;
				}
			}
		}
        #endregion

		public static List<T> ToList<T>(this IEnumerable<T> enumerable)
		{
			List<T> ret = new List<T>();
			ret.AddRange(enumerable);
			return ret;
		}
		
		#region where
		public static IEnumerable<T> Where<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
		{
			foreach(T t in enumerable)
			{
				if(predicate(t))
					yield return t;
			}
		}
		#endregion
	}
}
