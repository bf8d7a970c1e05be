// Stand-in for the maker's DwrUtility library (not available): list extension methods (left outer join).
using System;
using System.Collections.Generic;
using System.Linq;

namespace DwrUtility.Lists
{
    public static class ListExtensions
    {
        public static IEnumerable<TResult> LeftJoin<TOuter, TInner, TKey, TResult>(this IEnumerable<TOuter> outer,
            IEnumerable<TInner> inner, Func<TOuter, TKey> outerKey, Func<TInner, TKey> innerKey,
            Func<TOuter, TInner, TResult> result)
        {
            return outer.GroupJoin(inner, outerKey, innerKey, (o, matches) => new { o, matches })
                .SelectMany(x => x.matches.DefaultIfEmpty(), (x, i) => result(x.o, i));
        }
    }
}
