/*
 * Holds a payment method's Guid ID, which has the same type as
 * CashInvoice_PaymentMethods.PaymentMethodID.
 */
using System;

namespace BrariRa.Models
{
    public class PaymentMethod
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
    }
}
