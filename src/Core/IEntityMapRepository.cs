using System;
using System.Collections.Generic;
using Mdws2ORM.Maps;

namespace Mdws2ORM.Core
{
    /// <summary>
    /// The caller's entity maps.
    /// </summary>
    public interface IEntityMapRepository
    {
        /// <summary>
        /// Null when the repository holds no map for T.
        /// </summary>
        BaseEntityMap<T> GetEntityMap<T>() where T : class;

        IEnumerable<Type> GetTypes();
    }
}
