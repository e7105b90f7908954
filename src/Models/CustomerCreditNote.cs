using System;

namespace BrariRa.Models
{
    /// <summary>
    /// Credit note issued to a customer.
    /// </summary>
    public class CustomerCreditNote
    {
        public Guid ID { get; set; }
        public string DocID { get; set; }
        public DateTime DocDate { get; set; }
        public Guid? LocationID { get; set; }
    }

    /// <summary>
    /// List form of CustomerCreditNote.
    /// </summary>
    public class CustomerCreditNoteFromList
    {
        public Guid ID { get; set; }
        public string DocID { get; set; }
        public DateTime DocDate { get; set; }
        public Guid? LocationID { get; set; }
    }
}
