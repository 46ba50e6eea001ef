using System.Collections.Generic;
using Mdws2ORM.Maps;

namespace Mdws2ORM.Core
{
    /// <summary>
    /// Lists and gets FileMan entries mapped onto entities.
    /// </summary>
    public interface IEntityQuery
    {
        T Get<T>(BaseEntityMap<T> entityMap, GetParam getParam, string iens) where T : class;

        IEnumerable<ListItem<T>> List<T>(BaseEntityMap<T> entityMap, ListParam listParam, string iens = "") where T : class;

        T GetNotNull<T>(BaseEntityMap<T> entityMap, GetParam getParam, string iens = "") where T : class;
    }
}
