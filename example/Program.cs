// The caller's part: sets up a session on the query service's stand-in, lists the clinics of its
// data file with their synonyms and institutions, and gets one order action with its text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BMS.VistaIntegration.Data;
using Mdws2ORM;
using Mdws2ORM.Core;
using Mdws2ORM.Impl;
using Mdws2ORM.Maps;
using Mdws2ORM.SessionFactory;
using Stubs.QuerySvc;

namespace Example
{
    /// <summary>
    /// The entity types hold only public fields, and each map below fills them through its setter
    /// delegates.
    /// </summary>
    public class Institution
    {
        public string Ien;
        public string Name;
        public string StationNumber;
    }

    public class Synonym
    {
        public string Name;
    }

    public class Clinic
    {
        public string Ien;
        public string Name;
        /// <summary>
        /// Filled from a set-of-codes field as a single char, which the listing prints as the
        /// clinic's type.
        /// </summary>
        public char Type;
        /// <summary>
        /// InstitutionIen keeps the pointer as raw text and Institution the entry it points to;
        /// both come from field 3 through one pointer mapping.
        /// </summary>
        public string InstitutionIen;
        public Institution Institution;
        public List<Synonym> Synonyms;
    }

    public class OrderAction
    {
        public string Ien;
        public string Text;
    }

    public class InstitutionMap : EntityMap<Institution>
    {
        public override string File { get { return "4"; } }
        public override string Location { get { return "DIC(4,"; } }
        public override Institution NewEntity(string ien) { return new Institution { Ien = ien }; }

        protected override void MapFields()
        {
            MapFreeText(".01", (e, v) => e.Name = v);
            MapFreeText("99", (e, v) => e.StationNumber = v);
        }
    }

    public class SynonymMap : SubEntityMap<Synonym>
    {
        public override string File { get { return "44.02"; } }
        /// <summary>
        /// Synonym has no field for an ien, so the ien passed in is ignored.
        /// </summary>
        public override Synonym NewEntity(string ien) { return new Synonym(); }

        protected override void MapFields()
        {
            MapFreeText(".01", (e, v) => e.Name = v);
        }
    }

    public class ClinicMap : EntityMap<Clinic>
    {
        public override string File { get { return "44"; } }
        public override string Location { get { return "SC("; } }
        public override Clinic NewEntity(string ien) { return new Clinic { Ien = ien }; }

        protected override void MapFields()
        {
            MapFreeText(".01", (e, v) => e.Name = v);
            MapSetOfCodes("2", (e, v) => e.Type = v);
            MapPointerToFile<Institution>("3", (e, v) => e.InstitutionIen = v, (e, v) => e.Institution = v);
            MapMultiple<Synonym>("10", (e, v) => e.Synonyms = v.ToList());
        }
    }

    public class OrderActionMap : SubEntityMap<OrderAction>
    {
        public override string File { get { return "100.008"; } }
        public override OrderAction NewEntity(string ien) { return new OrderAction { Ien = ien }; }

        protected override void MapFields()
        {
            MapWordProcessing(".1", (e, v) => e.Text = v);
        }
    }

    /// <summary>
    /// Holds one map per entity type. Adding a second map for the same type replaces the first, and
    /// a type never added gives null, as IEntityMapRepository requires.
    /// </summary>
    public class MapRepository : IEntityMapRepository
    {
        private readonly Dictionary<Type, IEntityMap> maps = new Dictionary<Type, IEntityMap>();

        public void Add<T>(BaseEntityMap<T> map) where T : class
        {
            maps[typeof(T)] = map;
        }

        public BaseEntityMap<T> GetEntityMap<T>() where T : class
        {
            IEntityMap map;
            maps.TryGetValue(typeof(T), out map);
            return map as BaseEntityMap<T>;
        }

        public IEnumerable<Type> GetTypes()
        {
            return maps.Keys;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // The first argument, if given, must spell a QueryMethods name exactly, DDR or RunRpc;
            // Enum.Parse throws ArgumentException on anything else, and with no argument RunRpc is
            // used.
            var method = (QueryMethods)Enum.Parse(typeof(QueryMethods), args.Length > 0 ? args[0] : "RunRpc");
            SessionFactoryProvider.Instance.SetQueryMethods(method);
            var sessionFactory = SessionFactoryProvider.Instance.MakeSessionFactory();

            // Reads clinics.txt beside the program, one file^iens^field^value per line, so every
            // file, entry and field the run asks for has to be in it.
            var client = new InMemoryQuerySvc(Path.Combine(AppContext.BaseDirectory, "clinics.txt"));
            var site = new VistASite { Name = "EXAMPLE SITE", Number = "500" };

            var clinicMap = new ClinicMap();
            var orderActionMap = new OrderActionMap();
            var repository = new MapRepository();
            // The institution map must be in this repository before Initialize runs. The clinic
            // map's pointer field has no map of its own and asks the mediator built on this
            // repository for it.
            repository.Add(clinicMap);
            repository.Add(new InstitutionMap());
            repository.Add(new SynonymMap());
            repository.Add(orderActionMap);

            var mediator = new InitMapMediator(repository, sessionFactory.MakeFieldsParamFactory());
            // The institution map is not initialized here; PointerToFileFieldMap.Init initializes
            // the map it points to.
            clinicMap.Initialize(mediator);
            orderActionMap.Initialize(mediator);

            // Only top-level files are cached: the cache keys entities by ien alone, and sub-entries
            // under different parents share iens.
            var cache = new Cache();
            cache.AddCacheForType(typeof(Clinic));
            cache.AddCacheForType(typeof(Institution));
            var query = new EntityQuery(cache, sessionFactory.MakeEntryQuery(client, site), site);

            Console.WriteLine("Clinics through " + method + ":");
            // The iens argument is left empty, so top-level clinics are listed; each ListItem
            // carries the mapped entity.
            foreach (var item in query.List(clinicMap, ListParamBuilder.DefaultParam))
            {
                var clinic = item.Entity;
                Console.WriteLine("  {0} {1} type {2}, institution {3} {4} ({5}), synonyms: {6}",
                    clinic.Ien, clinic.Name, clinic.Type, clinic.InstitutionIen, clinic.Institution.Name,
                    clinic.Institution.StationNumber, string.Join(", ", clinic.Synonyms.Select(s => s.Name)));
            }

            // IENS 1,5 names entry 1 of the order-action sub-file under parent entry 5.
            // GetsEntryDataCommand adds a trailing comma, giving 1,5, before it calls the service.
            var action = query.Get(orderActionMap, GetParamBuilder.DefaultParam, "1,5");
            Console.WriteLine("Order action {0} of order 5:", action.Ien);
            // The text may span several lines; TrimEnd removes only trailing white space, such as
            // a final line break.
            Console.WriteLine(action.Text.TrimEnd());
        }
    }
}
