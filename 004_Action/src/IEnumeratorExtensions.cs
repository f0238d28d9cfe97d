/*
 * Filters null elements from a sequence of reference types, lazily through LINQ Where.
 */
using System.Collections.Generic;
using System.Linq;

public static class IEnumeratorExtensions {
    public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> o) where T : class {
        return o.Where(x => x != null);
    }
}
