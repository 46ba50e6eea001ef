/*
 * Loads FileMan entries through an IEntryQuery and turns them into mapped C# entities, caching
 * each built entity by ien so repeated lookups skip the query. Get fetches one entry by iens,
 * while List fetches many and builds each entity only as the caller enumerates. Both paths fill
 * plain fields with Translator and then let each multiple-field map load child data by calling
 * back into this object. Failures leave as MdwsException carrying the call's parameters.
 */
using System;
using System.Collections.Generic;
using Mdws2ORM.Core;
using Mdws2ORM.Maps;
using Mdws2ORM.Maps.BaseFields;
using BMS.VistaIntegration.Data;
using Mdws2ORM.Exceptions;

namespace Mdws2ORM.Impl
{
    public class EntityQuery : IEntityQuery
    {
        /// <summary>
        /// Gets cache.
        /// </summary>
        public ICache Cache { get; private set; }

        /// <summary>
        /// Gets FileMan entry query.
        /// </summary>
        public IEntryQuery Query { get; private set; }

        public VistASite VistaSite { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cache"></param>
        /// <param name="query"></param>
        public EntityQuery(ICache cache, IEntryQuery query, VistASite vistaSite)
        {
            Cache = cache;
            Query = query;
            VistaSite = vistaSite;
        }

        /// <summary>
        /// Hands the entity to every multiple-field map, each of which may call back into this
        /// query to load sub-entries under the given iens.
        /// </summary>
        private void AddMultipleFields<T>(BaseEntityMap<T> entityMap, T parent, string iens) where T : class
        {
            foreach (BaseMultipleFieldMap<T> m in entityMap.MultipleFieldsMap)
            {
                m.Map(this, parent, iens);
            }
        }

        /// <summary>
        /// Fills fields the list query cannot supply by issuing a separate Get with the default
        /// flags; a null entry leaves those fields unset.
        /// </summary>
        private void AddGetFetchOnlyFields<T>(BaseEntityMap<T> entityMap, T entity, string iens) where T : class
        {
            if (entityMap.GetForListFieldsMap.Length == 0)
                return;

            var entry = Query.Get(entityMap.GetForListQueryParam, GetParamBuilder.DefaultParam, VistaSite, iens);
            if (entry != null)
                Translator.PopulateFields(this, entity, entry.Value, entityMap.GetForListFieldsMap);
        }

        public T Get<T>(BaseEntityMap<T> entityMap, GetParam getParam, string iens) where T : class
        {
            try
            {
                var ien = Utilities.GetIen(iens);

                // A cache hit returns the earlier entity without any query, so its fields reflect
                // when it was first loaded.
                var entity = Cache.Get<T>(ien);
                if (entity != null)
                    return entity;

                var entry = Query.Get(entityMap.GetQueryParam, getParam, VistaSite, iens);
                if (entry == null)
                    return null;

                entity = entityMap.NewEntity(ien);
                Translator.PopulateFields(this, entity, entry.Value, entityMap.GetFieldsMap);
                // Multiple-field maps receive the iens with a leading comma added, whereas the
                // list path builds its iens with Utilities.MakeListIens.
                AddMultipleFields(entityMap, entity, "," + iens);

                // The entity is cached only after population succeeds, so an exception above
                // leaves nothing cached for this ien.
                Cache.Add(ien, entity);

                return entity;
            }
            catch (MdwsException mdwsException)
            {
                mdwsException.AddGetRpc<T>(entityMap.GetQueryParam, getParam, iens);
                throw;
            }
            catch (Exception ex)
            {
                MdwsException exception = new MdwsException(ex);
                exception.AddGetRpc<T>(entityMap.GetQueryParam, getParam, iens);
                throw exception;
            }
        }

        private IList<Entry> GetEntries<T>(BaseEntityMap<T> entityMap, ListParam listParam, string iens) where T : class
        {
            try
            {
                return Query.List(entityMap.ListQueryParam, listParam, VistaSite, iens);
            }
            catch (MdwsException mdwsException)
            {
                mdwsException.AddListRpc<T>(entityMap.ListQueryParam, listParam, iens);
                throw;
            }
            catch (Exception ex)
            {
                MdwsException exception = new MdwsException(ex);
                exception.AddListRpc<T>(entityMap.ListQueryParam, listParam, iens);
                throw exception;
            }
            
        }
        

        private T GetEntity<T>(Entry entry, BaseEntityMap<T> entityMap, ListParam listParam, string iens) where T : class
        {
            try
            {
                T entity = Cache.Get<T>(entry.Ien);
                if (entity == null)
                {
                    entity = entityMap.NewEntity(entry.Ien);

                    Translator.PopulateFields(this, entity, entry, entityMap.ListFieldsMap);

                    // Maps with no multiple or get-only fields skip these steps, so their entries
                    // need no queries beyond the list call.
                    if (entityMap.MultipleFieldsMap.Length > 0)
                        AddMultipleFields(entityMap, entity, Utilities.MakeListIens(entry, iens));

                    if (entityMap.GetForListFieldsMap.Length > 0)
                        AddGetFetchOnlyFields(entityMap, entity, Utilities.MakeGetIens(entry, iens));

                    Cache.Add(entry.Ien, entity);
                }
                return entity;
            }
            catch (MdwsException mdwsException)
            {
                mdwsException.AddListRpc<T>(entityMap.ListQueryParam, listParam, iens);
                throw;
            }
            catch (Exception ex)
            {
                MdwsException exception = new MdwsException(ex);
                exception.AddListRpc<T>(entityMap.ListQueryParam, listParam, iens);
                throw exception;
            }
        }

        /// <summary>
        /// As an iterator, nothing runs until enumeration starts, so errors from the list query
        /// surface on the first MoveNext rather than at this call.
        /// </summary>
        public IEnumerable<ListItem<T>> List<T>(BaseEntityMap<T> entityMap, ListParam listParam, string iens = "") where T : class
        {
            var entries = GetEntries(entityMap, listParam, iens);

            foreach (var entry in entries)
            {
                var entity = GetEntity(entry, entityMap, listParam, iens);

                yield return new ListItem<T>(entity, entry);
            }
        }

        public bool ThrowExceptionWhenReferenceEntityNotFound { get; set; }
        /// <summary>
        /// Despite the name, null is returned when no entry is found unless
        /// ThrowExceptionWhenReferenceEntityNotFound is set, in which case EntryNotFoundException
        /// is thrown with the map's file and the iens.
        /// </summary>
        public T GetNotNull<T>(BaseEntityMap<T> entityMap, GetParam getParam, string iens = "") where T : class
        {
            var result = Get(entityMap, getParam, iens);
            if (result == null && ThrowExceptionWhenReferenceEntityNotFound)
            {
                MdwsException exception = new EntryNotFoundException(entityMap.GetQueryParam.File, iens);
                exception.AddGetRpc<T>(entityMap.GetQueryParam, getParam, iens);
                throw exception;
            }
            return result;
        }
    }
}
