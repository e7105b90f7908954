/*
 * Holds a location's Guid ID and name; the notes and subsidiary fields are untyped objects.
 */
using System;

namespace BrariRa.Models
{
    public class Location
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public object Notes { get; set; }
        public object SubsidiaryID { get; set; }
        public object SubsidiaryName { get; set; }
    }
}
