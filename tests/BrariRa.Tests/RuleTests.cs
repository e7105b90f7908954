using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrariRa.Models;
using BrariRa.Repositories;
using Xunit;
using static BrariRa.Tests.StandIn;

namespace BrariRa.Tests
{
    /// <summary>
    /// The rules that every job rests on: the credential, the envelope, lookups, the print-queue
    /// filters and paging.
    /// </summary>
    [Collection(StandIn.Name)]
    public class RuleTests
    {
        [Fact]
        public async Task WrongPasswordThrowsTheStatus()
        {
            var repo = new AccountsRepository(Email, "not-the-password", Company, Role, AppID, Server);
            var e = await Assert.ThrowsAsync<ApplicationException>(() => repo.GetListAsync());
            Assert.Equal("Ha ocurrido un error Unauthorized", e.Message);
        }

        [Fact]
        public async Task EnvelopeWithSuccessFalseThrowsItsMessage()
        {
            var repo = new VendorsRepository(Email, Password, Company, Role, AppID, Server);
            var e = await Assert.ThrowsAsync<Exception>(() => repo.DeleteAsync(Guid.NewGuid()));
            Assert.Equal("Documento no existe", e.Message);
        }

        [Fact]
        public async Task LookupWithNoMatchThrows()
        {
            var repo = new CreditInvoicesRepository(Email, Password, Company, Role, AppID, Server);
            await AssertGone(() => repo.GetAsync(DocID: Unique("NONE")));
        }

        [Fact]
        public async Task PrintQueueFiltersByLocationAndInclusiveDates()
        {
            var repo = new CashReturnsRepository(Email, Password, Company, Role, AppID, Server);
            Guid here = Guid.NewGuid(), elsewhere = Guid.NewGuid();
            DateTime first = new DateTime(2023, 1, 10), middle = new DateTime(2023, 1, 20), last = new DateTime(2023, 1, 31);
            var ids = new[]
            {
                await repo.InsertAsync(new CashReturn { DocID = "first", DocDate = first, LocationID = here }),
                await repo.InsertAsync(new CashReturn { DocID = "middle", DocDate = middle, LocationID = here }),
                await repo.InsertAsync(new CashReturn { DocID = "last", DocDate = last, LocationID = here }),
                await repo.InsertAsync(new CashReturn { DocID = "elsewhere", DocDate = middle, LocationID = elsewhere })
            };
            // Three returns here fall on an early, a middle and the last day of a month, and a
            // fourth shares the middle day at another location. Both bounds are inclusive:
            // DateFrom middle keeps middle and last, DateTo middle keeps first and middle, and
            // after marking, from and to both set to middle give only middle. The expected order
            // is insertion order.
            Assert.Equal(new[] { "first", "middle", "last" },
                (await repo.GetUnPrintedListAsync(here)).Select(d => d.DocID));
            Assert.Equal(new[] { "middle", "last" },
                (await repo.GetUnPrintedListAsync(here, DateFrom: middle)).Select(d => d.DocID));
            Assert.Equal(new[] { "first", "middle" },
                (await repo.GetUnPrintedListAsync(here, DateTo: middle)).Select(d => d.DocID));
            await repo.MarkPrintedAsync(ids[1]);
            Assert.Equal(new[] { "middle" },
                (await repo.GetPrintedListAsync(here, middle, middle)).Select(d => d.DocID));
            foreach (var id in ids)
                await repo.DeleteAsync(id);
        }

        [Fact]
        public async Task SkipReachesTheSecondPage()
        {
            var repo = new SubsidiariesRepository(Email, Password, Company, Role, AppID, Server);
            var prefix = Unique("Page");
            var ids = new List<Guid>();
            for (var i = 0; i < 11; i++)
                ids.Add(await repo.InsertAsync(new Subsidiary { Name = prefix + i }));
            var firstPage = await repo.GetListAsync();
            var secondPage = await repo.GetListAsync(firstPage.Count);
            Assert.Contains(secondPage, s => s.ID == ids[10]);
            Assert.DoesNotContain(firstPage, s => s.ID == ids[10]);
            foreach (var id in ids)
                await repo.DeleteAsync(id);
        }
    }
}
