/*
 * Builds the fixture the tests run on: entity classes, their maps, a dictionary-backed map
 * repository, a process-wide session setup, and a World that wires these to an EntityQuery over an
 * InMemoryQuerySvc read from a file next to the test assembly. Each World reads Session.Factory
 * first, so the default params exist before any map is initialized or any query is made. CallLog
 * is a DispatchProxy over the service interface that records call names and the last arguments.
 * Tests in the assembly run one at a time, and all of them share the static state that Session
 * sets up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BMS.VistaIntegration.Data;
using Mdws2ORM.Core;
using Mdws2ORM.Impl;
using Mdws2ORM.Maps;
using Mdws2ORM.Maps.SingleMaps;
using Mdws2ORM.QuerySvcService;
using Mdws2ORM.SessionFactory;
using Stubs.QuerySvc;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mdws2ORM.Tests
{
    public class Institution
    {
        public string Ien, Name, StationNumber;
    }

    public class Child
    {
        public string Ien, Name;
        public Person Parent;
    }

    public class Person
    {
        public string Ien, Name, InstitutionIen, StationIen, Station, WardIen, VariableIen, Computed, Notes;
        public DateTime Born;
        public bool Active;
        public char Sex;
        public int Age;
        public Institution Institution, VariableInstitution;
        public List<Child> Children;
        public List<string> Aliases;
    }

    public class RoomBed
    {
        public string Ien, Name, OutOfService, Wards;
    }

    public class ClinicSlot
    {
        public string Ien, Time, Slots;
    }

    public class OrderAction
    {
        public string Ien, Text;
    }

    /// <summary>
    /// Fields are declared out of order, and the initialized get param ".01;99;" shows that
    /// Initialize sorts them.
    /// </summary>
    public class InstitutionMap : EntityMap<Institution>
    {
        public override string File { get { return "4"; } }
        public override string Location { get { return "DIC(4,"; } }
        public override Institution NewEntity(string ien) { return new Institution { Ien = ien }; }

        protected override void MapFields()
        {
            MapFreeText("99", (e, v) => e.StationNumber = v);
            MapFreeText(".01", (e, v) => e.Name = v);
        }
    }

    /// <summary>
    /// SetParent lets the listing link each child to the Person it was listed under.
    /// </summary>
    public class ChildMap : SubEntityMapWithParent<Child, Person>
    {
        public override string File { get { return "200.01"; } }
        public override Child NewEntity(string ien) { return new Child { Ien = ien }; }
        public override void SetParent(Child entity, Person parent) { entity.Parent = parent; }

        protected override void MapFields()
        {
            MapFreeText(".01", (e, v) => e.Name = v);
        }
    }

    /// <summary>
    /// Declares its fields out of order, one of each kind.
    /// </summary>
    public class PersonMap : EntityMap<Person>
    {
        private readonly string file;
        /// <summary>
        /// Any file other than "200" makes the queries of this map fault, which the fault tests use
        /// with "999".
        /// </summary>
        public PersonMap(string file = "200") { this.file = file; }
        public override string File { get { return file; } }
        public override string Location { get { return "VA(200,"; } }
        public override Person NewEntity(string ien) { return new Person { Ien = ien }; }

        protected override void MapFields()
        {
            MapWordProcessing("12", (e, v) => e.Notes = v);
            MapMultiple<Child>("20", (e, v) => e.Children = v.ToList());
            // The pointer goes to file 4 through a single map over field 99, so Station receives
            // that field's string rather than an Institution.
            MapPointerToFileSingle<string>("5.1", (e, v) => e.StationIen = v, (e, v) => e.Station = v,
                SingleMapFactory.MakeStringEntityMap("4", "DIC(4,", "99"));
            // At Initialize, the target map is looked up in the repository by the Institution
            // type.
            MapPointerToFile<Institution>("5", (e, v) => e.InstitutionIen = v, (e, v) => e.Institution = v);
            MapFreeText(".01", (e, v) => e.Name = v);
            MapComputed("7", (e, v) => e.Computed = v, true);
            MapDateTime("1", (e, v) => e.Born = v);
            MapBoolean("2", (e, v) => e.Active = v);
            MapSetOfCodes("3", (e, v) => e.Sex = v);
            MapNumericInt("4", (e, v) => e.Age = v);
            // WARD( pointers only keep their ien, while AddFetch<Institution> resolves a pointer
            // into an entity through the Institution map.
            MapVariablePointer("6", MakeVariablePointerItems()
                .Add("WARD(", (e, v) => e.WardIen = v)
                .AddFetch<Institution>((e, v) => e.VariableIen = v, (e, v) => e.VariableInstitution = v));
            MapMultipleSingle<string>("21", (e, v) => e.Aliases = v.ToList(), SingleMapFactory.MakeStringSubEntityMap("200.02"));
        }
    }

    public class RoomBedMap : EntityMap<RoomBed>
    {
        public override string File { get { return "405.4"; } }
        public override string Location { get { return "DG(405.4,"; } }
        public override RoomBed NewEntity(string ien) { return new RoomBed { Ien = ien }; }

        protected override void MapFields()
        {
            MapFreeText(".01", (e, v) => e.Name = v);
            MapFreeText(".2", (e, v) => e.OutOfService = v);
            MapFreeText("100", (e, v) => e.Wards = v);
        }
    }

    /// <summary>
    /// As a sub-file, this map is listed with a parent iens such as ",1".
    /// </summary>
    public class ClinicSlotMap : SubEntityMap<ClinicSlot>
    {
        public override string File { get { return "44.001"; } }
        public override ClinicSlot NewEntity(string ien) { return new ClinicSlot { Ien = ien }; }

        protected override void MapFields()
        {
            MapFreeText(".01", (e, v) => e.Time = v);
            MapFreeText("2", (e, v) => e.Slots = v);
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

    public class Repository : IEntityMapRepository
    {
        /// <summary>
        /// Keyed by entity type, and tests remove an entry to make Initialize fail.
        /// </summary>
        public readonly Dictionary<Type, IEntityMap> Maps = new Dictionary<Type, IEntityMap>();

        /// <summary>
        /// Returns null when the type is missing or its map is not a BaseEntityMap&lt;T&gt;.
        /// </summary>
        public BaseEntityMap<T> GetEntityMap<T>() where T : class
        {
            IEntityMap map;
            Maps.TryGetValue(typeof(T), out map);
            return map as BaseEntityMap<T>;
        }

        public IEnumerable<Type> GetTypes()
        {
            return Maps.Keys;
        }
    }

    /// <summary>
    /// The query method is chosen once per process: the tests run on RunRpc's defaults, and a DDR
    /// test passes DDR's flags in its own params.
    /// </summary>
    public static class Session
    {
        public static readonly ISessionFactory Factory;

        /// <summary>
        /// The static constructor runs once per process, on first use of Session, so
        /// SetQueryMethods is called only here; any later call throws.
        /// </summary>
        static Session()
        {
            SessionFactoryProvider.Instance.SetQueryMethods(QueryMethods.RunRpc);
            Factory = SessionFactoryProvider.Instance.MakeSessionFactory();
            // The DDR params get explicit flags because the defaults follow RunRpc.
            DdrList = new ListParamBuilder().Flags("IQP").Build();
            DdrGet = new GetParam("I");
        }

        public static readonly ListParam DdrList;
        public static readonly GetParam DdrGet;
    }

    /// <summary>
    /// A caller's set-up over the stand-in: the maps, the mediator, a cache and an EntityQuery.
    /// </summary>
    public class World
    {
        public readonly Repository Repository = new Repository();
        /// <summary>
        /// Each World has its own PersonMap, so no initialization state carries over from another
        /// test.
        /// </summary>
        public readonly PersonMap Persons = new PersonMap();
        public readonly InitMapMediator Mediator;
        public readonly Cache Cache = new Cache();
        public readonly EntityQuery Query;
        public readonly VistASite Site = new VistASite { Name = "TEST SITE", Number = "500" };

        public World(ISessionFactory factory = null, string data = "data.txt", QuerySvcSoap client = null)
        {
            // Session sets the default flags, which every param built afterwards starts from.
            var defaults = Session.Factory;
            // The shared factory is read even when a DDR factory is passed in, so the static setup
            // always runs first.
            factory = factory ?? defaults;
            Repository.Maps[typeof(Person)] = Persons;
            Repository.Maps[typeof(Institution)] = new InstitutionMap();
            Repository.Maps[typeof(Child)] = new ChildMap();
            // The mediator initializes pointed-to and multiple maps from this repository, using
            // the field param format of the chosen factory.
            Mediator = new InitMapMediator(Repository, factory.MakeFieldsParamFactory());
            // Only Person is registered, so the cache holds nothing else.
            Cache.AddCacheForType(typeof(Person));
            Query = new EntityQuery(Cache, factory.MakeEntryQuery(client ?? Load(data), Site), Site);
        }

        public static InMemoryQuerySvc Load(string data)
        {
            // Data files are resolved against the test output directory.
            return new InMemoryQuerySvc(Path.Combine(AppContext.BaseDirectory, data));
        }
    }

    /// <summary>
    /// Wraps a client and records the calls made through it, and the last call's arguments.
    /// </summary>
    public class CallLog : DispatchProxy
    {
        public QuerySvcSoap Target;
        public readonly List<string> Calls = new List<string>();
        public object[] LastArgs;

        public static QuerySvcSoap Wrap(QuerySvcSoap target, out CallLog log)
        {
            // Create returns a proxy that implements QuerySvcSoap and sends every call to Invoke;
            // the cast gives access to the log fields.
            var proxy = Create<QuerySvcSoap, CallLog>();
            log = (CallLog)(object)proxy;
            log.Target = target;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            Calls.Add(targetMethod.Name);
            LastArgs = args;
            try
            {
                // Reflection wraps a throw from the target in TargetInvocationException, and
                // rethrowing the inner exception lets callers see the service's own exception
                // type.
                return targetMethod.Invoke(Target, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }
}
