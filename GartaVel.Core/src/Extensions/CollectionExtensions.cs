using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GartaVel.Core.Extensions
{
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IList<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Adds the items one by one, so each raises its own Add notification.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }
    }
}
