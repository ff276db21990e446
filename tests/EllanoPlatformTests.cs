/*
 * Exercises the tenant data layer end to end. Rows are written through the resolved IRepository,
 * then read back with SelectRequest filters built from Exp, inside and outside transactions, and
 * paged through a manager. Every test saves its rows under a fresh GUID tag and filters on it, so
 * rows left by other tests or earlier runs never reach the assertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellano.Data;
using Ellano.Data.Expressions;
using Ellano.Dependency;
using Ellano.Platform.Data;
using Ellano.Security.Principal;
using Tests.EllanoPlatform;
using UnitTests.Core;
using Xunit;

namespace Tests
{
    public class EllanoPlatformTests : BaseUnitTest
    {
        private readonly AppIdentity _identity;

        public EllanoPlatformTests()
        {
            // The test data must exist before the identity is taken, and every request in the
            // class is built from that one identity.
            EllanoTestData.Ensure();
            _identity = GetAdminIdentity(null);
        }

        /// <summary>
        /// Each call makes a new request, so each save runs on its own. The transaction test
        /// instead keeps one request, so that its saves join the transaction.
        /// </summary>
        private ActionRequest Action()
        {
            return new ActionRequest { Identity = _identity };
        }

        private TestItem SaveItem(ActionRequest request, string tag, string name, int quantity)
        {
            // __IsNewEntity makes Save insert, and the returned entity carries the __Id it was
            // given.
            var item = new TestItem { __IsNewEntity = true, Tag = tag, Name = name, Quantity = quantity };
            return DependencyConfig.Resolve<IRepository>().Save(request, item).Result;
        }

        [Fact]
        public void Exp_renders_values_as_parameters_and_selects_the_matching_rows()
        {
            var tag = Guid.NewGuid().ToString();
            // The second name holds a quote and SQL text, so the test can show that values travel
            // as parameters and come back unchanged.
            foreach (var (name, quantity) in new[] { ("a", 1), ("b'; drop table x; --", 2), ("c", 3), ("d", 4) })
            {
                SaveItem(Action(), tag, name, quantity);
            }
            var request = SelectRequest.FromRequest(Action());
            // Filter() is null on a fresh request: & takes it as no filter.
            request.Filter(request.Filter() & Exp.Eq("Tag", tag) & Exp.In("Quantity", new long[] { 1, 2, 3 }) & !Exp.Eq("Name", "c") & !Exp.Eq("Name", null));

            // ToSql appends each bound value to this list in filter order. The null comparison is
            // written as an is-null test and adds no parameter, so the list is tag, 1, 2, 3, "c".
            var parameters = new List<Parameter>();
            var sql = request.Filter().ToSql(parameters, null);
            var names = DependencyConfig.Resolve<IRepository>().GetList<TestItem>(request).Select(i => i.Name).OrderBy(n => n);

            Assert.DoesNotContain(tag, sql);
            Assert.Contains("\"name\" is null", sql);
            Assert.Equal(new object[] { tag, 1L, 2L, 3L, "c" }, parameters.Select(p => p.Value));
            // Of quantities 1 to 4, d fails the In test and c fails the Name test. That leaves a
            // and the quoted name, sorted by OrderBy.
            Assert.Equal(new[] { "a", "b'; drop table x; --" }, names);
        }

        [Fact]
        public void Repository_saves_gets_and_lists_an_entity_on_the_tenant_database()
        {
            var repository = DependencyConfig.Resolve<IRepository>();
            var tag = Guid.NewGuid().ToString();
            var saved = SaveItem(Action(), tag, "first", 5);
            // Saving the same entity again, now with an __Id, updates it rather than inserting, so
            // the tag list below holds one row and not two.
            saved.Quantity = 6;
            var updated = repository.Save(Action(), saved);

            var request = SelectRequest.FromRequest(Action());
            var read = repository.Get<TestItem>(request, saved.__Id);
            // The filter is set after Get, so Get looks up by key alone and only GetList is
            // narrowed to the tag.
            request.Filter(Exp.Eq("Tag", tag));

            Assert.Equal(ResponseStatus.Success, updated.Status);
            Assert.True(saved.__Id > 0);
            // ItemId reads back the same key as __Id, and createddate is filled in by the save.
            Assert.Equal(saved.__Id, read.ItemId);
            Assert.Equal(6, read.Quantity);
            Assert.NotEqual(DateTime.MinValue, read.createddate);
            Assert.Single(repository.GetList<TestItem>(request));
        }

        [Fact]
        public void NsDbRepository_gives_a_new_text_key_and_reads_it_back()
        {
            var repository = DependencyConfig.Resolve<IRepository>("NsDbRepository");
            // An empty __Id on a new entity lets this repository assign the key, and the saved
            // copy holds it.
            var saved = repository.Save(Action(), new TestNote { __Id = "", __IsNewEntity = true, Body = "note" }).Result;

            var read = repository.Get<TestNote>(SelectRequest.FromRequest(Action()), saved.__Id);

            // The assigned text key is 32 characters long.
            Assert.Equal(32, saved.__Id.Length);
            Assert.Equal("note", read.Body);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void A_transaction_keeps_its_rows_only_when_committed(bool commit)
        {
            var request = Action();
            TestItem item;
            using (var transaction = request.BeginTransaction())
            {
                // Save is given the same request, so the row is written inside this transaction.
                item = SaveItem(request, Guid.NewGuid().ToString(), "in transaction", 1);
                using (var inner = request.BeginTransaction())
                {
                    // A second BeginTransaction on a request that is already in a transaction
                    // joins it. StartedLocal is false, so disposing inner leaves the outer
                    // transaction open.
                    Assert.False(inner.StartedLocal);
                }
                // Without CommitTransaction, disposing the outer transaction leaves no row behind.
                if (commit)
                {
                    request.CommitTransaction();
                }
            }

            // The row is read through a new request outside the transaction, so only a committed
            // row is found.
            var read = DependencyConfig.Resolve<IRepository>().Get<TestItem>(SelectRequest.FromRequest(Action()), item.__Id);

            Assert.Equal(commit, read != null);
        }

        [Fact]
        public void GetList_pages_and_counts_every_match()
        {
            var tag = Guid.NewGuid().ToString();
            for (var i = 0; i < 3; i++)
            {
                SaveItem(Action(), tag, "item" + i, i);
            }
            var request = SelectRequest.FromRequest(Action());
            request.Filter(Exp.Eq("Tag", tag));
            request.SetPaging(1, 2);

            // With paging (1, 2) over three matches, one row comes back, while TotalRecords still
            // counts all three.
            var response = new TestItemManager().List(request);

            Assert.Single(response.Result);
            Assert.Equal(3, response.TotalRecords);
        }
    }
}
