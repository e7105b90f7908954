using System;

namespace BrariRa.Models
{
    /// <summary>
    /// Ledger account.
    /// </summary>
    public class Account
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
    }
}
