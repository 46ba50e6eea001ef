/*
 * Gives map-setup code one access point to the entity map repository and the fields-parameter
 * factory, forwarding each call to one of the two. The three map lookups differ only in how strict
 * they are. The base lookup rejects only a missing map, while the other two also reject a map of
 * the wrong kind. All three report failure as an MdwsException that names the entity type.
 */
using System;
using System.Collections.Generic;
using Mdws2ORM.Maps;

namespace Mdws2ORM.Core
{
    public class InitMapMediator
    {
        public InitMapMediator(IEntityMapRepository entityMapRepository, IFieldsParamFactory fieldsParamFactory)
        {
            EntityMapRepository = entityMapRepository;
            FieldsParamFactory = fieldsParamFactory;
        }

        /// <summary>
        /// Settable only inside this assembly, so the repository can be replaced after
        /// construction.
        /// </summary>
        public IEntityMapRepository EntityMapRepository { get; internal set; }
        public IFieldsParamFactory FieldsParamFactory { get; internal set; }

        public BaseEntityMap<T> GetBaseEntityMap<T>() where T : class
        {
            var entityMap = EntityMapRepository.GetEntityMap<T>();
            if (entityMap == null)
            {
                throw new MdwsException("No base entity map found for " + typeof(T).FullName);
            }
            return entityMap;
        }

        public EntityMap<T> GetEntityMap<T>() where T : class
        {
            // The as cast turns a map of another kind, such as a sub-entity map, into null, so it
            // fails with the same exception as a missing map.
            var entityMap = EntityMapRepository.GetEntityMap<T>() as EntityMap<T>;
            if (entityMap == null)
            {
                throw new MdwsException("No entity map found for " + typeof(T).FullName);
            }
            return entityMap;
        }

        public SubEntityMap<T> GetSubEntityMap<T>() where T : class
        {
            var entityMap = EntityMapRepository.GetEntityMap<T>() as SubEntityMap<T>;
            if (entityMap == null)
            {
                throw new MdwsException("No sub entity map found for " + typeof(T).FullName);
            }
            return entityMap;
        }

        public string MakeListFieldsParam(string[] fields)
        {
            return FieldsParamFactory.MakeListFieldsParam(fields);
        }

        public string MakeGetFieldsParam(string[] fields)
        {
            return FieldsParamFactory.MakeGetFieldsParam(fields);
        }

        public IEnumerable<Type> GetTypes()
        {
            return EntityMapRepository.GetTypes();
        }
    }
}
