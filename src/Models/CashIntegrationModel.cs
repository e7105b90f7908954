/*
 * Plain data classes describe cash sale and cash return documents. Each document has a full form
 * whose child lists hang off the header, and a list form that carries only the four header fields.
 * The line, applied-document and payment shapes fill those lists. No class has a constructor or
 * logic, so every list property stays null until something assigns it. Nothing keeps the full and
 * list forms, or the sale and return line shapes, in step.
 */
using System;
using System.Collections.Generic;

namespace BrariRa.Models
{
    /// <summary>
    /// Cash sale document with its lines, applied documents and payments.
    /// </summary>
    public class CashInvoice
    {
        /// <summary>
        /// Guid is a value type, so an unset ID reads as Guid.Empty rather than null, unlike the
        /// nullable LocationID below.
        /// </summary>
        public Guid ID { get; set; }
        public string DocID { get; set; }
        public DateTime DocDate { get; set; }
        public Guid? LocationID { get; set; }
        /// <summary>
        /// Items, AppliedDocs and PaymentMethods are null until assigned, so code that loops over
        /// them must check for null first.
        /// </summary>
        public List<CashInvoice_Item> Items { get; set; }
        public List<CashInvoice_Applied_Doc> AppliedDocs { get; set; }
        public List<CashInvoice_PaymentMethods> PaymentMethods { get; set; }
    }
    /// <summary>
    /// List form of CashInvoice, without its child lists.
    /// </summary>
    public class CashInvoiceFromList
    {
        public Guid ID { get; set; }
        public string DocID { get; set; }
        public DateTime DocDate { get; set; }
        public Guid? LocationID { get; set; }
    }
    /// <summary>
    /// Cash return document with its lines.
    /// </summary>
    public class CashReturn
    {
        public Guid ID { get; set; }
        public string DocID { get; set; }
        public DateTime DocDate { get; set; }
        public Guid? LocationID { get; set; }
        public List<CashReturn_Item> Items { get; set; }
    }
    /// <summary>
    /// List form of CashReturn, without its lines.
    /// </summary>
    public class CashReturnFromList
    {
        public Guid ID { get; set; }
        public string DocID { get; set; }
        public DateTime DocDate { get; set; }
        public Guid? LocationID { get; set; }
    }
    /// <summary>
    /// This class has the same fields as CashReturn_Item, and a change to one shape is not carried
    /// to the other.
    /// </summary>
    public class CashInvoice_Item
    {
        public Guid? ItemID { get; set; }
        public string ItemSKU { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Quantity, Price and the percent fields are decimals, so a value such as 0.1 is stored
        /// exactly; no line total is computed here.
        /// </summary>
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public Guid? UOMID { get; set; }
        public string UOMName { get; set; }
        public decimal DiscountPercent { get; set; }
        public Guid? TaxScheduleID { get; set; }
        public decimal TaxPercent { get; set; }
        public string TaxScheduleName { get; set; }
    }
    public class CashInvoice_Applied_Doc
    {
        public Guid ID { get; set; }
        public Guid? SubsidiaryID { get; set; }
        public string DocID { get; set; }
        public string DocType { get; set; }
        public DateTime DocDate { get; set; }
    }
    public class CashInvoice_PaymentMethods
    {
        public Guid ID { get; set; }
        /// <summary>
        /// RowOrder is a separate number, not the list index, so reordering the PaymentMethods list
        /// does not update it.
        /// </summary>
        public int RowOrder { get; set; }
        public Guid PaymentMethodID { get; set; }
        public decimal Amount { get; set; }
        public string Reference { get; set; }
        public string PaymentMethodName { get; set; }
    }
    public class CashReturn_Item
    {
        public Guid? ItemID { get; set; }
        public string ItemSKU { get; set; }
        public string Name { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public Guid? UOMID { get; set; }
        public string UOMName { get; set; }
        public decimal DiscountPercent { get; set; }
        public Guid? TaxScheduleID { get; set; }
        public decimal TaxPercent { get; set; }
        public string TaxScheduleName { get; set; }
    }
}
