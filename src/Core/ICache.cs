using System;

namespace Mdws2ORM.Core
{
    /// <summary>
    /// Entities by type and ien. Only registered types are kept.
    /// </summary>
    public interface ICache
    {
        T Get<T>(string ien) where T : class;

        bool Add<T>(string ien, T entity) where T : class;

        void AddCacheForType(Type type);

        void RemoveCacheForType(Type type);

        void ResetCache();

        void ResetCacheForType<T>() where T : class;
    }
}
