/*
 * Stores image records in an in-memory SQLite database through the persistence provider and reads
 * them back with criteria queries. Each test opens its own in-memory database and prepares the
 * table for the type before inserting. The criteria API builds each query from member selectors.
 */
using System;
using System.Linq;
using Telviren.DataHandling.ORM.BasicTypes;
using Telviren.DataHandling.Queries;
using Telviren.DataHandling.SQLite;
using Xunit;

namespace Tests.Foundation
{
    public class DataHandlingTests
    {
        [Fact]
        public void PersistableIsStoredInSqliteAndFoundByCriteria()
        {
            using (var provider = new SQLitePersistenceProvider())
            {
                provider.OpenInMemory();
                provider.PrepareForType<PersistableImage>();
                provider.Insert(new PersistableImage { LocationId = 1, Offset = 10, Path = "a.jpg" });
                provider.Insert(new PersistableImage { LocationId = 2, Offset = 20, Path = "b.jpg" });

                // The Eq restriction on Path picks out the one record stored with "b.jpg".
                var found = provider.CreateCriteria<PersistableImage>()
                    .Add(Restrictions<PersistableImage>.Eq(x => x.Path, "b.jpg"))
                    .List().ToList();

                Assert.Single(found);
                Assert.Equal(2, found[0].LocationId);
                Assert.Equal(20, found[0].Offset);
                // A criteria with no restriction counts every stored row.
                Assert.Equal(2, provider.CreateCriteria<PersistableImage>().Count());
            }
        }

        [Fact]
        public void AnOrGroupInsideAnAndKeepsItsMeaning()
        {
            using (var provider = new SQLitePersistenceProvider())
            {
                provider.OpenInMemory();
                provider.PrepareForType<PersistableImage>();
                provider.Insert(new PersistableImage { LocationId = 1, Offset = 10, Path = "a.jpg" });
                provider.Insert(new PersistableImage { LocationId = 2, Offset = 20, Path = "b.jpg" });
                provider.Insert(new PersistableImage { LocationId = 3, Offset = 30, Path = "c.jpg" });

                var either = new Telviren.DataHandling.Queries.Criteria.Disjunction();
                either.Add(Restrictions<PersistableImage>.Eq(x => x.Path, "b.jpg"));
                either.Add(Restrictions<PersistableImage>.Eq(x => x.Path, "c.jpg"));
                // Criteria added one after another are joined by AND, so the query means (b or c)
                // and location 3. Without the brackets, AND would bind first and the query would
                // read b or (c and location 3), which would also return b.jpg.
                var found = provider.CreateCriteria<PersistableImage>()
                    .Add(either)
                    .Add(Restrictions<PersistableImage>.Eq(x => x.LocationId, 3))
                    .List().ToList();

                Assert.Equal(new[] { "c.jpg" }, found.Select(f => f.Path));
            }
        }

        [Fact]
        public void SelectorThatIsNoMemberIsRefused()
        {
            // The selector must be a plain member access. A computed expression such as x.Path +
            // "x" names no property, so the projection throws.
            Assert.Throws<ArgumentException>(() => Projections<PersistableImage>.Property(x => x.Path + "x"));
        }
    }
}
