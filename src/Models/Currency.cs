namespace BrariRa.Models
{
    /// <summary>
    /// ID is a string, not a Guid as in most models here.
    /// </summary>
    public class Currency
    {
        public string ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// ExchangeRate is a decimal, so a fractional rate such as 58.25 is held exactly.
        /// </summary>
        public decimal ExchangeRate { get; set; }
        public object Notes { get; set; }
        public object Sign { get; set; }
        public object Fraction { get; set; }
        public object ARAccountID { get; set; }
        public object APAccountID { get; set; }
        public object EmployeeAPAccountID { get; set; }
        public bool IsFunctionalCurrency { get; set; }
    }
}
