/*
 * Maps a field whose raw value holds both a value and a location, joined by a semicolon, onto an
 * entity of type T. Each location is handled by one BaseItem. An Item passes the value to a
 * delegate. An ItemFetch also loads the referenced entity through the query and hands it to a
 * second delegate. Init must run before Map, Items or IsFetchEnabled, because it builds the
 * location lookup that they all read.
 */
using System;
using System.Collections.Generic;
using Mdws2ORM.Core;

namespace Mdws2ORM.Maps.Fields
{
  public class VariablePointerFieldMap<T> : BaseFields.BaseFieldMap<T> where T : class
  {
    #region Prop

    public IEnumerable<BaseItem> Items
    {
      get { return list.Values; }
    }

    #endregion Prop

    public VariablePointerFieldMap(string field, params BaseItem[] itemsMap)
      : base(field)
    {
      this.itemsMap = itemsMap;
    }

    #region Match Members

    public override void Map(IEntityQuery query, T entity, string value)
    {
      // The split is at the first semicolon: "12;ABC" gives val "12" and loc "ABC". A value
      // without a semicolon leaves the entity untouched.
      var index = value.IndexOf(';');
      if (index == -1)
      {
        return;
      }

      var val = value.Substring(0, index);
      var loc = value.Substring(index + 1);
      // A location with no registered item makes the SortedList indexer throw
      // KeyNotFoundException.
      var item = list[loc];

      item.Map(query, entity, val);
    }

    #endregion

    #region Init Members

    public override void Init(InitMapMediator initMediator)
    {
      list = new SortedList<string, BaseItem>(itemsMap.Length);

      // Every item is initialized before any Location is read, because an ItemFetch takes its
      // Location from an entity map that Init may first have to resolve.
      Array.ForEach(itemsMap, s => s.Init(initMediator));
      // Two items with the same Location make SortedList.Add throw ArgumentException.
      Array.ForEach(itemsMap, p => list.Add(p.Location, p));

      itemsMap = null;
    }

    #endregion

    #region Nested type: BaseItem

    public abstract class BaseItem
    {
      #region Prop

      public abstract string Location { get; }

      public bool IsFetchEnabled { get; set; }

      #endregion Prop

      #region Match Members

      public abstract void Map(IEntityQuery query, T entity, string value);

      #endregion

      #region Init Members

      public virtual void Init(InitMapMediator initMediator)
      {
      }

      #endregion
    }

    #endregion

    #region Nested type: Item

    public class Item : BaseItem
    {
      #region Prop

      public override string Location
      {
        get { return location; }
      }

      #endregion Prop

      public Item(string location, Action<T, string> mapAction)
      {
        this.location = location;
        this.mapAction = mapAction;
      }

      #region Match Members

      public override void Map(IEntityQuery query, T entity, string value)
      {
        mapAction(entity, value);
      }

      #endregion

      private string location;
      private Action<T, string> mapAction;
    }

    #endregion

    #region Nested type: ItemFetch<V>

    public class ItemFetch<V> : BaseItem where V : class
    {
      #region Init Members

      public override void Init(InitMapMediator initMediator)
      {
        if (entityMap == null)
        {
          // The entity map is resolved from the mediator only when the constructor did not supply
          // one.
          entityMap = initMediator.GetEntityMap<V>();
        }

        entityMap.Initialize(initMediator);
      }

      #endregion

      #region Prop

      public override string Location
      {
        get { return entityMap.Location; }
      }

      #endregion Prop

      public ItemFetch(Action<T, string> mapAction, Action<T, V> mapPointerAction, EntityMap<V> entityMap = null)
      {
        this.mapAction = mapAction;
        this.mapPointerAction = mapPointerAction;
        this.entityMap = entityMap;

        // Fetching is on by default, so Map loads the pointed-to entity unless it is switched off.
        IsFetchEnabled = true;
      }

      #region Match Members

      public override void Map(IEntityQuery query, T entity, string value)
      {
        // The raw value is always stored, even when the fetch below is skipped.
        mapAction(entity, value);

        if (IsFetchEnabled)
        {
          // The value after the semicolon is the key used to look up the V entry through this
          // entity map.
          var entry = query.GetNotNull(entityMap, GetParamBuilder.DefaultParam, value);

          mapPointerAction(entity, entry);
        }
      }

      #endregion

      private readonly Action<T, string> mapAction;
      private readonly Action<T, V> mapPointerAction;
      private EntityMap<V> entityMap;
    }

    #endregion

    #region Fields

    private VariablePointerFieldMap<T>.BaseItem[] itemsMap;
    private SortedList<string, BaseItem> list;

    private bool isEnabled;

    #endregion Fields

    public bool IsFetchEnabled
    {
      get { return isEnabled; }
      set
      {
        // Setting the flag overwrites every item's own IsFetchEnabled, so any per-item setting is
        // lost.
        Utilities.ForEach(list.Values, s => s.IsFetchEnabled = value);
        isEnabled = value;
      }
    }
  }
}
