// The library in use, against the stand-in API (ServerEnum.Development):
// dotnet run --project example -- EMAIL PASSWORD
using System;
using System.Collections.Generic;
using BrariRa.Config;
using BrariRa.Models;
using BrariRa.Repositories;
using Newtonsoft.Json;

// Inserts one item, files two cash invoices that each sell two of it, marks the first unprinted
// invoice printed, then shows both print lists and a DocID lookup, each result as indented JSON
// through Show. Both repositories share the same credentials, company, role and one fresh appid.
if (args.Length != 2)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- EMAIL PASSWORD");
    return 1;
}
string email = args[0], password = args[1], company = "DemoCompany", role = "Admin";
var appid = Guid.NewGuid();
var items = new ItemsRepository(email, password, company, role, appid, ServerEnum.Development);
var invoices = new CashInvoicesRepository(email, password, company, role, appid, ServerEnum.Development);

var itemID = await items.InsertAsync(new Item { SKU = "SKU-001", Name = "Coffee 1kg" });
Show("Inserted item", await items.GetAsync(itemID));
foreach (var docID in new[] { "CI-0001", "CI-0002" })
{
    await invoices.InsertAsync(new CashInvoice
    {
        DocID = docID,
        DocDate = DateTime.Today,
        LocationID = Guid.NewGuid(),
        Items = new List<CashInvoice_Item>
        {
            new CashInvoice_Item { ItemID = itemID, ItemSKU = "SKU-001", Name = "Coffee 1kg", Quantity = 2, Price = 8.75m }
        }
    });
}
var unprinted = await invoices.GetUnPrintedListAsync();
Show("Unprinted", unprinted);
await invoices.MarkPrintedAsync(unprinted[0].ID);
Show("Printed after marking " + unprinted[0].DocID, await invoices.GetPrintedListAsync());
Show("Unprinted after marking " + unprinted[0].DocID, await invoices.GetUnPrintedListAsync());
Show("Looked up by DocID CI-0002", await invoices.GetAsync(DocID: "CI-0002"));
return 0;

static void Show(string title, object value)
{
    Console.WriteLine(title + ":");
    // Ignoring nulls keeps unset properties out of the printed JSON.
    Console.WriteLine(JsonConvert.SerializeObject(value, Formatting.Indented,
        new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
}
