using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrariRa.Models;
using BrariRa.Repositories;
using Xunit;
using static BrariRa.Tests.StandIn;

namespace BrariRa.Tests
{
    /// <summary>
    /// One test a job of shared/JOBS.md, each through its repository against the stand-in.
    /// </summary>
    [Collection(StandIn.Name)]
    public class JobTests
    {
        [Fact]
        public async Task LedgerAccounts()
        {
            var repo = new AccountsRepository(Email, Password, Company, Role, AppID, Server);
            // A Unique name avoids matching anything another test left in the shared store.
            var name = Unique("Cash");
            var id = await repo.InsertAsync(new Account { Name = name });
            Assert.Equal(name, (await repo.GetAsync(id)).Name);
            Assert.Contains(await repo.GetListAsync(), a => a.ID == id && a.Name == name);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task Currencies()
        {
            var repo = new CurrenciesRepository(Email, Password, Company, Role, AppID, Server);
            var id = await PostAsync("Currencies", new Currency { Name = "Peso", ExchangeRate = 58.25m });
            var currency = Assert.Single(await repo.GetListAsync(), c => c.ID == id.ToString());
            Assert.Equal("Peso", currency.Name);
            Assert.Equal(58.25m, currency.ExchangeRate);
        }

        [Fact]
        public async Task Customers()
        {
            var repo = new CustomersRepository(Email, Password, "Ventas & Cía #1", Role, AppID, Server);
            var name = Unique("Customer");
            var id = await repo.InsertAsync(new Customer { Name = name, EMail = name + "@example.com" });
            Assert.Equal(name, (await repo.GetAsync(id)).Name);
            Assert.Equal(id, (await repo.GetAsync(name: name)).ID);
            Assert.Equal(id, (await repo.GetAsync(email: name + "@example.com")).ID);
            Assert.Contains(await repo.GetListAsync(), c => c.ID == id && c.Name == name);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task Vendors()
        {
            var repo = new VendorsRepository(Email, Password, Company, Role, AppID, Server);
            var name = Unique("Vendor");
            var id = await repo.InsertAsync(new Vendor { Name = name, EMail = name + "@example.com" });
            Assert.Equal(name, (await repo.GetAsync(id)).Name);
            Assert.Equal(id, (await repo.GetAsync(name: name)).ID);
            Assert.Equal(id, (await repo.GetAsync(email: name + "@example.com")).ID);
            Assert.Contains(await repo.GetListAsync(), v => v.ID == id && v.Name == name);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task Items()
        {
            var repo = new ItemsRepository(Email, Password, Company, Role, AppID, Server);
            var sku = Unique("SKU");
            var id = await repo.InsertAsync(new Item { SKU = sku, Name = "Item " + sku, Cost = 12.50m });
            var item = await repo.GetAsync(id);
            Assert.Equal(sku, item.SKU);
            // Decimal equality ignores trailing zeros, so 12.50m equals a cost that comes back as
            // 12.5.
            Assert.Equal(12.50m, item.Cost);
            // The name and SKU lookups are checked against id.ToString(), while the list entries
            // are checked against the Guid itself.
            Assert.Equal(id.ToString(), (await repo.GetAsync(name: "Item " + sku)).ID);
            Assert.Equal(id.ToString(), (await repo.GetAsync(sku: sku)).ID);
            Assert.Contains(await repo.GetListAsync(), i => i.ID == id && i.SKU == sku && i.Cost == 12.50m);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task Services()
        {
            var repo = new ServicesRepository(Email, Password, Company, Role, AppID, Server);
            var sku = Unique("SRV");
            // ServicesRepository takes the same Item model as ItemsRepository; the checks mirror
            // the items job without a cost.
            var id = await repo.InsertAsync(new Item { SKU = sku, Name = "Service " + sku });
            Assert.Equal(sku, (await repo.GetAsync(id)).SKU);
            Assert.Equal(id.ToString(), (await repo.GetAsync(name: "Service " + sku)).ID);
            Assert.Equal(id.ToString(), (await repo.GetAsync(sku: sku)).ID);
            Assert.Contains(await repo.GetListAsync(), s => s.ID == id && s.SKU == sku);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task Subsidiaries()
        {
            var repo = new SubsidiariesRepository(Email, Password, Company, Role, AppID, Server);
            var name = Unique("Branch");
            var id = await repo.InsertAsync(new Subsidiary { Name = name });
            // Declaring the type rather than var makes the test stop compiling if GetAsync returns
            // something else; the emission-point job does the same.
            Subsidiary subsidiary = await repo.GetAsync(id);
            Assert.Equal(id, subsidiary.ID);
            Assert.Equal(name, subsidiary.Name);
            Assert.Contains(await repo.GetListAsync(), s => s.ID == id && s.Name == name);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task EmissionPoints()
        {
            var repo = new EmissionPointsRepository(Email, Password, Company, Role, AppID, Server);
            var name = Unique("Point");
            var id = await repo.InsertAsync(new EmissionPoint { Name = name });
            EmissionPoint point = await repo.GetAsync(id);
            Assert.Equal(id, point.ID);
            Assert.Equal(name, point.Name);
            Assert.Contains(await repo.GetListAsync(), p => p.ID == id && p.Name == name);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task CashInvoices()
        {
            var repo = new CashInvoicesRepository(Email, Password, Company, Role, AppID, Server);
            var docID = Unique("CI");
            var id = await repo.InsertAsync(new CashInvoice
            {
                DocID = docID,
                DocDate = new DateTime(2024, 3, 1),
                Items = new List<CashInvoice_Item> { new CashInvoice_Item { ItemSKU = "SKU-1", Quantity = 2, Price = 9.95m } }
            });
            Assert.Equal(docID, (await repo.GetAsync(id)).DocID);
            var found = await repo.GetAsync(DocID: docID);
            Assert.Equal(id, found.ID);
            // Assert.Single fails unless exactly one line comes back, and returns that line so its
            // price can be compared with the 9.95 that was sent.
            Assert.Equal(9.95m, Assert.Single(found.Items).Price);
            Assert.Contains(await repo.GetListAsync(), d => d.ID == id && d.DocID == docID);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task CashInvoicePrinting()
        {
            var repo = new CashInvoicesRepository(Email, Password, Company, Role, AppID, Server);
            // A document with no lines is enough to enter the print queue.
            var id = await repo.InsertAsync(new CashInvoice { DocID = Unique("CI"), DocDate = DateTime.Today });
            await AssertPrintQueue(id, d => d.ID, () => repo.GetUnPrintedListAsync(), () => repo.GetPrintedListAsync(), repo.MarkPrintedAsync);
            await repo.DeleteAsync(id);
        }

        [Fact]
        public async Task CashReturns()
        {
            var repo = new CashReturnsRepository(Email, Password, Company, Role, AppID, Server);
            var docID = Unique("CR");
            var id = await repo.InsertAsync(new CashReturn
            {
                DocID = docID,
                DocDate = new DateTime(2024, 3, 2),
                Items = new List<CashReturn_Item> { new CashReturn_Item { ItemSKU = "SKU-1", Quantity = 1, Price = 4.5m } }
            });
            Assert.Equal(docID, (await repo.GetAsync(id)).DocID);
            var found = await repo.GetAsync(DocID: docID);
            Assert.Equal(id, found.ID);
            Assert.Equal(4.5m, Assert.Single(found.Items).Price);
            Assert.Contains(await repo.GetListAsync(), d => d.ID == id && d.DocID == docID);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task CashReturnPrinting()
        {
            var repo = new CashReturnsRepository(Email, Password, Company, Role, AppID, Server);
            var id = await repo.InsertAsync(new CashReturn { DocID = Unique("CR"), DocDate = DateTime.Today });
            await AssertPrintQueue(id, d => d.ID, () => repo.GetUnPrintedListAsync(), () => repo.GetPrintedListAsync(), repo.MarkPrintedAsync);
            await repo.DeleteAsync(id);
        }

        [Fact]
        public async Task CreditInvoices()
        {
            var repo = new CreditInvoicesRepository(Email, Password, Company, Role, AppID, Server);
            var docID = Unique("FC");
            // Credit invoices, customer credit notes and the vendor documents are inserted with
            // only a DocID and a date.
            var id = await repo.InsertAsync(new CreditInvoice { DocID = docID, DocDate = new DateTime(2024, 3, 3) });
            Assert.Equal(docID, (await repo.GetAsync(id)).DocID);
            Assert.Equal(id, (await repo.GetAsync(DocID: docID)).ID);
            Assert.Contains(await repo.GetListAsync(), d => d.ID == id && d.DocID == docID);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task CreditInvoicePrinting()
        {
            var repo = new CreditInvoicesRepository(Email, Password, Company, Role, AppID, Server);
            var id = await repo.InsertAsync(new CreditInvoice { DocID = Unique("FC"), DocDate = DateTime.Today });
            await AssertPrintQueue(id, d => d.ID, () => repo.GetUnPrintedListAsync(), () => repo.GetPrintedListAsync(), repo.MarkPrintedAsync);
            await repo.DeleteAsync(id);
        }

        [Fact]
        public async Task CustomerCreditNotes()
        {
            var repo = new CustomerCreditNotesRepository(Email, Password, Company, Role, AppID, Server);
            var docID = Unique("NC");
            var id = await repo.InsertAsync(new CustomerCreditNote { DocID = docID, DocDate = new DateTime(2024, 3, 4) });
            Assert.Equal(docID, (await repo.GetAsync(id)).DocID);
            Assert.Equal(id, (await repo.GetAsync(DocID: docID)).ID);
            Assert.Contains(await repo.GetListAsync(), d => d.ID == id && d.DocID == docID);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task CustomerCreditNotePrinting()
        {
            var repo = new CustomerCreditNotesRepository(Email, Password, Company, Role, AppID, Server);
            var id = await repo.InsertAsync(new CustomerCreditNote { DocID = Unique("NC"), DocDate = DateTime.Today });
            await AssertPrintQueue(id, d => d.ID, () => repo.GetUnPrintedListAsync(), () => repo.GetPrintedListAsync(), repo.MarkPrintedAsync);
            await repo.DeleteAsync(id);
        }

        [Fact]
        public async Task CustomerCreditApplications()
        {
            var repo = new CustomerCreditApplicationsRepository(Email, Password, Company, Role, AppID, Server);
            var docID = Unique("AC");
            // Seeded through StandIn.PostAsync with the resource name as the path segment; the
            // repository then reads, looks up, lists and deletes it.
            var id = await PostAsync("CustomerCreditApplications", new CustomerCreditApplication { DocID = docID, DocDate = new DateTime(2024, 3, 5) });
            Assert.Equal(docID, (await repo.GetAsync(id)).DocID);
            Assert.Equal(id, (await repo.GetAsync(DocID: docID)).ID);
            Assert.Contains(await repo.GetListAsync(), d => d.ID == id && d.DocID == docID);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task VendorBills()
        {
            var repo = new VendorBillsRepository(Email, Password, Company, Role, AppID, Server);
            var docID = Unique("FP");
            var id = await repo.InsertAsync(new VendorBill { DocID = docID, DocDate = new DateTime(2024, 3, 6) });
            // The vendor jobs stop at lookups and deletion; neither one calls a list method.
            Assert.Equal(docID, (await repo.GetAsync(id)).DocID);
            Assert.Equal(id, (await repo.GetAsync(DocID: docID)).ID);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        [Fact]
        public async Task VendorCreditNotes()
        {
            var repo = new VendorCreditNotesRepository(Email, Password, Company, Role, AppID, Server);
            var docID = Unique("NP");
            var id = await repo.InsertAsync(new VendorCreditNote { DocID = docID, DocDate = new DateTime(2024, 3, 7) });
            Assert.Equal(docID, (await repo.GetAsync(id)).DocID);
            Assert.Equal(id, (await repo.GetAsync(DocID: docID)).ID);
            await repo.DeleteAsync(id);
            await AssertGone(() => repo.GetAsync(id));
        }

        /// <summary>
        /// A new document stands in the unprinted list and not the printed one, and after
        /// MarkPrinted the other way round.
        /// </summary>
        static async Task AssertPrintQueue<T>(Guid id, Func<T, Guid> idOf, Func<Task<List<T>>> unprinted,
            Func<Task<List<T>>> printed, Func<Guid, Task> markPrinted)
        {
            // T and idOf let one helper serve every repository, whose list entry types differ.
            // Both lists are read before marking, so a document that is already printed fails here
            // and the later checks prove a move.
            Assert.Contains(await unprinted(), d => idOf(d) == id);
            Assert.DoesNotContain(await printed(), d => idOf(d) == id);
            await markPrinted(id);
            Assert.Contains(await printed(), d => idOf(d) == id);
            // Reading the unprinted list last checks that the document left it and does not appear
            // in both lists.
            Assert.DoesNotContain(await unprinted(), d => idOf(d) == id);
        }
    }
}
