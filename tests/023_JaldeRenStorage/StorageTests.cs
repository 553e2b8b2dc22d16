using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JaldeRen.Storage.Database;
using JaldeRen.Storage.Database.Cashed;
using JaldeRen.Storage.Database.Silent;
using JaldeRen.Storage.Database.SqlCe;
using Xunit;

namespace Tests.Storage
{
    [DatabaseTable("CARD")]
    class Card
    {
        [DatabaseColumn("code", 20)] internal string Code { get; private set; }
        [DatabaseColumn("person", 40)] internal string Person { get; private set; }
        [DatabaseColumn("slot")] internal ushort Slot { get; private set; }
        public Card() { Code = Person = ""; }
        public Card(string code, string person, ushort slot) { Code = code; Person = person; Slot = slot; }
        public override int GetHashCode() => Code.GetHashCode();
        public override bool Equals(object obj) => obj is Card c && (c.Code, c.Person, c.Slot) == (Code, Person, Slot);
    }

    /// <summary>A record as the abc driver's are: no Equals of its own.</summary>
    [DatabaseTable("PLAIN_CARD")]
    class PlainCard
    {
        [DatabaseColumn("code", 20)] internal string Code { get; private set; }
        [DatabaseColumn("person", 40)] internal string Person { get; private set; }
        public PlainCard() { Code = Person = ""; }
        public PlainCard(string code, string person) { Code = code; Person = person; }
    }

    [DatabaseIndex("idx_code")]
    class CodeIndex
    {
        [DatabaseIndexingColumn("code")] internal string Code { get; private set; }
        public CodeIndex() { Code = ""; }
        public CodeIndex(string code) { Code = code; }
        public override int GetHashCode() => Code.GetHashCode();
        public override bool Equals(object obj) => obj is CodeIndex other && other.Code == Code;
    }

    public class StorageTests
    {
        /// <summary>The stack the abc driver builds: silent over cached over the database file.</summary>
        static SilentDatabase open(string file, List<Exception> errors)
        {
            var db = new SilentDatabase(new CachedDatabase(new SqlCeDatabase("Data Source = " + file), true), true);
            db.Exception += (s, e) => errors.Add(e.Exception);
            db.Create();
            return db;
        }

        [Fact]
        public void RowsLiveInTheFileAndIndexFindsThem()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "_intellect.sdf");
            var errors = new List<Exception>();
            try
            {
                using (var db = open(file, errors))
                using (var connection = db.CreateConnection())
                {
                    connection.Open();
                    connection.CreateTable<Card>();
                    var cards = connection.GetTable<Card>();
                    cards.CreateIndex<CodeIndex>();
                    Assert.True(cards.Add(new Card("100", "Ann", 1)));
                    Assert.True(cards.Add(new Card("200", "Bob", 2)));
                    Assert.False(cards.Add(new Card("100", "Eve", 3)));
                    Assert.Equal("Ann", cards.UpdateByIndex(new CodeIndex("100"), c => new Card(c.Code, "Ann Lee", 4)).Person);
                    Assert.Equal("Bob", cards.RemoveByIndex(new CodeIndex("200")).Person);
                }
                Assert.True(File.Exists(file));

                // a second start over the same file: the table keeps its rows, the cache is filled from them
                using (var db = open(file, errors))
                using (var connection = db.CreateConnection())
                {
                    connection.Open();
                    connection.CreateTable<Card>();
                    var cards = connection.GetTable<Card>();
                    cards.CreateIndex<CodeIndex>();
                    var ann = cards.FindByIndex(new CodeIndex("100"));
                    Assert.Equal(("Ann Lee", (ushort)4), (ann.Person, ann.Slot));
                    Assert.Null(cards.FindByIndex(new CodeIndex("200")));
                    Assert.Single(cards.GetAll());
                    cards.RemoveAll();
                    Assert.Empty(cards.GetAll());
                }
                Assert.Empty(errors);
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void RecordsWithoutTheirOwnEqualsAreUpdatedAndRemoved()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "_intellect.sdf");
            var errors = new List<Exception>();
            try
            {
                using (var db = open(file, errors))
                using (var connection = db.CreateConnection())
                {
                    connection.Open();
                    connection.CreateTable<PlainCard>();
                    var cards = connection.GetTable<PlainCard>();
                    cards.CreateIndex<CodeIndex>();
                    Assert.True(cards.Add(new PlainCard("100", "Ann")));
                    Assert.Equal("Ann", cards.UpdateByIndex(new CodeIndex("100"), c => new PlainCard(c.Code, "Ann Lee")).Person);
                    Assert.Equal("Ann Lee", cards.RemoveByIndex(new CodeIndex("100")).Person);
                    Assert.Empty(cards.GetAll());
                }
                Assert.Empty(errors);
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void SilentModeReportsInsteadOfThrowing()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "_device.sdf");
            var errors = new List<Exception>();
            try
            {
                using (var db = open(file, errors))
                using (var connection = db.CreateConnection())
                {
                    connection.Open();
                    connection.CreateTable<Card>();
                    connection.CreateTable<Card>();
                    connection.GetTable<Card>().FindByIndex(new CodeIndex("1"));
                }
                Assert.Equal(2, errors.Count);
                Assert.All(errors, e => Assert.IsType<ArgumentException>(e));
            }
            finally { File.Delete(file); }
        }
    }
}
