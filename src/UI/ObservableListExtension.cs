/*
 * Copies any sequence, in its order, into a new UnityWeld ObservableList so views can bind to it.
 */
using System.Collections.Generic;
using UnityWeld.Binding;

namespace UI
{
    public static class ObservableListExtension
    {
        public static ObservableList<T> ToObservableList<T>(this IEnumerable<T> items)
        {
            var list = new ObservableList<T>();
            foreach (var item in items)
            {
                list.Add(item);
            }
            return list;
        }
    }
}
