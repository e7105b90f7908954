/*
 * Defines a full project record, a list form with the same scalar fields but no collections, and
 * the shape of a file attached to a project. All three are plain data. The only initial value is
 * the Files list on Project.
 */
using System;
using System.Collections.Generic;

namespace BrariRa.Models
{
    public class Project
    {
        public Guid ID { get; set; }
        public object SubsidiaryID { get; set; }
        public string Name { get; set; }
        public object Notes { get; set; }
        public string RelationshipID { get; set; }
        public string Manager { get; set; }
        /// <summary>
        /// BeginDate and EndDate are object rather than DateTime, so any value, including text, can
        /// be stored, and it must be converted before any date arithmetic.
        /// </summary>
        public object BeginDate { get; set; }
        public object EndDate { get; set; }
        public object PO { get; set; }
        public object JobClassID { get; set; }
        public int Status { get; set; }
        public object CurrencyID { get; set; }
        public string CustomerName { get; set; }
        public string CustomerAndName { get; set; }
        public List<object> Budget { get; set; }
        public List<object> Tasks { get; set; }
        public List<object> Items { get; set; }
        public List<object> Activities { get; set; }
        public List<object> CustomFields { get; set; }
        /// <summary>
        /// Files is a public field, not a property, and starts as an empty list, so it is never
        /// null on a new Project, unlike Budget or Tasks. Code that reflects over properties alone
        /// will not see it.
        /// </summary>
        public List<Project_File> Files = new List<Project_File>();
    }

    public class ProjectFromList
    {
        public Guid ID { get; set; }
        public object SubsidiaryID { get; set; }
        public string Name { get; set; }
        public object Notes { get; set; }
        public string RelationshipID { get; set; }
        public string Manager { get; set; }
        public object BeginDate { get; set; }
        public object EndDate { get; set; }
        public object PO { get; set; }
        public object JobClassID { get; set; }
        public int Status { get; set; }
        public object CurrencyID { get; set; }
        public string CustomerName { get; set; }
        public string CustomerAndName { get; set; }
    }

    /// <summary>
    /// File attached to a project.
    /// </summary>
    public class Project_File
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
    }
}
