using System;

namespace BrariRa.Models
{
    /// <summary>
    /// Application of a customer's credit to open documents.
    /// </summary>
    public class CustomerCreditApplication
    {
        public Guid ID { get; set; }
        public string DocID { get; set; }
        public DateTime DocDate { get; set; }
    }

    /// <summary>
    /// List form of CustomerCreditApplication.
    /// </summary>
    public class CustomerCreditApplicationFromList
    {
        public Guid ID { get; set; }
        public string DocID { get; set; }
        public DateTime DocDate { get; set; }
    }
}
