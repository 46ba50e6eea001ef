/*
 * Collects field maps for one entity type, then freezes them into ordered arrays and query
 * parameters. Subclasses register maps inside MapFields through the Map helpers. Those helpers
 * reject any field number already used by a single or a multiple map, and the pending maps wait in
 * input. Initialize runs once. It calls MapFields, sorts the fields numerically and lets each map
 * initialize against the mediator. It then splits the fields into Get, List and Get-for-List sets,
 * builds a QueryParam for each, and drops input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Mdws2ORM.Core;
using Mdws2ORM.Maps.BaseFields;
using Mdws2ORM.Maps.Fields;
using Mdws2ORM.Maps.SingleMaps;

namespace Mdws2ORM.Maps
{
    public abstract class BaseEntityMap<T> : IEntityMap where T : class
    {
        public BaseFieldMap<T>[] GetFieldsMap; //holds all handling for related Get service methods
        public BaseFieldMap<T>[] ListFieldsMap; //holds all handling for related List service methods for ListParser object
        public BaseFieldMap<T>[] GetForListFieldsMap; //holds fields subset used by List requests allowing for a subset of Get fields to pass on to list item handling
        public BaseMultipleFieldMap<T>[] MultipleFieldsMap; //holds all handling for related multiple fields service methods

        /// <summary>
        /// Set before MapFields runs, so a nested or repeated Initialize call returns at once
        /// instead of mapping again, which would hit the duplicate-field check.
        /// </summary>
        private bool isInit = false;

        public abstract T NewEntity(string ien);

        public abstract string File { get; }

        protected abstract void MapFields();

        /// <summary>
        /// Each is built during Initialize from File, the mediator's parameter string and the
        /// ordered field numbers, and stays null until then.
        /// </summary>
        public QueryParam GetQueryParam { get; private set; }
        public QueryParam ListQueryParam { get; private set; }
        public QueryParam GetForListQueryParam { get; private set; }

        /// <summary>
        /// Compares the exact field string against both single and multiple maps, so "1" and "1.0"
        /// count as different fields even though they sort as equal numbers.
        /// </summary>
        private bool IsFieldUnique(string field)
        {
            if(input.Fields.Exists(e => e.Field == field))
            {
                return false; //there is an exact field mapped
            }

            if(input.Multiples.Exists(e => e.Field == field))
            {
                return false; //there is an exact multiples mapped
            }

            return true; //ok
        }

        /// <summary>
        /// Usable only until Initialize finishes, because input is set to null at its end. A
        /// repeated field number throws ArgumentException.
        /// </summary>
        public void Map(BaseFieldMap<T> fieldMap)
        {
            if(!IsFieldUnique(fieldMap.Field))
            {
                throw new ArgumentException();
            }

            input.Fields.Add(fieldMap);
        }

        public void Map(BaseMultipleFieldMap<T> fieldMap)
        {
            if(!IsFieldUnique(fieldMap.Field))
            {
                throw new ArgumentException();
            }

            input.Multiples.Add(fieldMap);
        }

        public void Initialize(InitMapMediator initMediator)
        {
            if(isInit)
            {
                return;
            }

            isInit = true;

            // MapFields must come first because every Init step below reads the lists it fills.
            MapFields();
            InitGetFields(initMediator);            
            InitGetForListFields(initMediator);
            InitListFields(initMediator);
            InitMultipleFields(initMediator);

            // Releases the pending lists; from here on the arrays built above are the only record
            // of the mapping.
            input = null;
        }

        private void InitGetFields(InitMapMediator initMediator)
        {
            // Sorting by the parsed number puts "2" before "10" and ".01" before "1", which a
            // string sort would not. A field that is not a number makes double.Parse throw during
            // Initialize. Only this method calls Init on single field maps, and since this array
            // holds every single field, each map is initialized exactly here.
            GetFieldsMap = input.Fields.OrderBy(s => double.Parse(s.Field, CultureInfo.InvariantCulture)).ToArray();
            Utilities.ForEach(GetFieldsMap, s => s.Init(initMediator));

            string[] fieldList = GetFieldsMap.Select(s => s.Field).ToArray();
            string param = initMediator.MakeGetFieldsParam(fieldList);
            this.GetQueryParam = new QueryParam(this.File, param, fieldList);
        }

        private void InitListFields(InitMapMediator initMediator)
        {
            // Keeps only fields whose FetchGetOnly is false, and builds its parameter with
            // MakeListFieldsParam rather than the Get format. The get-only fields are covered by
            // GetForListFieldsMap instead.
            ListFieldsMap = input.Fields.Where(s => s.FetchGetOnly == false).OrderBy(s => double.Parse(s.Field, CultureInfo.InvariantCulture)).ToArray();

            string[] fieldList = ListFieldsMap.Select(s => s.Field).ToArray();
            string param = initMediator.MakeListFieldsParam(fieldList);
            this.ListQueryParam = new QueryParam(this.File, param, fieldList);
        }

        private void InitGetForListFields(InitMapMediator initMediator)
        {
            GetForListFieldsMap = input.Fields.Where(s => s.FetchGetOnly == true).OrderBy(s => double.Parse(s.Field, CultureInfo.InvariantCulture)).ToArray();
            // With no get-only fields the array is empty and GetForListQueryParam stays null, so
            // callers must check it before use.
            if(!GetForListFieldsMap.Any())
            {
                return;
            }

            string[] fieldList = GetForListFieldsMap.Select(s => s.Field).ToArray();
            // Built with the Get parameter format even though these fields serve list items.
            string param = initMediator.MakeGetFieldsParam(fieldList);
            this.GetForListQueryParam = new QueryParam(this.File, param, fieldList);
        }

        private void InitMultipleFields(InitMapMediator initMediator)
        {
            // Uses the same numeric ordering as single fields. Each multiple map is initialized
            // here, after all single fields.
            MultipleFieldsMap = input.Multiples.OrderBy(s => double.Parse(s.Field, CultureInfo.InvariantCulture)).ToArray();
            Utilities.ForEach(MultipleFieldsMap, s => s.Init(initMediator));
        }

        public void MapFreeText(string field, Action<T, string> mapAction)
        {
            Map(new FreeTextFieldMap<T>(field, mapAction));
        }

        public void MapDateTime(string field, Action<T, DateTime> mapAction)
        {
            Map(new DateTimeFieldMap<T>(field, mapAction));
        }

        public void MapBoolean(string field, Action<T, bool> mapAction)
        {
            Map(new BooleanFieldMap<T>(field, mapAction));
        }

        public void MapSetOfCodes(string field, Action<T, char> mapAction)
        {
            Map(new SetOfCodesFieldMap<T>(field, mapAction));
        }

        public void MapNumericInt(string field, Action<T, int> mapAction)
        {
            Map(new NumericIntFieldMap<T>(field, mapAction));
        }
        
        public void MapMultiple<V>(string field, Action<T, IEnumerable<V>> actionMap, SubEntityMap<V> subEntityMap = null) where V : class
        {            
            Map(new MultipleFieldMap<T, V>(field, actionMap, subEntityMap));
        }

        /// <summary>
        /// Lets the caller work with plain V values. The sub-map produces Container&lt;V&gt;
        /// wrappers, and the lambda hands actionMap a deferred projection of their Item values. A
        /// null subEntityMap is rejected here with ArgumentNullException.
        /// </summary>
        public void MapMultipleSingle<V>(string field, Action<T, IEnumerable<V>> actionMap, SubEntityMap<Container<V>> subEntityMap)
        {
            if(subEntityMap == null)
            {
                throw new ArgumentNullException("subEntityMap");
            }

            Map(new MultipleFieldMap<T, Container<V>>(field, (t,v) =>
            {
                actionMap(t, v.Select(c => c.Item));
            }, subEntityMap));
        }

        public void MapPointerToFile<V>(string field, Action<T, string> mapAction, Action<T, V> mapPointerAction, EntityMap<V> entityMap = null) where V : class
        {
            Map(new PointerToFileFieldMap<T, V>(field, mapAction, mapPointerAction, entityMap));
        }

        /// <summary>
        /// Uses the same wrapping as MapMultipleSingle, unwrapping Item before mapPointerAction
        /// runs. A null entityMap is rejected with ArgumentNullException.
        /// </summary>
        public void MapPointerToFileSingle<V>(string field, Action<T, string> mapAction, Action<T, V> mapPointerAction, EntityMap<Container<V>> entityMap)
        {
            if(entityMap == null)
            {
                throw new ArgumentNullException("entityMap");
            }

            Map(new PointerToFileFieldMap<T, Container<V>>(field, mapAction, (t,v) => { mapPointerAction(t,v.Item); }, entityMap));
        }

        public void MapPointerToFile(string field, Action<T, string> mapAction)
        {
            Map(new PointerToFileFieldMap<T>(field, mapAction));
        }

        /// <summary>
        /// Utilizes a specified builder
        /// </summary>
        /// <param name="field"></param>
        /// <param name="builder"></param>
        public void MapVariablePointer(string field, VariablePointerItemsBuilder<T> builder)
        {
            // The builder's items are copied into an array at this call, so items added to the
            // builder afterwards are not mapped.
            Map(new VariablePointerFieldMap<T>(field, builder.Items.ToArray()));
        }
        
        /// <summary>
        /// Builds an instance of MapVariablePointer from a list of items
        /// </summary>
        /// <param name="field"></param>
        /// <param name="items"></param>
        public void MapVariablePointer(string field, params VariablePointerFieldMap<T>.BaseItem[] items)
        {
            Map(new VariablePointerFieldMap<T>(field, items));
        }

        /// <summary>
        /// Maps out a word procesing field 
        /// </summary>
        /// <param name="field"></param>
        /// <param name="mapAction"></param>
        public void MapWordProcessing(string field, Action<T, string> mapAction)
        {
            Map(new WordProcessingFieldMap<T>(field, mapAction));
        }
        
        /// <summary>
        /// Handles a value post processed into parsed entity data
        /// </summary>
        /// <param name="field"></param>
        /// <param name="mapAction"></param>
        public void MapComputed(string field, Action<T, string> mapAction, bool getFetchOnly = false)
        {
            Map(new ComputedFieldMap<T>(field, mapAction, getFetchOnly));
        }

        /// <summary>
        /// Creates a builder for pointer items with fluent support
        /// </summary>
        /// <returns></returns>
        public VariablePointerItemsBuilder<T> MakeVariablePointerItems()
        {
            return new VariablePointerItemsBuilder<T>();
        }

        private Input input = new Input();
        /// <summary>
        /// Holds the maps registered before Initialize. Both lists share one set of field numbers
        /// through IsFieldUnique.
        /// </summary>
        private class Input
        {
            public readonly List<BaseFieldMap<T>> Fields = new List<BaseFieldMap<T>>();
            public readonly List<BaseMultipleFieldMap<T>> Multiples = new List<BaseMultipleFieldMap<T>>();
        }
    }
}
