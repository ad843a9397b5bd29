/*
 * Carries data across the HQ service's boundary. The request and quantity rows are shaped after
 * SQL aliases, the receipt, refund and orphan-item classes after what branches post, and ItemDto
 * and StoreDto after dbo.Item and dbo.Store rows. A posted receipt or refund is a header with its
 * lines in Rows. An orphan item brings its Item fields, the ItemAdditional custom fields and its
 * tree path in one object. The answer splits posted items into problems and successes. Every
 * member is an auto-property with no logic.
 */
using System;
using System.Collections.Generic;

namespace Dallerel.Models.Dto.Hq
{
    /// <summary>A row of GetListOfRequestsOnServer (the aliases of its SQL).</summary>
    public class HqRequestDto
    {
        /// <summary>
        /// Id, the chat ids, the store ids, RequestCode, ErrorCode and RepMinute share
        /// TelegramRequest's names and types. The descriptions and the store full names have no
        /// column there and come only from the query's aliases, so each property name has to match
        /// its alias.
        /// </summary>
        public int Id { get; set; }
        public long? FromChatId { get; set; }
        public long? ToChatId { get; set; }
        /// <summary>
        /// The store ids and RepMinute are non-nullable ints, so a NULL in those result columns
        /// can't be stored here.
        /// </summary>
        public int FromStoreId { get; set; }
        public int ToStoreId { get; set; }
        public string RequestCode { get; set; }
        public string ErrorCode { get; set; }
        /// <summary>
        /// The execution time appears twice: ExeTime as a nullable DateTime and ExeDate below as a
        /// string. Sort or compare by ExeTime, since strings compare by characters and "10" sorts
        /// before "9".
        /// </summary>
        public DateTime? ExeTime { get; set; }
        public int RepMinute { get; set; }
        public string RequestDescription { get; set; }
        public string FromStoreFullName { get; set; }
        public string ToStoreFullName { get; set; }
        public string ResponseDescription { get; set; }
        public string ErrorDescription { get; set; }
        public string ExeDate { get; set; }
    }

    /// <summary>A row of GetHqItemInformation (the aliases of its SQL).</summary>
    public class OtherLocationQuantityData
    {
        /// <summary>
        /// Quantity is a non-nullable double, so a location can't carry NULL here, while LastUpdate
        /// is nullable and may be missing.
        /// </summary>
        public double Quantity { get; set; }
        public string LocationName { get; set; }
        public DateTime? LastUpdate { get; set; }
        /// <summary>
        /// Lower-case, unlike its neighbours, so a case-sensitive match by name has to use isAvail
        /// exactly.
        /// </summary>
        public bool isAvail { get; set; }
        public string LocationCode { get; set; }
    }

    /// <summary>An item receipt posted by a branch (PostItemReceipt).</summary>
    public class HqItemReceiptHeaderDto
    {
        /// <summary>
        /// The branch's own receipt number. ItemReceipt has no column for it and generates its own
        /// Id, so HqItemReceiptSync is the entity with a field for a branch receipt number. The
        /// other header fields share ItemReceipt's names and types.
        /// </summary>
        public int LocalId { get; set; }
        /// <summary>
        /// ChangeSrc is on the header and again on each row, and nothing here makes the two agree.
        /// </summary>
        public int ChangeSrc { get; set; }
        public string Number { get; set; }
        public string AccountingPONumber { get; set; }
        public int BatchID { get; set; }
        public int SupplierID { get; set; }
        public int PurchaseOrderID { get; set; }
        public int CurrencyID { get; set; }
        public double ExchangeRate { get; set; }
        public bool Committed { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? DateDelivered { get; set; }
        public DateTime? LastUpdated { get; set; }
        public Guid SyncGUID { get; set; }
        public long? CreationDBTimeStamp { get; set; }
        /// <summary>
        /// May be null if the posted data leaves it out, and iterating a null list throws
        /// NullReferenceException, so code reading it has to allow for that. An empty list gives a
        /// header with no lines.
        /// </summary>
        public List<HqItemReceiptDetailDto> Rows { get; set; }
    }

    public class HqItemReceiptDetailDto
    {
        public int ChangeSrc { get; set; }
        /// <summary>
        /// Called ItemID on ItemReceiptEntry. A line carries no receipt id: it belongs to the
        /// header whose Rows holds it.
        /// </summary>
        public int HqItemId { get; set; }
        public string ItemDescription { get; set; }
        /// <summary>
        /// Quantity is double while the cost and price are decimal, so a line total needs a cast:
        /// (decimal)3.0 * 2.50m gives 7.50m.
        /// </summary>
        public double Quantity { get; set; }
        public decimal ItemReceiptCost { get; set; }
        public decimal ItemNewPrice { get; set; }
        public int PurchaseOrderEntryID { get; set; }
        public int SupplierListID { get; set; }
        public Guid SyncGUID { get; set; }
        public long? CreationDBTimeStamp { get; set; }
    }

    /// <summary>An item refund posted by a branch (PostItemRefund).</summary>
    public class HqItemRefundHeaderDto
    {
        /// <summary>
        /// Same layout as the receipt header, with DateDepartured in place of DateDelivered.
        /// LocalId is again the branch's number and has no column on ItemRefund.
        /// </summary>
        public int LocalId { get; set; }
        public int ChangeSrc { get; set; }
        public string Number { get; set; }
        public string AccountingPONumber { get; set; }
        public int BatchID { get; set; }
        public int SupplierID { get; set; }
        public int PurchaseOrderID { get; set; }
        public int CurrencyID { get; set; }
        public double ExchangeRate { get; set; }
        public bool Committed { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? DateDepartured { get; set; }
        public DateTime? LastUpdated { get; set; }
        public Guid SyncGUID { get; set; }
        public long? CreationDBTimeStamp { get; set; }
        public List<HqItemRefundDetailDto> Rows { get; set; }
    }

    public class HqItemRefundDetailDto
    {
        public int ChangeSrc { get; set; }
        public int HqItemId { get; set; }
        public string ItemDescription { get; set; }
        public double Quantity { get; set; }
        /// <summary>
        /// Refund lines have ItemRefundCost and no ItemNewPrice, unlike receipt lines.
        /// </summary>
        public decimal ItemRefundCost { get; set; }
        public int PurchaseOrderEntryID { get; set; }
        public int SupplierListID { get; set; }
        public Guid SyncGUID { get; set; }
        public long? CreationDBTimeStamp { get; set; }
    }
}

namespace Dallerel.Models.Dto.Hq.Inventory
{
    /// <summary>An orphan item a branch posts to PostOrphanItems (one JSON a line).</summary>
    public class EltarelHqItem
    {
        /// <summary>
        /// A non-nullable int, so an item posted without it arrives with 0.
        /// </summary>
        public int HqId { get; set; }
        public string ItemLookupCode { get; set; }
        public string BarcodeNumber { get; set; }
        public string Description { get; set; }
        public string ExtendedDescription { get; set; }
        public string SubDescription1 { get; set; }
        public string SubDescription2 { get; set; }
        public string SubDescription3 { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// int here but short on Item, ItemDto and HqItem, so storing it needs a narrowing cast.
        /// </summary>
        public int ItemType { get; set; }
        public decimal Price { get; set; }
        public decimal PriceA { get; set; }
        public decimal PriceB { get; set; }
        public decimal PriceC { get; set; }
        public decimal SalePrice { get; set; }
        public decimal Msrp { get; set; }
        public bool OnSale { get; set; }
        public bool PriceMustBeEntered { get; set; }
        public bool Weighed { get; set; }
        public int WeightType { get; set; }
        public int PriceType { get; set; }
        /// <summary>
        /// Department and category travel as codes and names. Item stores only the int DepartmentID
        /// and CategoryID, so these have to be looked up to fill them.
        /// </summary>
        public string DepartmentCode { get; set; }
        public string DepartmentName { get; set; }
        public string CategoryCode { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// Spelled Db here and DB on the entities and ItemDto, so a case-sensitive copy by name
        /// doesn't pair them.
        /// </summary>
        public long? CreationDbTimeStamp { get; set; }
        /// <summary>
        /// The custom dates, numbers and texts, together with WeightType and PriceType above, match
        /// ItemAdditional's columns by name and type.
        /// </summary>
        public DateTime? CustomDate1 { get; set; }
        public DateTime? CustomDate2 { get; set; }
        public DateTime? CustomDate3 { get; set; }
        public DateTime? CustomDate4 { get; set; }
        public DateTime? CustomDate5 { get; set; }
        public double CustomNumber1 { get; set; }
        public double CustomNumber2 { get; set; }
        public double CustomNumber3 { get; set; }
        public double CustomNumber4 { get; set; }
        public double CustomNumber5 { get; set; }
        public double CustomNumber6 { get; set; }
        public double CustomNumber7 { get; set; }
        public double CustomNumber8 { get; set; }
        public double CustomNumber9 { get; set; }
        public double CustomNumber10 { get; set; }
        public string CustomText1 { get; set; }
        public string CustomText2 { get; set; }
        public string CustomText3 { get; set; }
        public string CustomText4 { get; set; }
        public string CustomText5 { get; set; }
        public string CustomText6 { get; set; }
        public string CustomText7 { get; set; }
        public string CustomText8 { get; set; }
        public string CustomText9 { get; set; }
        public string CustomText10 { get; set; }
        /// <summary>
        /// Nodes name their parent by ParentCode, so the list itself fixes no order and a parent
        /// may come after its child.
        /// </summary>
        public List<EltarelHqItemTreeNode> TreeInfo { get; set; }
    }

    /// <summary>A node of an item's tree path (ItemChart).</summary>
    public class EltarelHqItemTreeNode
    {
        /// <summary>
        /// Code and ParentCode are strings, while ItemChart keeps its parent as the int ParentId,
        /// so a ParentCode becomes usable there only after a lookup by Code.
        /// </summary>
        public string Code { get; set; }
        public string ParentCode { get; set; }
        public string ItemDescription { get; set; }
    }

    /// <summary>The answer of PostOrphanItems.</summary>
    public class OrphanItemsResultDto
    {
        /// <summary>
        /// Each problem is returned as a whole EltarelHqItem, every field included.
        /// </summary>
        public List<EltarelHqItem> ProblemList { get; set; }
        /// <summary>
        /// A Dictionary, so each string key appears once. Adding a key twice with Add throws
        /// ArgumentException, while the indexer overwrites the earlier value.
        /// </summary>
        public Dictionary<string, int> SuccessList { get; set; }
    }
}

namespace Dallerel.Models.Dto.Inventory
{
    /// <summary>A row of PostOrphanItems' item lookup (the Item columns plus MainSupplier and ParentItemDesc).</summary>
    public class ItemDto
    {
        /// <summary>
        /// Same properties and types as the Item entity, plus MainSupplier and ParentItemDesc at
        /// the end, which are not Item columns.
        /// </summary>
        public int Id { get; set; }
        public string BinLocation { get; set; }
        public decimal BuydownPrice { get; set; }
        public double BuydownQuantity { get; set; }
        public decimal CommissionAmount { get; set; }
        public decimal CommissionMaximum { get; set; }
        public int CommissionMode { get; set; }
        public double CommissionPercentProfit { get; set; }
        public double CommissionPercentSale { get; set; }
        public string Description { get; set; }
        public bool FoodStampable { get; set; }
        public int Hqid { get; set; }
        public bool ItemNotDiscountable { get; set; }
        public DateTime? LastReceived { get; set; }
        /// <summary>
        /// LastUpdated and DateCreated are non-nullable, so a NULL in those result columns can't be
        /// stored.
        /// </summary>
        public DateTime LastUpdated { get; set; }
        public string Notes { get; set; }
        public double QuantityCommitted { get; set; }
        public int SerialNumberCount { get; set; }
        public double TareWeightPercent { get; set; }
        public string ItemLookupCode { get; set; }
        public string BarcodeNumber { get; set; }
        public int DepartmentID { get; set; }
        public int CategoryID { get; set; }
        public int MessageID { get; set; }
        public decimal Price { get; set; }
        public decimal PriceA { get; set; }
        public decimal PriceB { get; set; }
        public decimal PriceC { get; set; }
        public decimal SalePrice { get; set; }
        public DateTime? SaleStartDate { get; set; }
        public DateTime? SaleEndDate { get; set; }
        public int QuantityDiscountID { get; set; }
        public int TaxID { get; set; }
        public short ItemType { get; set; }
        public decimal Cost { get; set; }
        public double Quantity { get; set; }
        public double ReorderPoint { get; set; }
        public double RestockLevel { get; set; }
        public double TareWeight { get; set; }
        public int SupplierID { get; set; }
        public int TagAlongItem { get; set; }
        public double TagAlongQuantity { get; set; }
        public int ParentItem { get; set; }
        public double ParentQuantity { get; set; }
        public int BarcodeFormat { get; set; }
        public decimal PriceLowerBound { get; set; }
        public decimal PriceUpperBound { get; set; }
        public string PictureName { get; set; }
        public DateTime? LastSold { get; set; }
        public string ExtendedDescription { get; set; }
        public string SubDescription1 { get; set; }
        public string SubDescription2 { get; set; }
        public string SubDescription3 { get; set; }
        public string UnitOfMeasure { get; set; }
        public int SubCategoryID { get; set; }
        public bool QuantityEntryNotAllowed { get; set; }
        public bool PriceMustBeEntered { get; set; }
        public string BlockSalesReason { get; set; }
        public DateTime? BlockSalesAfterDate { get; set; }
        public double Weight { get; set; }
        public bool Taxable { get; set; }
        public long? DBTimeStamp { get; set; }
        public DateTime? BlockSalesBeforeDate { get; set; }
        public decimal LastCost { get; set; }
        public decimal ReplacementCost { get; set; }
        public bool WebItem { get; set; }
        public int BlockSalesType { get; set; }
        public int BlockSalesScheduleID { get; set; }
        public int SaleType { get; set; }
        public int SaleScheduleID { get; set; }
        public bool Consignment { get; set; }
        public DateTime? LastCounted { get; set; }
        public bool DoNotOrder { get; set; }
        public decimal Msrp { get; set; }
        public DateTime DateCreated { get; set; }
        public string Content { get; set; }
        public string UsuallyShip { get; set; }
        public int PhotoID { get; set; }
        public bool AllowThreePriceDigits { get; set; }
        public bool Weighed { get; set; }
        public bool Active { get; set; }
        public bool UseKitComponentCost { get; set; }
        public bool UseKitComponentPrice { get; set; }
        public int BarcodeType { get; set; }
        public string BarcodePriceEmbeddedFormat { get; set; }
        public int ChangeSrc { get; set; }
        public Guid SyncGUID { get; set; }
        public long? CreationDBTimeStamp { get; set; }
        /// <summary>
        /// Plain strings beside Item's int SupplierID and ParentItem, which stay the stored links.
        /// </summary>
        public string MainSupplier { get; set; }
        public string ParentItemDesc { get; set; }
    }
}

namespace Dallerel.Models.Dto.Common.Store
{
    /// <summary>A branch's store row (CreateBranch); maps to MSPOSL2S.Store.</summary>
    public class StoreDto
    {
        /// <summary>
        /// Same six properties and types as the Store entity.
        /// </summary>
        public int Id { get; set; }
        public int StoreNumber { get; set; }
        public string Name { get; set; }
        public bool IsLocalStore { get; set; }
        public int ChangeSrc { get; set; }
        public Guid SyncGUID { get; set; }
    }
}
