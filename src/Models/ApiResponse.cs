namespace BrariRa.Models
{
    /// <summary>
    /// The envelope of every API answer; data holds the payload as parsed JSON.
    /// </summary>
    public class ApiResponse
    {
        public bool success { get; set; }
        public string message { get; set; }
        public object data { get; set; }
    }
}
