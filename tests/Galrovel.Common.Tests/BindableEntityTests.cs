/*
 * Checks the bindable entity base classes and the list view of Galrovel.Common.BindableEntity.
 * Person, Team, Dog and Member are entities made through their static Create. They are used
 * through INotifyPropertyChanged, IEditableObject, dirty-state and association tracking, cloning,
 * and casts to and from PersonDto. Row is a plain class shown through ToView. Each entity test
 * calls ResetState where it needs a clean starting point, changes something, then asserts what the
 * base class reports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Remoting;
using Galrovel.Common.BindableEntity;
using Xunit;

namespace Galrovel.Common.Tests
{
    [Serializable]
    public class Person : BaseEntity<Person>
    {
        public string Name { get; set; }
        public int Age { get; set; }
    }

    [Serializable]
    public class Team : BaseEntity<Team>
    {
        /// <summary>
        /// Members starts as an empty list so that tests can add to it at once; additions to it are
        /// expected to show up as association changes.
        /// </summary>
        public Team() { Members = new List<Person>(); }
        public IList<Person> Members { get; set; }
        public Person Leader { get; set; }
    }

    [Serializable]
    public abstract class Animal<T> : BaseEntity<T> where T : Animal<T>
    {
        protected int legs;
        public int Legs { get { return legs; } set { legs = value; } }
    }

    [Serializable]
    public class Dog : Animal<Dog>
    {
    }

    public class PersonDto
    {
        public string Name { get; set; }
        public int Age { get; set; }
    }

    [Serializable]
    public class Member : BaseEntity<Member, PersonDto>
    {
        public string Name { get; set; }
        public int Age { get; set; }
    }

    /// <summary>
    /// Not an entity: this is what ToView wraps in the filter and sort tests.
    /// </summary>
    public class Row
    {
        public string Name { get; set; }
        public int Group { get; set; }
    }

    public class BindableEntityTests
    {
        [Fact]
        public void ProxyRaisesPropertyChangedAndTracksDirtyState()
        {
            var p = Person.Create();
            // A freshly created entity starts as New, and ResetState then makes it clean.
            Assert.Equal(DirtyState.New, p.DirtyState);
            p.ResetState();
            Assert.False(p.IsDirty);

            var changed = new List<string>();
            ((INotifyPropertyChanged)p).PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            p.Name = "Sara";

            Assert.Equal(new[] { "Name" }, changed);
            Assert.Equal(DirtyState.Modified, p.DirtyState);

            // Setting Age to the value it already holds after a reset raises no PropertyChanged
            // and leaves the entity clean.
            p.Age = 5;
            p.ResetState();
            changed.Clear();
            p.Age = 5;
            Assert.Empty(changed);
            Assert.False(p.IsDirty);
        }

        [Fact]
        public void ItemsAddedToAListPropertyAreReportedAsAssociationChanges()
        {
            var team = Team.Create();
            team.ResetState();
            var member = Person.Create();

            // Adding to Members makes the team dirty, with one Added change that names the list
            // and holds the item.
            team.Members.Add(member);

            Assert.True(team.IsDirty);
            var change = Assert.Single(team.GetDirtyAssociations());
            Assert.Equal("Members", change.AssociationName);
            Assert.Equal(AssociationChange.Added, change.Change);
            Assert.Same(member, change.Item);

            team.ResetState();
            Assert.False(team.IsDirty);
        }

        [Fact]
        public void ReplacingOrRemovingAnAddedItemIsReportedOnce()
        {
            var team = Team.Create();
            team.ResetState();
            var first = Person.Create();
            var second = Person.Create();

            team.Members.Add(first);
            // Replacing the added item still gives one Added change, now for second; removing it
            // afterwards leaves no change at all.
            team.Members[0] = second;
            Assert.Same(second, Assert.Single(team.GetDirtyAssociations()).Item);

            team.Members.RemoveAt(0);
            Assert.Empty(team.GetDirtyAssociations());
        }

        [Fact]
        public void AChangeInAHeldEntityMakesItsOwnerDirtyAndResettingTheOwnerResetsIt()
        {
            var team = Team.Create();
            team.Leader = Person.Create();
            // Resetting the team also resets its held leader, which was New from Create.
            team.ResetState();
            Assert.False(team.Leader.IsDirty);

            // A change inside the held entity makes its owner dirty and is reported as a change of
            // the Leader association.
            team.Leader.Name = "Sara";
            Assert.True(team.IsDirty);
            Assert.Equal("Leader", Assert.Single(team.GetAssociationChanges()).AssociationName);
        }

        [Fact]
        public void CancelEditRestoresValuesAndEndEditKeepsThem()
        {
            var p = Person.Create();
            p.Name = "before";
            var edit = (System.ComponentModel.IEditableObject)p;

            edit.BeginEdit();
            p.Name = "cancelled";
            // CancelEdit restores the value held at BeginEdit; EndEdit below keeps the edited one.
            edit.CancelEdit();
            Assert.Equal("before", p.Name);

            edit.BeginEdit();
            p.Name = "kept";
            edit.EndEdit();
            Assert.Equal("kept", p.Name);
        }

        [Fact]
        public void CloneCopiesValuesIntoANewEntity()
        {
            var p = Person.Create();
            p.Name = "Reza";
            p.Age = 40;

            var copy = p.Clone();

            // UnWrapBindable gives the underlying objects, so this checks that the copy is a
            // separate object beneath its wrapper.
            Assert.NotSame(Person.UnWrapBindable(p), Person.UnWrapBindable(copy));
            Assert.Equal("Reza", copy.Name);
            Assert.Equal(40, copy.Age);

            var dog = Dog.Create();
            dog.Legs = 4;
            Assert.Equal(4, dog.Clone().Legs);
        }

        [Fact]
        public void TranslationMapsBothWaysAndGivesACleanBindableEntity()
        {
            var member = (Member)(BaseEntity<Member, PersonDto>)new PersonDto { Name = "Nima", Age = 7 };

            Assert.True(RemotingServices.IsTransparentProxy(member));
            Assert.Equal("Nima", member.Name);
            Assert.Equal(7, member.Age);
            Assert.False(member.IsDirty);

            member.Age = 8;
            PersonDto back = member;
            Assert.Equal("Nima", back.Name);
            Assert.Equal(8, back.Age);
        }

        [Fact]
        public void ListViewFiltersByStringAndSortsByPriority()
        {
            var rows = new List<Row>
            {
                new Row { Name = "a", Group = 2 },
                new Row { Name = "b", Group = 1 },
                new Row { Name = "c", Group = 2 },
                new Row { Name = "d", Group = 3 },
            };
            var view = rows.ToView();
            var props = TypeDescriptor.GetProperties(typeof(Row));

            ((System.ComponentModel.IBindingListView)view).Filter = "Group <= 2";
            Assert.True(view.IsFiltered);
            // Group ascending, then Name descending: b (group 1) comes first, then c and a (group
            // 2), giving "bca".
            view.ApplySort(new ListSortDescriptionCollection(new[]
            {
                new ListSortDescription(props["Group"], ListSortDirection.Ascending),
                new ListSortDescription(props["Name"], ListSortDirection.Descending),
            }));
            Assert.Equal("bca", Names(view));

            // Removing both the filter and the sort brings back the list's own order, "abcd".
            view.RemoveFilter();
            view.RemoveSort();
            Assert.Equal("abcd", Names(view));
        }

        [Fact]
        public void AnItemSetInAFilteredUnsortedViewReplacesItInTheListToo()
        {
            var rows = new List<Row> { new Row { Name = "a", Group = 1 }, new Row { Name = "b", Group = 2 } };
            var view = rows.ToView();
            ((System.ComponentModel.IBindingListView)view).Filter = "Group >= 2";

            ((System.Collections.IList)view)[0] = new Row { Name = "e", Group = 2 };
            // The view's only row was b, so setting index 0 replaced b in rows as well and left a
            // untouched, giving "ae".
            Assert.Equal("e", Names(view));
            Assert.Equal("ae", string.Concat(rows.Select(o => o.Name)));
        }

        /// <summary>The rows as a bound grid reads them: through the list's indexer.</summary>
        private static string Names(System.Collections.IList view)
        {
            return string.Concat(Enumerable.Range(0, view.Count).Select(i => ((Row)view[i]).Name));
        }
    }
}
