// Stand-in for the SQLiteNetExtensions package: only the extension methods CyroTro.Xamarin calls.
// The models it stores declare no relationships, so "with children" is the plain sqlite-net operation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SQLite;

namespace SQLiteNetExtensions.Extensions
{
    public static class WriteOperations
    {
        /// <summary>A new row (auto-increment key not set yet) is inserted and gets its key; a row with a key is replaced.</summary>
        public static void InsertOrReplaceWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
        {
            var pk = conn.GetMapping(element.GetType()).PK;
            if (pk != null && pk.IsAutoInc && Convert.ToInt64(pk.GetValue(element)) == 0)
                conn.Insert(element);
            else
                conn.InsertOrReplace(element);
        }

        public static void InsertOrReplaceAllWithChildren(this SQLiteConnection conn, IEnumerable elements, bool recursive = false)
        {
            foreach (var element in elements)
                conn.InsertOrReplaceWithChildren(element, recursive);
        }
    }

    public static class ReadOperations
    {
        /// <summary>The row with this primary key, or null.</summary>
        public static T FindWithChildren<T>(this SQLiteConnection conn, object pk, bool recursive = false) where T : new()
        {
            return conn.Find<T>(pk);
        }

        /// <summary>Every row matching the filter (all rows when it is null).</summary>
        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            var table = conn.Table<T>();
            return (filter == null ? table : table.Where(filter)).ToList();
        }
    }
}
