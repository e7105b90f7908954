/*
 * Defines two plain property holders for a credit sale invoice, the full document and its list
 * form, which carry the same four fields.
 */
using System;

namespace BrariRa.Models
{
    /// <summary>
    /// Credit sale invoice.
    /// </summary>
    public class CreditInvoice
    {
        public Guid ID { get; set; }
        public string DocID { get; set; }
        public DateTime DocDate { get; set; }
        /// <summary>
        /// Nullable, so an invoice with no location holds null rather than Guid.Empty.
        /// </summary>
        public Guid? LocationID { get; set; }
    }

    /// <summary>
    /// List form of CreditInvoice.
    /// </summary>
    public class CreditInvoiceFromList
    {
        public Guid ID { get; set; }
        public string DocID { get; set; }
        public DateTime DocDate { get; set; }
        public Guid? LocationID { get; set; }
    }
}
