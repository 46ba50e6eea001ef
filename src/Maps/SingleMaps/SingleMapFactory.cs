/*
 * Builds maps for files whose records reduce to one value, storing that value in a Container's
 * Item. Each helper makes a field map for one field, .01 unless another is given, whose setter is
 * GetMapAction's assignment. It then wraps the field map in a SingleEntityMap, which also takes a
 * location, or a SingleSubEntityMap, which does not. The string helpers use a free-text field map
 * and the date helpers a date field map.
 */
using System;
using Mdws2ORM.Maps.BaseFields;
using Mdws2ORM.Maps.Fields;

namespace Mdws2ORM.Maps.SingleMaps
{
    public static class SingleMapFactory
    {
        public static Action<Container<T>, T> GetMapAction<T>()
        {
            // The setter just overwrites Item, so if it runs more than once the last value wins.
            return (c, e) => c.Item = e;
        }

        public static SingleEntityMap<T> MakeEntityMap<T>(BaseFieldMap<Container<T>> fieldMap, string file, string location)
        {
            return new SingleEntityMap<T>(fieldMap, file, location);
        }

        public static SingleSubEntityMap<T> MakeSubEntityMap<T>(BaseFieldMap<Container<T>> fieldMap, string file)
        {
            return new SingleSubEntityMap<T>(fieldMap, file);
        }

        public static SingleEntityMap<string> MakeStringEntityMap(string file, string location, string field = ".01")
        {
            var mapAction = GetMapAction<string>();
            var fieldMap = new FreeTextFieldMap<Container<string>>(field, mapAction);
            return MakeEntityMap(fieldMap, file, location);
        }

        public static SingleEntityMap<DateTime> MakeDateTimeEntityMap(string file, string location, string field = ".01")
        {
            var mapAction = GetMapAction<DateTime>();
            var fieldMap = new DateTimeFieldMap<Container<DateTime>>(field, mapAction);
            return MakeEntityMap(fieldMap, file, location);
        }

        public static SingleSubEntityMap<string> MakeStringSubEntityMap(string file, string field = ".01")
        {
            var mapAction = GetMapAction<string>();
            var fieldMap = new FreeTextFieldMap<Container<string>>(field, mapAction);
            return MakeSubEntityMap(fieldMap, file);
        }

        public static SingleSubEntityMap<DateTime> MakeDateTimeSubEntityMap(string file, string field = ".01")
        {
            var mapAction = GetMapAction<DateTime>();
            var fieldMap = new DateTimeFieldMap<Container<DateTime>>(field, mapAction);
            return MakeSubEntityMap(fieldMap, file);
        }
    }
}
