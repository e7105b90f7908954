/*
 * Describes a full item record as a flat set of settable properties, with no constructors or
 * logic. Many fields are typed object, so they accept any value and give no compile-time type. The
 * trailing lists are also untyped and stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace BrariRa.Models
{
    public class Item
    {
        /// <summary>
        /// ID is a string here but a Guid in ItemFromList, so moving a value between the two needs
        /// parsing or formatting.
        /// </summary>
        public string ID { get; set; }
        public string SKU { get; set; }
        public string Name { get; set; }
        public object SalesDescription { get; set; }
        public object PurchaseDescription { get; set; }
        public string ItemType { get; set; }
        public object BarCode { get; set; }
        public object ItemClassID { get; set; }
        /// <summary>
        /// The UOM identifiers are strings, not Guids, so no format is checked when they are
        /// assigned.
        /// </summary>
        public string UOMPlanID { get; set; }
        public string PurchaseUOMID { get; set; }
        public string SalesUOMID { get; set; }
        public string ReportUOMID { get; set; }
        public object ReportUOMName { get; set; }
        /// <summary>
        /// The bool flags default to false when a value is never set.
        /// </summary>
        public bool Inactive { get; set; }
        public object Notes { get; set; }
        public bool RequiresLots { get; set; }
        public bool Serializable { get; set; }
        public bool RequiresBins { get; set; }
        public bool Assembly { get; set; }
        /// <summary>
        /// Weight, sizes, PurchasePrice and Cost are decimals, so a JSON number with a fraction is
        /// held exactly.
        /// </summary>
        public decimal Weight { get; set; }
        public object WeightUOM { get; set; }
        /// <summary>
        /// TaxScheduleID is object here, unlike the Guid? TaxScheduleID on cash document lines, so
        /// its value must be cast or converted before it is compared.
        /// </summary>
        public object TaxScheduleID { get; set; }
        public object OriginID { get; set; }
        public bool ProductionItem { get; set; }
        public bool RawMaterial { get; set; }
        public bool SalesItem { get; set; }
        public bool PurchaseItem { get; set; }
        public bool SparePart { get; set; }
        public object WebStore { get; set; }
        public object WebStoreDescription { get; set; }
        public object WebStoreDetailedDescription { get; set; }
        public object ItemFamilyID { get; set; }
        public object WebStoreImage { get; set; }
        public object BrandID { get; set; }
        public decimal Height { get; set; }
        public decimal Width { get; set; }
        public object DimensionsUOM { get; set; }
        public decimal PurchasePrice { get; set; }
        public object PurchasePriceCurrencyID { get; set; }
        public decimal Cost { get; set; }
        public object Sales_AccountID { get; set; }
        public object Inventory_AccountID { get; set; }
        public object Cost_Sales_AccountID { get; set; }
        public object Sales_Discount_AccountID { get; set; }
        public object Sales_Returns_AccountID { get; set; }
        public object Adjustments_AccountID { get; set; }
        public object Attribute1ID { get; set; }
        public object Attribute2ID { get; set; }

        /// <summary>
        /// Each list holds object elements, so an entry's fields can only be read after casting it
        /// to whatever type was stored.
        /// </summary>
        public List<object> AttributeOptions { get; set; }
        public List<object> Prices { get; set; }
        public List<object> Locations { get; set; }
        public List<object> Bins { get; set; }
        public List<object> Vendors { get; set; }
        public List<object> CustomFields { get; set; }
        public List<object> Files { get; set; }
        public List<object> Activities { get; set; }
        public List<object> Subsidiaries { get; set; }
    }
}
