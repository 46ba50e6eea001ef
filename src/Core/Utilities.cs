using System;
using System.Collections.Generic;

namespace Mdws2ORM.Core
{
    public static class Utilities
    {
        public static void ForEach<T>(IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// The first piece of an IENS: "5" gives "5", "3,5," gives "3".
        /// </summary>
        public static string GetIen(string iens)
        {
            int index = iens.IndexOf(',');
            return index < 0 ? iens : iens.Substring(0, index);
        }

        /// <summary>
        /// The IENS that gets a listed entry: "12" at the top level, "3,5" for entry 3 listed
        /// under ",5".
        /// </summary>
        public static string MakeGetIens(Entry entry, string iens)
        {
            return entry.Ien + iens;
        }

        /// <summary>
        /// The IENS under which the sub-files of a listed entry are listed: ",12", ",3,5".
        /// </summary>
        public static string MakeListIens(Entry entry, string iens)
        {
            return "," + MakeGetIens(entry, iens);
        }
    }
}
