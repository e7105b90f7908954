/*
 * Defines vendor and customer records as flat data classes, their list forms holding only ID and
 * Name, and a custom field shape. Vendor and Customer list the same members in the same order, but
 * several differ in type. Customer types EMail, SalesRepID and PriceLevelID as string and
 * CustomFields as List<CustomField>, where Vendor uses object or List<object>. Vendor types
 * FiscalID, PaymentTermID, TaxRetentionGroupID and PurchaseTransitAccountID as string, where
 * Customer uses object. Code that copies between the two must convert those members, and nothing
 * here does it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BrariRa.Models
{
    public class Vendor
    {
        /// <summary>
        /// Guid is a value type, so an unset ID reads as Guid.Empty, and a null check cannot tell a
        /// missing ID from an empty one.
        /// </summary>
        public Guid ID { get; set; }
        public string Name { get; set; }
        public object FirstName { get; set; }
        public object LastName { get; set; }
        /// <summary>
        /// IsCustomer, IsEmployee, IsVendor and IsPartner are independent flags, and nothing here
        /// prevents several being true or all being false.
        /// </summary>
        public bool IsCustomer { get; set; }
        public bool IsEmployee { get; set; }
        public bool IsVendor { get; set; }
        public bool IsPartner { get; set; }
        public object Phone1 { get; set; }
        public object Phone2 { get; set; }
        public object Fax { get; set; }
        public object EMail { get; set; }
        public object Notes { get; set; }
        public bool Inactive { get; set; }
        public string FiscalID { get; set; }
        /// <summary>
        /// FiscalIDType is a bare int with no enum, so any integer is accepted.
        /// </summary>
        public int FiscalIDType { get; set; }
        /// <summary>
        /// DiscountPercent and CreditLimit are decimals, so fractional values in the payload are
        /// kept.
        /// </summary>
        public decimal DiscountPercent { get; set; }
        public object WebPage { get; set; }
        public object Facebook { get; set; }
        public object Twitter { get; set; }
        public object GooglePlus { get; set; }
        public object LinkedIn { get; set; }
        public string PaymentTermID { get; set; }
        /// <summary>
        /// EmployeeQuantity, PotentialVolume and HourCost are ints, so they cannot hold a
        /// fractional value, unlike the decimal DiscountPercent and CreditLimit.
        /// </summary>
        public int EmployeeQuantity { get; set; }
        public int PotentialVolume { get; set; }
        public object Profile { get; set; }
        public string CurrencyID { get; set; }
        public object TaxScheduleID { get; set; }
        public string TaxRetentionGroupID { get; set; }
        public object ComercialName { get; set; }
        public object BusinessActivity { get; set; }
        public object ParentRelationshipID { get; set; }
        public decimal CreditLimit { get; set; }
        public object SalesTerritoryID { get; set; }
        public int Conditions { get; set; }
        public object CustomerClassID { get; set; }
        public object SalesRepID { get; set; }
        public object PriceLevelID { get; set; }
        public bool Prospect { get; set; }
        public object StatusID { get; set; }
        public object ItemClassID { get; set; }
        /// <summary>
        /// Sales_NCF_Sequence and Purchase_NCF_Sequence are ints that default to 0, while the
        /// sequence type fields beside them are untyped objects.
        /// </summary>
        public int Sales_NCF_Sequence { get; set; }
        public object SalesFiscalSequenceTypeID { get; set; }
        /// <summary>
        /// PaymentMethodID is an int here, while PaymentMethod.ID and the cash payment rows use
        /// Guid, so the two cannot be matched directly.
        /// </summary>
        public int PaymentMethodID { get; set; }
        public object BankAccountID { get; set; }
        public int BankAccountType { get; set; }
        public object BankAccountNumber { get; set; }
        public object VendorClassID { get; set; }
        public int Purchase_NCF_Sequence { get; set; }
        public object PurchasesFiscalSequenceTypeID { get; set; }
        public bool IsSalesRep { get; set; }
        public bool IsTechnitian { get; set; }
        public bool IsMechanic { get; set; }
        public bool IsManufacturingOperator { get; set; }
        public int HourCost { get; set; }
        /// <summary>
        /// EmissionPointID is object, while EmissionPoint.ID is a Guid, so matching the two needs a
        /// conversion.
        /// </summary>
        public object EmissionPointID { get; set; }
        public object EmployeeClassID { get; set; }
        public bool AllowAccess { get; set; }
        public object AccessControlCardID { get; set; }
        public object ARAccountID { get; set; }
        public object APAccountID { get; set; }
        public string PurchaseTransitAccountID { get; set; }
        public object ReimbursementsAccountID { get; set; }
        /// <summary>
        /// Image, ImageName and ImageUri are separate fields, and nothing here links them or keeps
        /// them consistent.
        /// </summary>
        public object Image { get; set; }
        public bool LimitLoginDevices { get; set; }
        public bool LimitLoginHours { get; set; }
        /// <summary>
        /// LoginFromHour and LoginToHour are plain ints, and no range is checked here; both read as
        /// 0 when unset.
        /// </summary>
        public int LoginFromHour { get; set; }
        public int LoginToHour { get; set; }
        /// <summary>
        /// Each day flag defaults to false, so a record that sets none of them reads false for
        /// every day.
        /// </summary>
        public bool Allow_Monday { get; set; }
        public bool Allow_Tuesday { get; set; }
        public bool Allow_Wednesday { get; set; }
        public bool Allow_Thursday { get; set; }
        public bool Allow_Friday { get; set; }
        public bool Allow_Saturday { get; set; }
        public bool Allow_Sunday { get; set; }
        /// <summary>
        /// FullName is stored on its own and is not computed from FirstName and LastName.
        /// </summary>
        public string FullName { get; set; }
        public object ImageName { get; set; }
        public object ImageUri { get; set; }
        /// <summary>
        /// These lists are untyped and stay null until assigned, and their entries need casting
        /// before their fields can be read.
        /// </summary>
        public List<object> AccessControlLog { get; set; }
        public List<object> Contacts { get; set; }
        public List<object> Addresses { get; set; }
        public List<object> Subsidiaries { get; set; }
        public List<object> ItemPrices { get; set; }
        public List<object> UserGroups { get; set; }
        public List<object> CustomFields { get; set; }
        public List<object> Files { get; set; }
        public List<object> Devices { get; set; }
        public List<object> Activities { get; set; }
    }

    /// <summary>
    /// Value is a string whatever DataType says, so typed values must be parsed from text. DataType
    /// is a bare int and DataTypeName a separate string, and nothing keeps them consistent.
    /// </summary>
    public class CustomField
    {
        public Guid ID { get; set; }
        public string FieldName { get; set; }
        public int DataType { get; set; }
        public string Caption { get; set; }
        /// <summary>
        /// Required and the visibility flags default to false, and this class does not enforce
        /// them.
        /// </summary>
        public bool Required { get; set; }
        public bool IsVisibleInProspects { get; set; }
        public bool IsVisibleInCustomers { get; set; }
        public bool IsVisibleInVendors { get; set; }
        public bool IsVisibleInEmployees { get; set; }
        public string Value { get; set; }
        public string PhysicalName { get; set; }
        public string DataTypeName { get; set; }
    }

    public class Customer
    {
        /// <summary>
        /// An unset ID is Guid.Empty, as with Vendor.
        /// </summary>
        public Guid ID { get; set; }
        public string Name { get; set; }
        public object FirstName { get; set; }
        public object LastName { get; set; }
        public bool IsCustomer { get; set; }
        public bool IsEmployee { get; set; }
        public bool IsVendor { get; set; }
        public bool IsPartner { get; set; }
        public object Phone1 { get; set; }
        public object Phone2 { get; set; }
        public object Fax { get; set; }
        public string EMail { get; set; }
        public object Notes { get; set; }
        public bool Inactive { get; set; }
        public object FiscalID { get; set; }
        public int FiscalIDType { get; set; }
        /// <summary>
        /// DiscountPercent and CreditLimit are decimals that default to 0, so an unset credit limit
        /// reads as zero.
        /// </summary>
        public decimal DiscountPercent { get; set; }
        public object WebPage { get; set; }
        public object Facebook { get; set; }
        public object Twitter { get; set; }
        public object GooglePlus { get; set; }
        public object LinkedIn { get; set; }
        public object PaymentTermID { get; set; }
        public int EmployeeQuantity { get; set; }
        public int PotentialVolume { get; set; }
        public object Profile { get; set; }
        public string CurrencyID { get; set; }
        public object TaxScheduleID { get; set; }
        public object TaxRetentionGroupID { get; set; }
        public object ComercialName { get; set; }
        public object BusinessActivity { get; set; }
        public object ParentRelationshipID { get; set; }
        public decimal CreditLimit { get; set; }
        public object SalesTerritoryID { get; set; }
        public int Conditions { get; set; }
        public object CustomerClassID { get; set; }
        public string SalesRepID { get; set; }
        public string PriceLevelID { get; set; }
        public bool Prospect { get; set; }
        public object StatusID { get; set; }
        public object ItemClassID { get; set; }
        public int Sales_NCF_Sequence { get; set; }
        public object SalesFiscalSequenceTypeID { get; set; }
        /// <summary>
        /// This is the same int PaymentMethodID as on Vendor, not the Guid used by PaymentMethod.
        /// </summary>
        public int PaymentMethodID { get; set; }
        public object BankAccountID { get; set; }
        public int BankAccountType { get; set; }
        public object BankAccountNumber { get; set; }
        public object VendorClassID { get; set; }
        public int Purchase_NCF_Sequence { get; set; }
        public object PurchasesFiscalSequenceTypeID { get; set; }
        public bool IsSalesRep { get; set; }
        public bool IsTechnitian { get; set; }
        public bool IsMechanic { get; set; }
        public bool IsManufacturingOperator { get; set; }
        public int HourCost { get; set; }
        public object EmissionPointID { get; set; }
        public object EmployeeClassID { get; set; }
        public bool AllowAccess { get; set; }
        public object AccessControlCardID { get; set; }
        public object ARAccountID { get; set; }
        public object APAccountID { get; set; }
        public object PurchaseTransitAccountID { get; set; }
        public object ReimbursementsAccountID { get; set; }
        public object Image { get; set; }
        /// <summary>
        /// LimitLoginDevices and LimitLoginHours default to false, and the hour and day fields are
        /// stored whatever these flags hold.
        /// </summary>
        public bool LimitLoginDevices { get; set; }
        public bool LimitLoginHours { get; set; }
        public int LoginFromHour { get; set; }
        public int LoginToHour { get; set; }
        public bool Allow_Monday { get; set; }
        public bool Allow_Tuesday { get; set; }
        public bool Allow_Wednesday { get; set; }
        public bool Allow_Thursday { get; set; }
        public bool Allow_Friday { get; set; }
        public bool Allow_Saturday { get; set; }
        public bool Allow_Sunday { get; set; }
        public string FullName { get; set; }
        public object ImageName { get; set; }
        public object ImageUri { get; set; }
        public List<object> AccessControlLog { get; set; }
        public List<object> Contacts { get; set; }
        public List<object> Addresses { get; set; }
        public List<object> Subsidiaries { get; set; }
        public List<object> ItemPrices { get; set; }
        public List<object> UserGroups { get; set; }
        /// <summary>
        /// CustomFields is typed List&lt;CustomField&gt; here, so its entries can be read without
        /// casts, unlike Vendor.CustomFields.
        /// </summary>
        public List<CustomField> CustomFields { get; set; }
        public List<object> Files { get; set; }
        public List<object> Devices { get; set; }
        public List<object> Activities { get; set; }
    }

    /// <summary>
    /// List form of Vendor.
    /// </summary>
    public class VendorFromList
    {
        /// <summary>
        /// Only ID and Name are carried, so no other vendor detail is available from this type.
        /// </summary>
        public Guid ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// List form of Customer.
    /// </summary>
    public class CustomerFromList
    {
        /// <summary>
        /// Has the same two-field shape as VendorFromList.
        /// </summary>
        public Guid ID { get; set; }
        public string Name { get; set; }
    }
}
