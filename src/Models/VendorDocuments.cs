using System;

namespace BrariRa.Models
{
    /// <summary>
    /// Bill received from a vendor.
    /// </summary>
    public class VendorBill
    {
        public Guid ID { get; set; }
        public string DocID { get; set; }
        public DateTime DocDate { get; set; }
    }

    /// <summary>
    /// Credit note received from a vendor.
    /// </summary>
    public class VendorCreditNote
    {
        public Guid ID { get; set; }
        public string DocID { get; set; }
        public DateTime DocDate { get; set; }
    }
}
