/*
 * Copies one Entry's raw values onto an entity through its field maps, matching entry fields and
 * maps by position. An entry with no fields, no maps or a different count is ignored silently, and
 * a field number that differs from its map throws DataException. Empty values are skipped, so the
 * entity keeps whatever it already held for that field. Any exception is traced with the file, ien
 * and entity type, then rethrown.
 */
using System;
using Mdws2ORM.Core;
using Mdws2ORM.Exceptions;
using Mdws2ORM.Maps.BaseFields;
using BMS.Utils;

namespace Mdws2ORM.Impl
{
    public static class Translator
    {
        public static void PopulateFields<T>(IEntityQuery query, T entity, Entry entry, BaseFieldMap<T>[] fieldsMap)
           where T : class
        {
            try
            {
                if (entry.Fields == null || entry.Fields.Length == 0 || fieldsMap == null || fieldsMap.Length == 0 || entry.Fields.Length != fieldsMap.Length)
                {
                    return;
                }

                for (int i = 0; i < fieldsMap.Length; i++)
                {
                    var field = entry.Fields[i];
                    var fieldMap = fieldsMap[i];

                    if (field.FieldIen != fieldMap.Field)
                    {
                        throw new DataException(String.Format("Invalid input. Field ien {0} expected, but found {1}", fieldMap.Field, field.FieldIen));
                    }

                    var value = field.Value;

                    if (String.IsNullOrEmpty(value))
                    {
                        continue;
                    }

                    fieldMap.Map(query, entity, value);
                }
            }
            catch (Exception ex)
            {
                Tracer.TraceMessage("Exception on Impl.Translator.PopulateFields - entry.File: " + entry.File + " - entry.Ien: " + entry.Ien + " T type:" + typeof(T).ToString());
                Tracer.TraceException(ex);
                throw;
            }
        }
    }
}
