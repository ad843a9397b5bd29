/*
 * Maps dbo tables of the HQ database onto classes for LINQ to SQL: each [Table] names a table and
 * each [Column] property one of its columns, so a DataContext can query, insert and update these
 * types. Every class has an Id key that the database generates, read back only when the insert is
 * submitted. No class declares an association, so links such as ItemReceiptEntry.ItemReceiptID or
 * ItemChartItems.ChartId are plain ints the caller fills. A child can therefore take its parent's
 * Id only after the parent is submitted. Every column is UpdateCheck.Never, so updates and deletes
 * find their row by Id alone.
 */
using System;
using System.Data.Linq.Mapping;

namespace MSPOSL2S
{
    /// <summary>A command queued for a branch (ToStoreId); Parameters is the command's JSON.</summary>
    [Table(Name = "dbo.TelegramRequest")]
    public class TelegramRequest
    {
        /// <summary>
        /// IsDbGenerated leaves this column out of the INSERT. Whatever the object holds beforehand
        /// is replaced by the identity value once SubmitChanges runs, so a new request has no
        /// usable Id until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        /// <summary>
        /// Nullable long, so a request may have no chat on either side, and chat numbers beyond the
        /// int range still fit.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public long? FromChatId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? ToChatId { get; set; }
        /// <summary>
        /// The store ids are non-nullable ints, so every request names both stores. A new object
        /// that never sets one is inserted with 0, and a row holding NULL here throws when LINQ to
        /// SQL reads it.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int FromStoreId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ToStoreId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string RequestCode { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ResponseCode { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Response { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Error { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ErrorCode { get; set; }
        /// <summary>
        /// Nullable, so a request can exist without an execution time. A comparison on it inside a
        /// query, such as ExecuteDate &lt; now, skips rows where it is NULL.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? ExecuteDate { get; set; }
        /// <summary>
        /// Non-nullable, so a request created without it is inserted with 0 minutes.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int RepMinute { get; set; }
        /// <summary>
        /// A plain bit that the mapping applies no filter on, so every query against
        /// TelegramRequest sees deleted rows unless it tests IsDeleted itself.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public bool IsDeleted { get; set; }
        /// <summary>
        /// Stored as the given string. The mapping neither parses nor validates the JSON, so a
        /// malformed value only fails where something reads it.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public string Parameters { get; set; }
    }

    /// <summary>
    /// Every column but TokenKey is non-nullable. CreationDate and ExpireDate can't hold NULL, so
    /// an unset one is sent as DateTime.MinValue. A SQL Server datetime column, which starts in
    /// 1753, rejects that with an overflow, while datetime2 accepts it.
    /// </summary>
    [Table(Name = "dbo.TelegramToken")]
    public class TelegramToken
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        /// <summary>
        /// An int with no association, so the mapping neither loads nor checks a batch for it, and
        /// an unset value inserts 0.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int BatchId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime CreationDate { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int EmployeeId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime ExpireDate { get; set; }
        /// <summary>
        /// A non-nullable bit, so each token is either admin or not, and an unset one inserts
        /// false.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public bool IsAdminToken { get; set; }
        /// <summary>
        /// Equality on this string in a LINQ query becomes a SQL "=" whose case and accent
        /// sensitivity come from the column's collation, not from C# string rules.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public string TokenKey { get; set; }
    }

    /// <summary>HQ's item catalogue; the columns are those PostOrphanItems' SQL selects.</summary>
    [Table(Name = "dbo.Item")]
    public class Item
    {
        /// <summary>
        /// HQ's identity key. Hqid further down is an ordinary int column that the mapping doesn't
        /// tie to Id, so the two can differ.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string BinLocation { get; set; }
        /// <summary>
        /// Money columns here are decimal and quantities double, as BuydownPrice and
        /// BuydownQuantity show side by side. C# has no implicit conversion between the two, so any
        /// product of them needs an explicit cast.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal BuydownPrice { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double BuydownQuantity { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal CommissionAmount { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal CommissionMaximum { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int CommissionMode { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CommissionPercentProfit { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CommissionPercentSale { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Description { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool FoodStampable { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Hqid { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool ItemNotDiscountable { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastReceived { get; set; }
        /// <summary>
        /// Non-nullable, unlike LastReceived above it, so every insert sends a value. Left unset it
        /// is DateTime.MinValue, with the same datetime range limit as TelegramToken's dates.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime LastUpdated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Notes { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double QuantityCommitted { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SerialNumberCount { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double TareWeightPercent { get; set; }
        /// <summary>
        /// The mapping declares no uniqueness on this code, so a query by it can match several
        /// rows: First takes one, and Single throws on two.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public string ItemLookupCode { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string BarcodeNumber { get; set; }
        /// <summary>
        /// Plain int references. EltarelHqItem carries department and category as codes and names
        /// instead, so building an Item row from a posted item needs a lookup to get these numbers.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int DepartmentID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int CategoryID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int MessageID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal Price { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceA { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceB { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceC { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal SalePrice { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? SaleStartDate { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? SaleEndDate { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int QuantityDiscountID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int TaxID { get; set; }
        /// <summary>
        /// short here, in ItemDto and in HqItem, but int in EltarelHqItem. Copying that int in
        /// needs a cast, and an unchecked cast of 40000 yields -25536.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public short ItemType { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal Cost { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double Quantity { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double ReorderPoint { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double RestockLevel { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double TareWeight { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SupplierID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int TagAlongItem { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double TagAlongQuantity { get; set; }
        /// <summary>
        /// A non-nullable int, so an item without a parent still stores a number here, and a NULL
        /// in the column throws on read. ItemDto adds ParentItemDesc beside it.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int ParentItem { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double ParentQuantity { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int BarcodeFormat { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceLowerBound { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceUpperBound { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string PictureName { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastSold { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ExtendedDescription { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string SubDescription1 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string SubDescription2 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string SubDescription3 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string UnitOfMeasure { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SubCategoryID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool QuantityEntryNotAllowed { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool PriceMustBeEntered { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string BlockSalesReason { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? BlockSalesAfterDate { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double Weight { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Taxable { get; set; }
        /// <summary>
        /// Mapped as an ordinary nullable bigint, not with IsVersion, so LINQ to SQL neither
        /// refreshes it after an update nor uses it to detect conflicting writes.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public long? DBTimeStamp { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? BlockSalesBeforeDate { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal LastCost { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal ReplacementCost { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool WebItem { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int BlockSalesType { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int BlockSalesScheduleID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SaleType { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SaleScheduleID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Consignment { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastCounted { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool DoNotOrder { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal Msrp { get; set; }
        /// <summary>
        /// DateCreated and LastUpdated are the only non-nullable dates in the class, and every
        /// other date may be NULL.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime DateCreated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Content { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string UsuallyShip { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int PhotoID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool AllowThreePriceDigits { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Weighed { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Active { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool UseKitComponentCost { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool UseKitComponentPrice { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int BarcodeType { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string BarcodePriceEmbeddedFormat { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        /// <summary>
        /// Not IsDbGenerated, so the object's value is what gets inserted. A Guid can't be null,
        /// and two objects that never assign one insert the same value.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        /// <summary>
        /// Also sent as the object holds it, null included. LINQ to SQL lists every mapped
        /// non-generated column in the INSERT, so a database default on this column doesn't apply.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>
    /// Extra fields of an item, tied to it by ItemId. The mapping doesn't stop a second row for the
    /// same item. Its custom dates, numbers and texts, WeightType and PriceType have the same names
    /// and types as members of EltarelHqItem, while ImageFile and ItemId have no counterpart there.
    /// </summary>
    [Table(Name = "dbo.ItemAdditional")]
    public class ItemAdditional
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        /// <summary>
        /// Needs the Item's generated Id, which exists only after that Item is submitted. Inserting
        /// both in one SubmitChanges leaves this at whatever it held, since no association links
        /// them.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int ItemId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? CustomDate1 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? CustomDate2 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? CustomDate3 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? CustomDate4 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? CustomDate5 { get; set; }
        /// <summary>
        /// The dates are nullable but the numbers are non-nullable doubles, so an unset number is
        /// stored as 0, not NULL, and reading a NULL number throws.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber1 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber2 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber3 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber4 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber5 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber6 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber7 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber8 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber9 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber10 { get; set; }
        /// <summary>
        /// The strings may be null. Their length limits come from the columns, which the mapping
        /// doesn't state, so an over-long value fails only when SubmitChanges runs.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText1 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText2 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText3 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText4 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText5 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText6 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText7 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText8 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText9 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText10 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int WeightType { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int PriceType { get; set; }
        /// <summary>
        /// An int with no member in EltarelHqItem, so a row built only from a posted item inserts 0
        /// here.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int ImageFile { get; set; }
    }

    /// <summary>A node of the item tree.</summary>
    [Table(Name = "dbo.ItemChart")]
    public class ItemChart
    {
        /// <summary>
        /// Nodes link through the nullable ParentId below. EltarelHqItemTreeNode names nodes by
        /// Code and ParentCode instead, so storing a posted path means looking up each ParentCode
        /// to find the int to store. The parent has to be submitted first so that its Id exists.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        /// <summary>
        /// No uniqueness is declared on Code, so a lookup by code may find several nodes.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public string Code { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        /// <summary>
        /// A non-nullable int, unlike the three nullable ints below, so an unset one inserts 0.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int ImageFile { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ItemDescription { get; set; }
        /// <summary>
        /// Nullable, so a node can hold NULL here. RelatedCatId and RelatedDepId follow the same
        /// rule, and all three are plain ints the mapping doesn't check.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int? ParentId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int? RelatedCatId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int? RelatedDepId { get; set; }
    }

    /// <summary>Links an Item to an ItemChart node.</summary>
    [Table(Name = "dbo.ItemChartItems")]
    public class ItemChartItems
    {
        /// <summary>
        /// The mapping declares no unique key on (ItemId, ChartId), so adding the same link twice
        /// stores two rows, and a query joining through this table then yields the item twice.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
        /// <summary>
        /// Both ends are ints the caller sets, so the Item and the ItemChart node have to be
        /// submitted first for their generated Ids to be known.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int ItemId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChartId { get; set; }
    }

    /// <summary>A branch's copy of an item (keyed by StoreNumber and ItemLookupCode).</summary>
    [Table(Name = "dbo.HqItem")]
    public class HqItem
    {
        /// <summary>
        /// Several column names differ from Item's: ItemDescription for Description, RestockPoint
        /// for RestockLevel, LastUpdate for LastUpdated, and SalesPrice, SalesStartDate and
        /// SalesEndDate for SalePrice, SaleStartDate and SaleEndDate. Copying between the two by
        /// name misses these. There is no SyncGUID column.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        /// <summary>
        /// Part of the row's key together with ItemLookupCode, so a query by code alone can return
        /// a row for each StoreNumber.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int StoreNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ItemLookupCode { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ItemDescription { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ExtendedDescription { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal Price { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceA { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceB { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceC { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public short ItemType { get; set; }
        /// <summary>
        /// Quantities are doubles, so summing them across stores carries binary rounding: 0.1 + 0.2
        /// gives 0.30000000000000004.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public double Quantity { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal Msrp { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string BarcodeNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Active { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string SubDescription3 { get; set; }
        /// <summary>
        /// Non-nullable, while the sale dates below are nullable, so an unset LastUpdate inserts
        /// DateTime.MinValue.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime LastUpdate { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string LocationCode { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string LocationDescription { get; set; }
        /// <summary>
        /// A separate bit. Nothing in the mapping ties it to SalesPrice or the sale dates, so all
        /// three are written as given.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public bool OnSale { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double ReorderPoint { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double RestockPoint { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? SalesEndDate { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal SalesPrice { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? SalesStartDate { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>
    /// The three flags are non-nullable bits and LastSync is the only non-nullable date, so every
    /// insert has to set LastSync while the other dates may stay NULL. Id is generated, whereas
    /// LocalId is an ordinary int the caller supplies.
    /// </summary>
    [Table(Name = "dbo.HQExternalLocation")]
    public class HQExternalLocation
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int LocalId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Code { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Name { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Description { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Active { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool IncludeForReorder { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool IsLocalAvailable { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastCounted { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastReceived { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastSold { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime LastSync { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastUpdated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>
    /// ExternalLocationID and HQItemID are plain ints without an association, and the mapping
    /// checks neither. The rows they refer to have to be submitted first for their Ids to exist.
    /// </summary>
    [Table(Name = "dbo.HQExternalLocationItem")]
    public class HQExternalLocationItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ExternalLocationID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int HQItemID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double Quantity { get; set; }
        /// <summary>
        /// Cost and Price are decimal while Quantity is double, so a stock value needs a cast:
        /// (decimal)2.5 * 4.00m gives 10.000m.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal Cost { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal Price { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastCounted { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastReceived { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastSold { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastUpdated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>
    /// Hqid sits beside the generated Id as an unrelated int. Balances, limits and totals are
    /// decimal, while CurrentDiscount and the custom numbers are double. Customer has five custom
    /// dates, numbers and texts, against ten numbers and texts in ItemAdditional.
    /// </summary>
    [Table(Name = "dbo.Customer")]
    public class Customer
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Hqid { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string AccountNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int AccountTypeID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal AccountBalance { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? AccountOpened { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Active { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Address { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Address2 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool AllowPurchaseOnAccount { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool AssessFinanceCharges { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int CashierID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string City { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Company { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Country { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string County { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal CreditLimit { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CurrentDiscount { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? CustomDate1 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? CustomDate2 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? CustomDate3 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? CustomDate4 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? CustomDate5 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber1 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber2 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber3 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber4 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CustomNumber5 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText1 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText2 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText3 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText4 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string CustomText5 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int DefaultShippingServiceID { get; set; }
        /// <summary>
        /// Employee, GlobalCustomer and the other flags are non-nullable bits, so an unset one
        /// inserts false.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Employee { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string EmailAddress { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool GlobalCustomer { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string FaxNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string FirstName { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string LastName { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal LastClosingBalance { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastClosingDate { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastStartingDate { get; set; }
        /// <summary>
        /// Every date column of Customer is nullable, so a new customer can be inserted with none
        /// of them set.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastUpdated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastVisit { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool LayawayCustomer { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool LimitPurchase { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Notes { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string PhoneNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int PriceLevel { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string PictureName { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int PhotoID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SalesRepID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int PrimaryShipToID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string State { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool TaxExempt { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string TaxNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal TotalSales { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal TotalSavings { get; set; }
        /// <summary>
        /// TotalVisits is an int while TotalSales is decimal. An average per visit needs a check
        /// for 0 visits, since decimal division by zero throws DivideByZeroException.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int TotalVisits { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Title { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Zip { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>An owned branch's register.</summary>
    [Table(Name = "dbo.HqRegister")]
    public class HqRegister
    {
        /// <summary>
        /// HqFranchiseRegister has the same columns and types in a separate table. A register moves
        /// from one to the other only by copying each property into a new object, which gets a new
        /// Id on insert.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        /// <summary>
        /// Number and LocalRegisterId are separate ints, and neither is tied to Id by the mapping.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int Number { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int LocalRegisterId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Description { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ComputerName { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int AudioLevel { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChannelID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int CurrentBatchNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ZZBatchNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int DefaultPriceLevel { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int DefaultServiceID { get; set; }
        /// <summary>
        /// Free-text columns: the mapping stores whatever string is given, null included.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public string Devices { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string PosDisplaySettings { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool NetDisplayEnabled { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool OfflineEnabled { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool TouchScreenEnabled { get; set; }
        /// <summary>
        /// LastSuccessTime and LastSyncTime are non-nullable, so a new register needs both set,
        /// whereas the int LastSyncStatus inserts 0 if unset.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime LastSuccessTime { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int LastSyncStatus { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime LastSyncTime { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>A franchise's register.</summary>
    [Table(Name = "dbo.HqFranchiseRegister")]
    public class HqFranchiseRegister
    {
        /// <summary>
        /// Mirrors HqRegister column for column. A column added to only one of the two is dropped
        /// by a property-by-property copy.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Number { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int LocalRegisterId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Description { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ComputerName { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int AudioLevel { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChannelID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int CurrentBatchNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ZZBatchNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int DefaultPriceLevel { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int DefaultServiceID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Devices { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string PosDisplaySettings { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool NetDisplayEnabled { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool OfflineEnabled { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool TouchScreenEnabled { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime LastSuccessTime { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int LastSyncStatus { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime LastSyncTime { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>An owned branch's employee.</summary>
    [Table(Name = "dbo.HqEmployee")]
    public class HqEmployee
    {
        /// <summary>
        /// Number is a string here, unlike the int Number of the register tables, so leading zeros
        /// survive: "007" stays "007", where an int would keep 7.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Number { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string AccountIdentifier { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Active { get; set; }
        /// <summary>
        /// Nullable, unlike the register times, so an employee can be inserted without an update
        /// date.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastUpdated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>A franchise's employee.</summary>
    [Table(Name = "dbo.HqFranchiseEmployee")]
    public class HqFranchiseEmployee
    {
        /// <summary>
        /// Same columns and types as HqEmployee, kept in a separate table for franchises.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Number { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string AccountIdentifier { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Active { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastUpdated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>
    /// HqItemReceiptHeaderDto has the same columns, with LocalId in place of Id. Id here is
    /// generated on insert, so a branch's receipt number can't be kept in it.
    /// </summary>
    [Table(Name = "dbo.ItemReceipt")]
    public class ItemReceipt
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Number { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string AccountingPONumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int BatchID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SupplierID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int PurchaseOrderID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int CurrencyID { get; set; }
        /// <summary>
        /// ExchangeRate is a double while the entry costs are decimal, so converting a cost needs a
        /// cast of one side.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public double ExchangeRate { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Committed { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? Created { get; set; }
        /// <summary>
        /// Nullable, as are Created and LastUpdated. ItemRefund has DateDepartured in this place.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? DateDelivered { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastUpdated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>
    /// ItemReceiptID has no association, so it must carry the ItemReceipt's Id. That Id is known
    /// only after the receipt is submitted, so the receipt goes in before its lines.
    /// </summary>
    [Table(Name = "dbo.ItemReceiptEntry")]
    public class ItemReceiptEntry
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ItemReceiptID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        /// <summary>
        /// Named ItemID here but HqItemId on HqItemReceiptDetailDto, so a copy by property name
        /// leaves it unset.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int ItemID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ItemDescription { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double Quantity { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal ItemReceiptCost { get; set; }
        /// <summary>
        /// Receipt lines only: ItemRefundEntry has no such column.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal ItemNewPrice { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int PurchaseOrderEntryID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SupplierListID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>Maps a branch's receipt (ChangeSrc, ItemReceiptId) to HQ's ItemReceipt.</summary>
    [Table(Name = "dbo.HqItemReceiptSync")]
    public class HqItemReceiptSync
    {
        /// <summary>
        /// ItemReceiptHqId takes the submitted ItemReceipt's generated Id, so this row is written
        /// after the receipt. A query on (ChangeSrc, ItemReceiptId) finds HQ's receipt for a branch
        /// receipt. No unique key is declared on that pair, so two rows for it can coexist.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ItemReceiptId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ItemReceiptHqId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int EmployeeId { get; set; }
        /// <summary>
        /// Non-nullable, so each row gets a time. EmployeeId above is a plain int, inserted as 0 if
        /// unset.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime InsertDt { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>
    /// Same columns as ItemReceipt except DateDepartured in place of DateDelivered.
    /// HqItemRefundHeaderDto mirrors it with LocalId instead of Id.
    /// </summary>
    [Table(Name = "dbo.ItemRefund")]
    public class ItemRefund
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Number { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string AccountingPONumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int BatchID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SupplierID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int PurchaseOrderID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int CurrencyID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double ExchangeRate { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Committed { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? Created { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? DateDepartured { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime? LastUpdated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>
    /// ItemRefundID has to carry the submitted ItemRefund's Id, so the refund is inserted first.
    /// The cost column is ItemRefundCost, and ItemID is called HqItemId on the detail DTO.
    /// </summary>
    [Table(Name = "dbo.ItemRefundEntry")]
    public class ItemRefundEntry
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ItemRefundID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ItemID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ItemDescription { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double Quantity { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal ItemRefundCost { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int PurchaseOrderEntryID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SupplierListID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>Maps a branch's refund (ChangeSrc, ItemRefundId) to HQ's ItemRefund.</summary>
    [Table(Name = "dbo.HqItemRefundSync")]
    public class HqItemRefundSync
    {
        /// <summary>
        /// Same pairing as HqItemReceiptSync: ItemRefundHqId needs the submitted ItemRefund's Id,
        /// and no uniqueness is declared on (ChangeSrc, ItemRefundId).
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ItemRefundId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ItemRefundHqId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int EmployeeId { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime InsertDt { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>A store; the row with IsLocalStore = 1 is this HQ.</summary>
    [Table(Name = "dbo.Store")]
    public class Store
    {
        /// <summary>
        /// StoreDto has exactly these six properties. Nothing in the mapping limits IsLocalStore =
        /// 1 to one row: a query for the local store with Single throws if two rows have it, and
        /// First picks whichever the query returns first.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        /// <summary>
        /// A column of its own, separate from the generated Id, so the caller sets it freely.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int StoreNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Name { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool IsLocalStore { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
    }

    /// <summary>
    /// Only Id and SupplierName are mapped. Any other columns of dbo.Supplier are neither read nor
    /// written through this class and take their database defaults on insert.
    /// </summary>
    [Table(Name = "dbo.Supplier")]
    public class Supplier
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string SupplierName { get; set; }
    }

    /// <summary>
    /// LastUpdated is non-nullable here, unlike on ItemReceipt or HqEmployee, so each insert has to
    /// set it. Code and Name are strings with no uniqueness declared.
    /// </summary>
    [Table(Name = "dbo.HqFranchiseDepartment")]
    public class HqFranchiseDepartment
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Code { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Name { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Active { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime LastUpdated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>
    /// DepartmentID is a plain int with no association, so the mapping neither loads nor checks a
    /// department for it. The other columns match HqFranchiseDepartment.
    /// </summary>
    [Table(Name = "dbo.HqFranchiseCategory")]
    public class HqFranchiseCategory
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Code { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Name { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int DepartmentID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Active { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime LastUpdated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public Guid SyncGUID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>A franchise's item (keyed by ChangeSrc and ItemLookupCode).</summary>
    [Table(Name = "dbo.HqFranchiseItem")]
    public class HqFranchiseItem
    {
        /// <summary>
        /// Compared with Item, it lacks ItemNotDiscountable, LastReceived, SaleStartDate,
        /// SaleEndDate, LastSold, BlockSalesAfterDate, BlockSalesBeforeDate, LastCounted,
        /// DBTimeStamp and SyncGUID, so a copy from Item drops those ten values. The remaining
        /// columns share Item's names and types.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string BinLocation { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal BuydownPrice { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double BuydownQuantity { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal CommissionAmount { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal CommissionMaximum { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int CommissionMode { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CommissionPercentProfit { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double CommissionPercentSale { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Description { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool FoodStampable { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int Hqid { get; set; }
        /// <summary>
        /// LastUpdated and DateCreated are its only dates, both non-nullable, so every insert sets
        /// them.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime LastUpdated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Notes { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double QuantityCommitted { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SerialNumberCount { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double TareWeightPercent { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ItemLookupCode { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string BarcodeNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int DepartmentID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int CategoryID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int MessageID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal Price { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceA { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceB { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceC { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal SalePrice { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int QuantityDiscountID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int TaxID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public short ItemType { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal Cost { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double Quantity { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double ReorderPoint { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double RestockLevel { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double TareWeight { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SupplierID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int TagAlongItem { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double TagAlongQuantity { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ParentItem { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double ParentQuantity { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int BarcodeFormat { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceLowerBound { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal PriceUpperBound { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string PictureName { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string ExtendedDescription { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string SubDescription1 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string SubDescription2 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string SubDescription3 { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string UnitOfMeasure { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SubCategoryID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool QuantityEntryNotAllowed { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool PriceMustBeEntered { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string BlockSalesReason { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public double Weight { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Taxable { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal LastCost { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal ReplacementCost { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool WebItem { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int BlockSalesType { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int BlockSalesScheduleID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SaleType { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int SaleScheduleID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Consignment { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool DoNotOrder { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public decimal Msrp { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public DateTime DateCreated { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string Content { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string UsuallyShip { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int PhotoID { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool AllowThreePriceDigits { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Weighed { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool Active { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool UseKitComponentCost { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool UseKitComponentPrice { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int BarcodeType { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public string BarcodePriceEmbeddedFormat { get; set; }
        /// <summary>
        /// Forms the row's key with ItemLookupCode, yet both are ordinary columns, so the mapping
        /// doesn't stop a second row with the same pair. Hqid above is separate from both and from
        /// Id.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>A branch's batch, keyed by (ChangeSrc, LocalBatchNumber).</summary>
    [Table(Name = "dbo.HqBatch")]
    public class HqBatch
    {
        /// <summary>
        /// Id is HQ's own number, distinct from LocalBatchNumber, and no unique key is declared on
        /// (ChangeSrc, LocalBatchNumber).
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int LocalBatchNumber { get; set; }
        /// <summary>
        /// Nullable, so it has three states. In C# null == false is false, and the SQL comparison
        /// DataApproved = 0 doesn't match NULL rows either, so a query for unapproved batches has
        /// to test for null as well.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public bool? DataApproved { get; set; }
    }

    /// <summary>Keyed by (ChangeSrc, LocalId).</summary>
    [Table(Name = "dbo.HqTransaction")]
    public class HqTransaction
    {
        /// <summary>
        /// Only three columns are mapped. Any other columns of dbo.HqTransaction are not touched by
        /// this class and take their database defaults on insert.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        /// <summary>
        /// LocalId alone doesn't identify a row, since the key includes ChangeSrc, so lookups
        /// filter on both.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int LocalId { get; set; }
    }

    /// <summary>Keyed by (ChangeSrc, LocalId).</summary>
    [Table(Name = "dbo.HqTenderEntry")]
    public class HqTenderEntry
    {
        /// <summary>
        /// Same three columns as HqTransaction, and a lookup by LocalId needs ChangeSrc too.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int LocalId { get; set; }
    }

    /// <summary>A franchise's batch, keyed by (ChangeSrc, LocalBatchNumber).</summary>
    [Table(Name = "dbo.HqFranchiseBatch")]
    public class HqFranchiseBatch
    {
        /// <summary>
        /// Same columns as HqBatch, with DataApproved nullable in the same way. Owned branches and
        /// franchises keep batches in separate tables, so code serving both picks the table by the
        /// kind of branch.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int LocalBatchNumber { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public bool? DataApproved { get; set; }
    }

    /// <summary>Keyed by (ChangeSrc, LocalId).</summary>
    [Table(Name = "dbo.HqFranchiseTransaction")]
    public class HqFranchiseTransaction
    {
        /// <summary>
        /// Same shape as HqTransaction in the franchise table, so a (ChangeSrc, LocalId) pair is
        /// looked up in whichever table matches the branch kind.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int LocalId { get; set; }
    }

    /// <summary>Keyed by (ChangeSrc, LocalId).</summary>
    [Table(Name = "dbo.HqFranchiseTenderEntry")]
    public class HqFranchiseTenderEntry
    {
        /// <summary>
        /// Same shape as HqTenderEntry for franchises. As with every class here, Id is generated on
        /// insert and updates match by Id alone.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)] public int Id { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int ChangeSrc { get; set; }
        [Column(UpdateCheck = UpdateCheck.Never)] public int LocalId { get; set; }
    }
}
