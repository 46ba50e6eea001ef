/*
 * Keeps entity instances per CLR type, each type holding a string-keyed dictionary of entities. A
 * type must first be registered with AddCacheForType; until then Add refuses it and returns false.
 * A registered type starts with a null slot, and Add creates that type's dictionary on first use.
 * ResetCache and ResetCacheForType empty the slots but keep the registrations, while
 * RemoveCacheForType drops a registration entirely.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mdws2ORM.Core;
using Mdws2ORM.Impl;
using Mdws2ORM.Maps;

namespace Mdws2ORM.Impl
{
  public class Cache : ICache
  {
    #region ICache Members

    public T Get<T>(string ien) where T : class
    {
      var type = typeof (T);

      object obj;
      // A missing type and a registered but still-empty type both leave obj null, so Get returns
      // null for either.
      cache.TryGetValue(type, out obj);
      if (obj == null)
      {
        return default (T);
      }

      var entities = obj as Dictionary<string, T>;

      T entity;
      entities.TryGetValue(ien, out entity);
      return entity;
    }

    public bool Add<T>(string ien, T entity) where T : class
    {
      var type = typeof (T);

      object obj;
      if (!cache.TryGetValue(type, out obj))
      {
        return false;
      }

      Dictionary<string, T> dictionary;
      if (obj == null)
      {
        dictionary = new Dictionary<string, T>();
        cache[type] = dictionary;
      }
      else
      {
        dictionary = obj as Dictionary<string, T>;
      }

      // A repeated ien replaces the stored entity instead of throwing.
      if (dictionary.ContainsKey(ien))
      {
        dictionary[ien] = entity;
      }
      else
      {
        dictionary.Add(ien, entity);
      }
      return true;
    }

    public void AddCacheForType(Type type)
    {
      // Re-registering is a no-op, so any entities already cached for the type survive.
      if (cache.ContainsKey(type))
      {
        return;
      }
      cache[type] = null;
    }

    public void RemoveCacheForType(Type type)
    {
      cache.Remove(type);
    }

    public void ResetCache()
    {
      // The keys are copied before assigning so the dictionary is not changed while its own key
      // collection is being enumerated.
      Utilities.ForEach(cache.Keys.ToList(), k => cache[k] = null);
    }

    public void ResetCacheForType<T>() where T : class
    {
      var type = typeof (T);
      if (!cache.ContainsKey(type))
      {
        // Unlike ResetCache, this requires the type to be registered.
        throw new InvalidOperationException();
      }
      cache[type] = null;
    }

    #endregion

    private readonly Dictionary<Type, object> cache = new Dictionary<Type, object>();
  }
}
