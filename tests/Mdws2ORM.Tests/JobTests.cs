/*
 * Exercises the library end to end through World, which wires a PersonMap and its related maps, a
 * mediator, a cache and an EntityQuery over an InMemoryQuerySvc loaded from a data file. Each test
 * builds a fresh World and initializes the maps it needs through the mediator. It then lists or
 * gets entries with RunRpc or DDR params and checks the mapped entities field by field. Session's
 * static constructor fixes the query method once for the process, so every test shares RunRpc's
 * default flags, and DDR tests pass their own params. CallLog wraps the client where a test counts
 * calls or reads the arguments sent.
 */
using System;
using System.Linq;
using Mdws2ORM.Core;
using Mdws2ORM.Exceptions;
using Mdws2ORM.RpcQueries.Commands.Util;
using Mdws2ORM.SessionFactory;
using Mdws2ORM.SessionFactory.Concrete;
using Xunit;

namespace Mdws2ORM.Tests
{
    /// <summary>
    /// One test for each job of the library, run as a caller runs it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Entry 1 is checked the same way on every listing and get path, including the institution
        /// resolved through pointer field 5, so the RunRpc and DDR tests share one expectation.
        /// </summary>
        private static void AssertPerson1(Person p)
        {
            Assert.Equal("ALPHA,ONE", p.Name);
            Assert.Equal(new DateTime(1985, 3, 15, 8, 30, 0), p.Born);
            Assert.True(p.Active);
            Assert.Equal('F', p.Sex);
            Assert.Equal(42, p.Age);
            Assert.Equal("1", p.InstitutionIen);
            Assert.Equal("NORTH CAMPUS", p.Institution.Name);
        }

        [Fact]
        public void SessionSetUpChoosesTheQueryMethodOnceAndSetsTheDefaults()
        {
            // Reading Session.Factory runs Session's static constructor, which selects RunRpc, and
            // the factory's type shows that the choice took effect.
            Assert.IsType<RunRpcSessionFactory>(Session.Factory);
            Assert.Equal("IQ", ListParamBuilder.DefaultParam.Flags);
            Assert.Equal("NI", GetParamBuilder.DefaultParam.Flags);
            // The list field param starts with "@;" and ends each field number with ";", so fields
            // .01 and 2 give "@;.01;2;".
            Assert.Equal("@;.01;2;", Session.Factory.MakeFieldsParamFactory().MakeListFieldsParam(new[] { ".01", "2" }));
            // A second SetQueryMethods call throws because the method can be chosen only once per
            // process, which is why DDR tests pass DDR params instead of switching the method.
            Assert.Throws<InvalidOperationException>(() => SessionFactoryProvider.Instance.SetQueryMethods(QueryMethods.DDR));
        }

        [Fact]
        public void InitializeSortsTheFieldsAndBuildsTheQueryParams()
        {
            var world = new World();
            world.Persons.Initialize(world.Mediator);

            // Initialize sorts fields numerically rather than in declared order: PersonMap
            // declares 12 first, but it ends the get param, and 5.1 falls between 5 and 6.
            // Multiples 20 and 21 are left out of the param.
            Assert.Equal(".01;1;2;3;4;5;5.1;6;7;12;", world.Persons.GetQueryParam.FieldParam);
            // The list param drops the computed field 7 and the word-processing field 12. The next
            // assert shows they are fetched separately for listed entries.
            Assert.Equal("@;.01;1;2;3;4;5;5.1;6;", world.Persons.ListQueryParam.FieldParam);
            Assert.Equal(new[] { "7", "12" }, world.Persons.GetForListQueryParam.Fields);
            // Each of the two multiples gets its own map, kept in field order.
            Assert.Equal(new[] { "20", "21" }, world.Persons.MultipleFieldsMap.Select(m => m.Field));
            // The institution map that field 5 points to came from the repository, initialized.
            Assert.Equal(".01;99;", ((Maps.BaseEntityMap<Institution>)world.Repository.Maps[typeof(Institution)]).GetQueryParam.FieldParam);

            var alone = new World();
            // Without an Institution map in the repository, pointer field 5 has no target map, so
            // Initialize throws MdwsException.
            alone.Repository.Maps.Remove(typeof(Institution));
            Assert.Throws<MdwsException>(() => alone.Persons.Initialize(alone.Mediator));
        }

        [Fact]
        public void ListThroughRunRpc()
        {
            var world = new World();
            world.Persons.Initialize(world.Mediator);

            // List yields items that wrap each entity, and Select takes the mapped entity out of
            // each one.
            var persons = world.Query.List(world.Persons, ListParamBuilder.DefaultParam).Select(i => i.Entity).ToList();

            Assert.Equal(new[] { "1", "2", "10" }, persons.Select(p => p.Ien));
            AssertPerson1(persons[0]);
            // Entry 2 covers the false branch of the boolean conversion.
            Assert.False(persons[1].Active);
        }

        [Fact]
        public void ListThroughDdr()
        {
            var world = new World(new DdrSessionFactory());
            world.Persons.Initialize(world.Mediator);

            // DDR needs the "IQP" flags in Session.DdrList, because the defaults were set up for
            // RunRpc.
            var persons = world.Query.List(world.Persons, Session.DdrList).Select(i => i.Entity).ToList();

            Assert.Equal(new[] { "1", "2", "10" }, persons.Select(p => p.Ien));
            AssertPerson1(persons[0]);
            // The set-of-codes field 3 maps to a char, so entry 2 gives 'M'.
            Assert.Equal('M', persons[1].Sex);
        }

        [Fact]
        public void GetThroughRunRpc()
        {
            var world = new World();
            world.Persons.Initialize(world.Mediator);

            var person = world.Query.Get(world.Persons, GetParamBuilder.DefaultParam, "1");
            AssertPerson1(person);
            // The lines of word-processing field 12 are joined with "\n", with no trailing newline
            // on this path.
            Assert.Equal("First line\nSecond line", person.Notes);
            Assert.Equal("COMPUTED ONE", person.Computed);

            // An unknown ien makes Get return null, and GetNotNull also returns null while
            // ThrowExceptionWhenReferenceEntityNotFound is false.
            Assert.Null(world.Query.Get(world.Persons, GetParamBuilder.DefaultParam, "99"));
            Assert.Null(world.Query.GetNotNull(world.Persons, GetParamBuilder.DefaultParam, "99"));
            // Once the flag is set, GetNotNull throws EntryNotFoundException, and its message
            // names the file and the ien.
            world.Query.ThrowExceptionWhenReferenceEntityNotFound = true;
            var ex = Assert.Throws<EntryNotFoundException>(() => world.Query.GetNotNull(world.Persons, GetParamBuilder.DefaultParam, "99"));
            Assert.Contains("No entry was found in file 200 for ien 99", ex.Message);
        }

        [Fact]
        public void GetThroughDdrWithTheOrderTextFile()
        {
            var world = new World(new DdrSessionFactory());
            world.Persons.Initialize(world.Mediator);
            // OrderActionMap is a sub-file map that is not in the repository, so it is initialized
            // on its own.
            var orderActions = new OrderActionMap();
            orderActions.Initialize(world.Mediator);

            AssertPerson1(world.Query.Get(world.Persons, Session.DdrGet, "1"));
            Assert.Null(world.Query.Get(world.Persons, Session.DdrGet, "99"));
            // A sub-file entry is reached through a comma-separated ien path: entry 1 under parent
            // entry 5.
            var action = world.Query.Get(orderActions, Session.DdrGet, "1,5");
            // This DDR get of a word-processing field ends every line with "\n", the last line
            // included.
            Assert.Equal("Aspirin 81 mg tablet\nTake one daily\n", action.Text);
        }

        [Fact]
        public void SubFilesAreListedUnderTheirParent()
        {
            var world = new World();
            world.Persons.Initialize(world.Mediator);

            var person = world.Query.List(world.Persons, ListParamBuilder.DefaultParam).First().Entity;

            // The children come from multiple 20 and are linked back by ChildMap.SetParent, so
            // each one refers to the very Person instance that was listed.
            Assert.Equal(new[] { "CHILD A", "CHILD B" }, person.Children.Select(c => c.Name));
            Assert.All(person.Children, c => Assert.Same(person, c.Parent));
            // Multiple 21 goes through a string single map, so each sub-entry yields one string.
            Assert.Equal(new[] { "AL", "ALF" }, person.Aliases);
            // An entry with no sub-entries gets an empty list, not null.
            Assert.Empty(world.Query.List(world.Persons, ListParamBuilder.DefaultParam).Last().Entity.Children);
        }

        [Fact]
        public void PointersAreResolved()
        {
            var world = new World();
            world.Persons.Initialize(world.Mediator);

            var persons = world.Query.List(world.Persons, ListParamBuilder.DefaultParam).Select(i => i.Entity).ToList();

            Assert.Equal("SOUTH CAMPUS", persons[1].Institution.Name);
            // Field 5.1 points to file 4 through a single map over field 99, so StationIen holds
            // the pointer and Station holds field 99 of the entry it points to.
            Assert.Equal("2", persons[0].StationIen);
            Assert.Equal("502", persons[0].Station);
            // Variable pointer 6 branches on the file it points to. An Institution pointer is
            // fetched into VariableInstitution, while a WARD( pointer only fills WardIen and
            // leaves VariableInstitution null.
            Assert.Equal("2", persons[0].VariableIen);
            Assert.Equal("SOUTH CAMPUS", persons[0].VariableInstitution.Name);
            Assert.Equal("7", persons[1].WardIen);
            Assert.Null(persons[1].VariableInstitution);
        }

        [Fact]
        public void GetOnlyFieldsOfListedEntitiesComeByAGetPerEntry()
        {
            var world = new World();
            world.Persons.Initialize(world.Mediator);

            var person = world.Query.List(world.Persons, ListParamBuilder.DefaultParam).First().Entity;

            // Fields 7 and 12 are not part of the list param, yet the listed entity holds them,
            // because the listing makes a get for GetForListQueryParam's fields on each entry.
            Assert.Equal("First line\nSecond line", person.Notes);
            Assert.Equal("COMPUTED ONE", person.Computed);
        }

        [Fact]
        public void RoomBedAndClinicSlotListingsThroughRunRpc()
        {
            // Calls go through CallLog so that the arguments of the last call can be read back
            // afterwards.
            var world = new World(client: CallLog.Wrap(World.Load("data.txt"), out var log));
            var roomBeds = new RoomBedMap();
            roomBeds.Initialize(world.Mediator);
            var slots = new ClinicSlotMap();
            slots.Initialize(world.Mediator);
            // RoomBedMap and ClinicSlotMap expect the identity output in the reply, unlike
            // PersonMap, which fails on it in RuleTests.
            var identified = new ListParamBuilder().Identity("W X").Build();

            var beds = world.Query.List(roomBeds, identified).Select(i => i.Entity).ToList();
            // The second bed has no wards, so Wards stays null rather than an empty string.
            Assert.Equal(new[] { "WARD A", null }, beds.Select(b => b.Wards));
            Assert.Equal(new[] { "1", "0" }, beds.Select(b => b.OutOfService));

            // The third argument ",1" is the parent iens, so the slots of sub-file 44.001 are
            // listed under entry 1.
            var listed = world.Query.List(slots, identified, ",1").Select(i => i.Entity).ToList();
            Assert.Equal(Enumerable.Range(1, 11).Select(i => i.ToString()), listed.Select(s => s.Ien));
            Assert.All(listed, s => Assert.StartsWith("3110", s.Time));
            Assert.Equal("0811,0911", listed[10].Slots);
            // Slot 7, at index 6, has no slot value and keeps Slots null.
            Assert.Null(listed[6].Slots);
            // The identifier reads the slots of the clinic whose sub-file is listed.
            var identifier = ((string[])log.LastArgs[1])[9];
            // The identifier text carries clinic 1, taken from the ",1" parent iens.
            Assert.Contains("$D(^SC(1,\"S\",Y,1))", identifier);
            Assert.Contains("$O(^SC(1,\"S\",Y,1,I))", identifier);
        }

        [Fact]
        public void RoomBedAndClinicSlotListingsThroughDdr()
        {
            // DDR reads the identifier replies from its own data file.
            var world = new World(new DdrSessionFactory(), "ddr-identifiers.txt");
            var roomBeds = new RoomBedMap();
            roomBeds.Initialize(world.Mediator);
            var slots = new ClinicSlotMap();
            slots.Initialize(world.Mediator);
            // DDR listings need "IQP", so the flags are set explicitly next to the identity.
            var identified = new ListParamBuilder().Flags("IQP").Identity("W X").Build();

            var beds = world.Query.List(roomBeds, identified).Select(i => i.Entity).ToList();
            // Through DDR, two wards arrive joined by a comma.
            Assert.Equal(new[] { "WARD A,WARD B", null }, beds.Select(b => b.Wards));
            Assert.Equal("100-B", beds[1].Name);

            var listed = world.Query.List(slots, identified, ",1").Select(i => i.Entity).ToList();
            Assert.Equal(new[] { "0801,0901", null }, listed.Select(s => s.Slots));
            // Time is mapped as free text, so it keeps the internal date string with no
            // conversion.
            Assert.Equal("3110002.08", listed[1].Time);
        }

        [Fact]
        public void TheCacheKeepsRegisteredTypesOnly()
        {
            // The cache holds entries only for types registered with AddCacheForType.
            var cache = new Impl.Cache();
            var person = new Person();
            // For an unregistered type, Add returns false and stores nothing.
            Assert.False(cache.Add("1", person));
            Assert.Null(cache.Get<Person>("1"));

            cache.AddCacheForType(typeof(Person));
            Assert.Null(cache.Get<Person>("1"));
            Assert.True(cache.Add("1", person));
            Assert.Same(person, cache.Get<Person>("1"));

            // ResetCache empties the entries but keeps Person registered, so Add succeeds again.
            cache.ResetCache();
            Assert.Null(cache.Get<Person>("1"));
            Assert.True(cache.Add("1", person));
            cache.ResetCacheForType<Person>();
            Assert.Null(cache.Get<Person>("1"));

            // Once the type is removed, Add fails again and resetting that type throws
            // InvalidOperationException.
            cache.RemoveCacheForType(typeof(Person));
            Assert.False(cache.Add("1", person));
            Assert.Throws<InvalidOperationException>(() => cache.ResetCacheForType<Person>());
        }

        [Fact]
        public void ACachedEntityIsNotQueriedAgain()
        {
            var world = new World(client: CallLog.Wrap(World.Load("data.txt"), out var log));
            world.Persons.Initialize(world.Mediator);

            // World registers Person with the cache, so the second Get returns the same instance
            // and adds no client call.
            var first = world.Query.Get(world.Persons, GetParamBuilder.DefaultParam, "2");
            var calls = log.Calls.Count;
            Assert.Same(first, world.Query.Get(world.Persons, GetParamBuilder.DefaultParam, "2"));
            Assert.Equal(calls, log.Calls.Count);
        }

        [Fact]
        public void AServiceFaultBecomesQueryFaultExceptionWithTheFailedCalls()
        {
            var world = new World();
            // File 999 is not in the data, so the service answers with a fault.
            var missing = new PersonMap("999");
            missing.Initialize(world.Mediator);

            var ex = Assert.Throws<QueryFaultException>(() => world.Query.Get(missing, GetParamBuilder.DefaultParam, "1"));

            // The exception keeps the fault object, and its message ends with the failed query:
            // kind, entity type, file, field param, flags and iens.
            Assert.Equal("File 999 does not exist", ex.Fault.message);
            Assert.Contains("InnerMessage", ex.ToString());
            Assert.EndsWith("Get Mdws2ORM.Tests.Person: File=999;FieldParam=.01;1;2;3;4;5;5.1;6;7;12;;Flags=NI;Iens=1;", ex.Message);
        }

        [Fact]
        public void DdrRetriesFourTimesReconnectingBetween()
        {
            var world = new World(new DdrSessionFactory(), client: CallLog.Wrap(World.Load("data.txt"), out var log));
            var missing = new PersonMap("999");
            missing.Initialize(world.Mediator);

            // ToList forces the lazy listing, so the fault is raised inside Assert.Throws.
            var ex = Assert.Throws<QueryFaultException>(() => world.Query.List(missing, Session.DdrList).ToList());

            Assert.Equal("File 999 does not exist", ex.Fault.message);
            var reconnect = new[] { "disconnect", "visitSite" };
            // Four ddrLister attempts run with a disconnect and visitSite between each pair, and
            // after the fourth fault the exception is thrown.
            Assert.Equal(new[] { "ddrLister" }.Concat(reconnect).Concat(new[] { "ddrLister" }).Concat(reconnect)
                .Concat(new[] { "ddrLister" }).Concat(reconnect).Concat(new[] { "ddrLister" }), log.Calls);
        }

        [Fact]
        public void TheFinderCall()
        {
            var client = World.Load("data.txt");

            Assert.Equal("1^ALPHA,ONE\n", client.FIND_DIC("200", ".01", "ALPHA").results[0].text);
            // With flag "X", the same lookup returns the "-1^No data retrieved" line.
            Assert.Equal("-1^No data retrieved\n", client.FIND_DIC("200", ".01", "ALPHA", flags: "X").results[0].text);
        }

        [Fact]
        public void ListAndGetParamText()
        {
            // The text lists only the values that are set, and Index defaults to "#".
            Assert.Equal("Flags=IQ;Index=#;", ListParamBuilder.DefaultParam.ToString());
            // AppendFlags adds "P" to the default "IQ", while Flags on the next line replaces the
            // default.
            var built = new ListParamBuilder().From("A").Number("5").Screen("S").AppendFlags("P").Partial("B").Identity("W").Index("B").Build();
            Assert.Equal("From=A;Number=5;Screen=S;Flags=IQP;Partial=B;Identity=W;Index=B;", built.ToString());
            Assert.Equal("Flags=X;Index=#;", new ListParamBuilder().Flags("X").Build().ToString());

            // Flags, from, number and index come first, and the empty fifth value adds nothing to
            // the text. Number and MaximumHits read the same value.
            var fiveValues = new ListParam("IQ", "A", "999", "#", "");
            Assert.Equal("999", fiveValues.Number);
            Assert.Equal("999", fiveValues.MaximumHits);
            Assert.Equal("From=A;Number=999;Flags=IQ;Index=#;", fiveValues.ToString());

            Assert.Equal("Flags=NI;", GetParamBuilder.DefaultParam.ToString());
        }
    }
}
