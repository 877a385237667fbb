/*
 * Checks EnhancedObservable, the console's list type, on an in-memory store with no server. The
 * store's 250 rows are filtered to Group 1, which leaves the 125 odd ids. The tests cover a first
 * load of 100 rows with Expand loading the rest, order and filters, and Add, Remove and Replace
 * matched by the Id key.
 */
using System.Collections.Specialized;
using System.Linq;
using GALROVEL.Utility.Collections;
using Xunit;

namespace HSMControlApplication.Tests
{
    /// <summary>The rules of the console's lists: pages, order, and changes matched by key.</summary>
    public class EnhancedObservableTests
    {
        public class Row
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public int Group { get; set; }
        }

        /// <summary>
        /// Group is i % 2, so Group 1 holds the odd ids 1 to 249, which is 125 rows.
        /// </summary>
        private static readonly Row[] Store = Enumerable.Range(1, 250).Select(i => new Row { Id = i, Name = "n" + i, Group = i % 2 }).ToArray();

        private static EnhancedObservable<Row> List(bool showOnlyFromUi, DisplayInfo.OrderByInfo order = null)
        {
            // The list is keyed by Id, with a Name column and an Id column; the optional order
            // applies to Name.
            return new EnhancedObservable<Row>(Store.AsQueryable().Where(o => o.Group == 1), new[] { typeof(Row).GetProperty("Id") },
                new[] { new DisplayInfo(10) { DataMember = "Name", OrderByInfos = order }, new DisplayInfo(10) { DataMember = "Id" } }, showOnlyFromUi);
        }

        [Fact]
        public void LoadsPagesInOrder()
        {
            var byKey = List(false);
            Assert.Equal(125, byKey.TotalCount);
            // The first load holds 100 rows (ids 1 to 199), and Expand brings all 125.
            Assert.Equal(Enumerable.Range(0, 100).Select(i => 2 * i + 1), byKey.Select(o => o.Id));
            byKey.Expand();
            Assert.Equal(Enumerable.Range(0, 125).Select(i => 2 * i + 1), byKey.Select(o => o.Id));

            var byName = List(false, new DisplayInfo.OrderByInfo { AscOrDesc = false, Position = 0 });
            // Names sort as strings in descending order, so "n99" and "n97" come before "n249",
            // since '9' is greater than '2'.
            Assert.Equal(new[] { "n99", "n97" }, byName.Take(2).Select(o => o.Name));
            // Filtering on Id < 10 leaves 1, 3, 5, 7 and 9, shown by name as n9 down to n1.
            byName.ApplyFilter((System.Linq.Expressions.Expression<System.Func<Row, bool>>)(o => o.Id < 10));
            Assert.Equal(5, byName.TotalCount);
            Assert.Equal(new[] { 9, 7, 5, 3, 1 }, byName.Select(o => o.Id));
        }

        [Fact]
        public void TakesNotifiedChangesByKey()
        {
            var list = List(false);
            NotifyCollectionChangedAction? last = null;
            list.CollectionChanged += (s, e) => last = e.Action;

            // The row is matched by key alone, so a new Row with only Id 3 removes the loaded one.
            list.Remove(new Row { Id = 3 });
            Assert.Equal(NotifyCollectionChangedAction.Remove, last);
            Assert.DoesNotContain(list, o => o.Id == 3);
            list.Add(new Row { Id = 3 });              // only the key is known: the row is read from the query
            Assert.Equal("n3", list.Single(o => o.Id == 3).Name);
            last = null;
            list.Add(new Row { Id = 4 });              // outside the query: not shown
            Assert.Null(last);

            // Replace takes the new row's values for the row with the same key.
            list.Replace(new Row { Id = 5 }, new Row { Id = 5, Name = "renamed", Group = 1 });
            Assert.Equal("renamed", list.Single(o => o.Id == 5).Name);
            // The converter returns null for a row of Group 0, so the next Replace drops the row;
            // this takes the count from 125 to 124.
            list.TypeConvertor = (o, t) => ((Row)o).Group == 1 ? o : null;
            list.Replace(new Row { Id = 5 }, new Row { Id = 5, Name = "moved", Group = 0 });
            Assert.DoesNotContain(list, o => o.Id == 5);
            Assert.Equal(124, list.TotalCount);
        }

        [Fact]
        public void ShowsNoNotifiedNewRowWhenOnlyTheUserLoads()
        {
            var list = List(true);
            list.Remove(new Row { Id = 1 });
            list.Add(new Row { Id = 1 });
            Assert.DoesNotContain(list, o => o.Id == 1);
            // TotalCount stays 125 after the remove and the add, while the row stays hidden until
            // Refresh reloads the list.
            Assert.Equal(125, list.TotalCount);
            list.Refresh();
            Assert.Contains(list, o => o.Id == 1);
        }

        [Fact]
        public void ExpandAfterAnAddedRowShowsEachRowOnce()
        {
            // A copy of the store is used, so the shared Store keeps its 250 rows.
            var store = Store.ToList();
            var list = new EnhancedObservable<Row>(store.AsQueryable().Where(o => o.Group == 1), new[] { typeof(Row).GetProperty("Id") },
                new[] { new DisplayInfo(10) { DataMember = "Id" } }, false);
            store.Add(new Row { Id = 251, Name = "n251", Group = 1 });
            list.Add(new Row { Id = 251 });            // shown at once, though it sorts past the loaded page
            list.Expand();
            // The odd ids 1 to 251 (126 rows) must each appear once; they are sorted first,
            // because the added row may sit out of order.
            Assert.Equal(Enumerable.Range(0, 126).Select(i => 2 * i + 1), list.Select(o => o.Id).OrderBy(o => o));
        }
    }
}
