/*
 * Extension helpers for collections: emptiness checks on Count, and a lazy filter that skips the
 * first n predicate matches while yielding everything else in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class CollectionExtensions
{
	public static bool Empty<T>(this ICollection<T> list) { return list.Count <= 0; }
	public static bool NonEmpty<T>(this ICollection<T> list) { return list.Count > 0; }

	/// <param name="n">Default is 1.</param>
	public static IEnumerable<T> WithoutFirst<T>(this IEnumerable<T> list, Func<T, bool> predicate, int n = 1)
	{
		var found = 0;
		foreach (var e in list)
		{
			// Once n matches are skipped, predicate is no longer called; n zero or below skips
			// nothing.
			if (found < n && predicate(e))
			{ found++; continue; }

			yield return e;
		}
	}
}
