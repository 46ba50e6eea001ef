/*
 * Checks the conversions and failure paths that listing and get rely on: FileMan dates and
 * booleans, the parts of a variable pointer, duplicate field mapping, replies that do not match
 * the requested fields, and the list of failed calls carried by QueryFaultException. The small
 * maps declared here exist only to cause those failures, and they are initialized through a
 * World's mediator just like the working maps.
 */
using System;
using System.Linq;
using Mdws2ORM.Exceptions;
using Mdws2ORM.Maps;
using Xunit;

namespace Mdws2ORM.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void FileManDatesConvertBothWays()
        {
            // The date part is year minus 1700, then month and day, so 311 + 1700 = 2011. The
            // fraction gives hours and minutes, so .1305 is 13:05.
            Assert.Equal(new DateTime(2011, 10, 31, 13, 5, 0), Converters.ToDateTime("3111031.1305"));
            Assert.Equal(new DateTime(2011, 10, 31), Converters.ToDateTime("3111031"));
            // Hour 24 is the midnight that ends the day.
            Assert.Equal(new DateTime(2011, 11, 1), Converters.ToDateTime("3111031.24"));
            // External date text is accepted as well as the internal form.
            Assert.Equal(new DateTime(2011, 10, 31, 13, 5, 0), Converters.ToDateTime("2011-10-31 13:05"));
            Assert.Throws<DataException>(() => Converters.ToDateTime("yesterday"));
            // Month 13 is out of range, so a value in the FileMan shape still fails with
            // DataException.
            Assert.Throws<DataException>(() => Converters.ToDateTime("3111341"));
            // An empty value throws ArgumentNullException instead of DataException.
            Assert.Throws<ArgumentNullException>(() => Converters.ToDateTime(""));

            // Zero minutes are dropped from the fraction, and a midnight time leaves no fraction
            // at all.
            Assert.Equal("3111031.13", Converters.ToInternalFormat(new DateTime(2011, 10, 31, 13, 0, 0)));
            Assert.Equal("3111030", Converters.ToInternalFormat(new DateTime(2011, 10, 30)));
        }

        [Fact]
        public void BooleansAndVariablePointerParts()
        {
            Assert.False(Converters.ToBool("0"));
            Assert.True(Converters.ToBool("1"));
            Assert.Throws<ArgumentNullException>(() => Converters.ToBool(""));

            // The ien comes before the first ";", and the pointed file's location follows it.
            Assert.Equal("456", Converters.GetVariablePointerValue("456;IN;DIC(36"));
            Assert.Equal("IN;DIC(36", Converters.GetVariablePointerType("456;IN;DIC(36"));
            // A value with no ";" part throws DataException.
            Assert.Throws<DataException>(() => Converters.GetVariablePointerValue("456"));
        }

        /// <summary>
        /// Maps field .01 twice, once as free text and once as a multiple.
        /// </summary>
        private class DuplicateMap : EntityMap<Person>
        {
            public override string File { get { return "200"; } }
            public override string Location { get { return "VA(200,"; } }
            public override Person NewEntity(string ien) { return new Person(); }

            protected override void MapFields()
            {
                MapFreeText(".01", (e, v) => e.Name = v);
                MapMultiple<Child>(".01", (e, v) => e.Children = v.ToList());
            }
        }

        [Fact]
        public void AFieldIsMappedOnce()
        {
            var world = new World();
            // Initialize throws ArgumentException when .01 is mapped the second time.
            Assert.Throws<ArgumentException>(() => new DuplicateMap().Initialize(world.Mediator));
        }

        [Fact]
        public void AReplyThatDoesNotFollowTheRequestedFieldsGivesDataException()
        {
            var world = new World();
            world.Persons.Initialize(world.Mediator);
            // An identifier adds an ID line after each entry's fields, which the general listing
            // does not expect.
            var identified = new ListParamBuilder().Identity("W X").Build();

            var ex = Assert.Throws<DataException>(() => world.Query.List(world.Persons, identified).ToList());

            // The reader expects each entry's ien before its fields, so an extra identifier line
            // leaves a .01 line where an ien should be. The message then ends with the query
            // description.
            Assert.StartsWith("Invalid input. Field ien 1 expected, but found .01", ex.Message);
            Assert.EndsWith("List Mdws2ORM.Tests.Person: File=200;FieldParam=@;.01;1;2;3;4;5;5.1;6;;Flags=IQ;Identity=W X;Index=#;Iens=;", ex.Message);
        }

        /// <summary>
        /// BrokenPersonMap uses this sub-file as its multiple 20, and listing it faults.
        /// </summary>
        private class BrokenChildMap : SubEntityMap<Child>
        {
            public override string File { get { return "200.99"; } }
            public override Child NewEntity(string ien) { return new Child(); }

            protected override void MapFields()
            {
                MapFreeText(".01", (e, v) => e.Name = v);
            }
        }

        private class BrokenPersonMap : EntityMap<Person>
        {
            public override string File { get { return "200"; } }
            public override string Location { get { return "VA(200,"; } }
            public override Person NewEntity(string ien) { return new Person(); }

            protected override void MapFields()
            {
                MapFreeText(".01", (e, v) => e.Name = v);
                MapMultiple("20", (e, v) => e.Children = v.ToList(), new BrokenChildMap());
            }
        }

        [Fact]
        public void EveryFailedCallIsRecordedInOrder()
        {
            var world = new World();
            var map = new BrokenPersonMap();
            map.Initialize(world.Mediator);

            var ex = Assert.Throws<QueryFaultException>(() => world.Query.Get(map, GetParamBuilder.DefaultParam, "1"));

            // After the first line of the message comes one line per failed call, innermost first.
            // The child listing under parent 1 (Iens=,1) failed, and so did the get of Person 1
            // that started it.
            var calls = ex.Message.Split('\n').Skip(1).ToArray();
            Assert.Equal(new[]
            {
                "List Mdws2ORM.Tests.Child: File=200.99;FieldParam=@;.01;;Flags=IQ;Index=#;Iens=,1;",
                "Get Mdws2ORM.Tests.Person: File=200;FieldParam=.01;;Flags=NI;Iens=1;"
            }, calls);
        }
    }
}
