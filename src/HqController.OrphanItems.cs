/*
 * Receives a batch of items from one store and records them centrally, returning the database ID
 * matched or created for each item lookup code. The compressed request body is unpacked into
 * newline-separated JSON items, and each line is handled on its own against the shared
 * _dataContext. SubmitChanges runs after each insert or update, so generated IDs are ready for the
 * next step that needs them. When isOwner is true, an item is matched by lookup code, barcode or
 * alias, and it is inserted together with its ItemAdditional row and item chart links only when
 * nothing matches. Otherwise department, category and item rows scoped to the store number are
 * inserted or updated in the franchise tables. The result map is serialized, compressed and
 * returned, and an unhandled exception stops the remaining lines after optional logging.
 */
using MSPOSL2S;
using Dallerel.Helper.HelperClasses;
using Dallerel.Helper.Setting;
using Dallerel.Models.Dto.Common;
using Dallerel.Models.Dto.Hq.Inventory;
using Dallerel.Singleton;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using SeldaVia.Common.EltarelAttributes;
using Swashbuckle.Swagger.Annotations;
using System.Data.Linq;
using Dallerel.EltarelLoggerCore;
using Newtonsoft.Json;
using Dallerel.Models.Dto.Hq;
using Dallerel.Models.Dto.Inventory;

namespace SeldaVia.Hq.Controllers
{
    public partial class HqController : ApiController
    {
        #region Posiflex Management
        /// <summary>
        /// Post all orphan Items To Server
        /// </summary>
        /// <param name="storeNumber">Store Number</param>
        /// <param name="isOwner">true if client is Owner</param>
        /// <param name="request">list of Orphan items</param>
        /// <returns>task</returns>
        [HttpPost]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("PostOrphanItems/{storeNumber}/{isOwner}")]
        [HqFilter]
        [DynamicFilter]
        public string PostOrphanItems(int storeNumber, bool isOwner, HttpRequestMessage request)
        {
            // Any exception below reaches the catch at the end, which may log it and then
            // rethrows. Rows already submitted for earlier lines stay saved, and the lines after
            // the failing one are not processed.
            try
            {


                // Blocks on the task's Result to read the body synchronously. The body is a base64
                // string of compressed data, not JSON.
                var requestString = request.Content.ReadAsStringAsync().Result;
                // After unzipping, the string holds one JSON item per line, which the reader below
                // splits with ReadLine.
                requestString = CompressHelper.UnzipFromBase64(requestString);
                // CommandTimeout is in seconds, so 20 * 60 = 1200 seconds, or 20 minutes, for each
                // database command, including the three-way lookup query and every SubmitChanges
                // in a large batch.
                _dataContext.CommandTimeout = 20 * 60;
                // Maps each ItemLookupCode to the ID that was matched or created. Dictionary.Add
                // throws ArgumentException when the same lookup code arrives on two lines, and
                // that ends the batch through the outer catch.
                var successList = new Dictionary<string, int>();
                LogHelper.Instance.GetSmartSession("HqHelper").LogMessage($"Orphan Items Received Successfully from store:{storeNumber} which ownership:{isOwner}");


                // StringReader returns null after the last line, and that null ends the loop
                // through the while test.
                var reader = new StringReader(requestString);
                string line;
                // The while test checks the line that was just read, so continue on an empty line
                // goes straight to that test and stops the loop, while a "[]" line is skipped and
                // reading goes on. For example, with the lines item1, blank, item2, only item1 is
                // processed.
                do
                {
                    line = reader.ReadLine();
                    // A "[]" line stands for an empty array and carries no item, so it is skipped
                    // rather than deserialized.
                    if (string.IsNullOrEmpty(line) || line == "[]")
                        continue;
                    // Each line must hold a single EltarelHqItem object. Malformed JSON throws
                    // here and ends the batch through the outer catch.
                    var hqitm = JsonConvert.DeserializeObject<EltarelHqItem>(line);
                    // isOwner chooses the target tables: the central Item tables when true, or the
                    // per-store HqFranchise tables when false.
                    if (isOwner)
                    {
                        // LINQ to SQL ExecuteQuery turns {0} into a SQL parameter bound to
                        // hqitm.ItemLookupCode, and that one value is tested in all three
                        // branches: as a lookup code, as a barcode, and as an alias. Rows are
                        // materialized as ItemDto.
                        var foundItems = _dataContext.ExecuteQuery(typeof(ItemDto),
                        #region Sql

                                        @"--------- ItemLookupCode
select i1.[BinLocation], i1.[BuydownPrice], i1.[BuydownQuantity], i1.[CommissionAmount], i1.[CommissionMaximum], i1.[CommissionMode], i1.[CommissionPercentProfit]
	, i1.[CommissionPercentSale], i1.[Description], i1.[FoodStampable], i1.[HQID], i1.[ItemNotDiscountable], i1.[LastReceived], i1.[LastUpdated], i1.[Notes]
	, i1.[QuantityCommitted], i1.[SerialNumberCount], i1.[TareWeightPercent], i1.[ID]
	
	, i1.[ItemLookupCode],i1.[BarcodeNumber]
	
	, i1.[DepartmentID], i1.[CategoryID], i1.[MessageID]
	, i1.[Price], i1.[PriceA], i1.[PriceB], i1.[PriceC], i1.[SalePrice], i1.[SaleStartDate], i1.[SaleEndDate], i1.[QuantityDiscountID], i1.[TaxID], i1.[ItemType], i1.[Cost]
	, i1.[Quantity], i1.[ReorderPoint], i1.[RestockLevel], i1.[TareWeight], i1.[SupplierID], i1.[TagAlongItem], i1.[TagAlongQuantity], i1.[ParentItem]
	, i1.[ParentQuantity], i1.[BarcodeFormat], i1.[PriceLowerBound], i1.[PriceUpperBound], i1.[PictureName], i1.[LastSold], i1.[ExtendedDescription]
	, i1.[SubDescription1], i1.[SubDescription2], i1.[SubDescription3], i1.[UnitOfMeasure], i1.[SubCategoryID], i1.[QuantityEntryNotAllowed]
	, i1.[PriceMustBeEntered], i1.[BlockSalesReason], i1.[BlockSalesAfterDate], i1.[Weight], i1.[Taxable], i1.[DBTimeStamp], i1.[BlockSalesBeforeDate]
	, i1.[LastCost], i1.[ReplacementCost], i1.[WebItem], i1.[BlockSalesType], i1.[BlockSalesScheduleID], i1.[SaleType], i1.[SaleScheduleID], i1.[Consignment]
	, i1.[LastCounted], i1.[DoNotOrder], i1.[MSRP], i1.[DateCreated], i1.[Content], i1.[UsuallyShip], i1.[PhotoID], i1.[AllowThreePriceDigits]
	, i1.[Weighed], i1.[Active], i1.[UseKitComponentCost], i1.[UseKitComponentPrice], i1.[BarcodeType], i1.[BarcodePriceEmbeddedFormat], i1.[ChangeSrc]
	, i1.[SyncGUID], i1.[CreationDBTimeStamp],ISNULL(s.SupplierName,N'') as MainSupplier,ISNULL(i2.[Description],N'') as ParentItemDesc
from dbo.Item i1
left join dbo.Supplier s on i1.SupplierID=s.Id
left join dbo.Item i2 on i1.ParentItem=i2.Id
Where i1.[ItemLookupCode]={0}
union all

--------- BarcodeNumber
select i1.[BinLocation], i1.[BuydownPrice], i1.[BuydownQuantity], i1.[CommissionAmount], i1.[CommissionMaximum], i1.[CommissionMode], i1.[CommissionPercentProfit]
	, i1.[CommissionPercentSale], i1.[Description], i1.[FoodStampable], i1.[HQID], i1.[ItemNotDiscountable], i1.[LastReceived], i1.[LastUpdated], i1.[Notes]
	, i1.[QuantityCommitted], i1.[SerialNumberCount], i1.[TareWeightPercent], i1.[ID]
	
	, i1.[ItemLookupCode],i1.[BarcodeNumber]
	
	, i1.[DepartmentID], i1.[CategoryID], i1.[MessageID]
	, i1.[Price], i1.[PriceA], i1.[PriceB], i1.[PriceC], i1.[SalePrice], i1.[SaleStartDate], i1.[SaleEndDate], i1.[QuantityDiscountID], i1.[TaxID], i1.[ItemType], i1.[Cost]
	, i1.[Quantity], i1.[ReorderPoint], i1.[RestockLevel], i1.[TareWeight], i1.[SupplierID], i1.[TagAlongItem], i1.[TagAlongQuantity], i1.[ParentItem]
	, i1.[ParentQuantity], i1.[BarcodeFormat], i1.[PriceLowerBound], i1.[PriceUpperBound], i1.[PictureName], i1.[LastSold], i1.[ExtendedDescription]
	, i1.[SubDescription1], i1.[SubDescription2], i1.[SubDescription3], i1.[UnitOfMeasure], i1.[SubCategoryID], i1.[QuantityEntryNotAllowed]
	, i1.[PriceMustBeEntered], i1.[BlockSalesReason], i1.[BlockSalesAfterDate], i1.[Weight], i1.[Taxable], i1.[DBTimeStamp], i1.[BlockSalesBeforeDate]
	, i1.[LastCost], i1.[ReplacementCost], i1.[WebItem], i1.[BlockSalesType], i1.[BlockSalesScheduleID], i1.[SaleType], i1.[SaleScheduleID], i1.[Consignment]
	, i1.[LastCounted], i1.[DoNotOrder], i1.[MSRP], i1.[DateCreated], i1.[Content], i1.[UsuallyShip], i1.[PhotoID], i1.[AllowThreePriceDigits]
	, i1.[Weighed], i1.[Active], i1.[UseKitComponentCost], i1.[UseKitComponentPrice], i1.[BarcodeType], i1.[BarcodePriceEmbeddedFormat], i1.[ChangeSrc]
	, i1.[SyncGUID], i1.[CreationDBTimeStamp],ISNULL(s.SupplierName,N'') as MainSupplier,ISNULL(i2.[Description],N'') as ParentItemDesc
from dbo.Item i1
left join dbo.Supplier s on i1.SupplierID=s.Id
left join dbo.Item i2 on i1.ParentItem=i2.Id
where i1.ItemLookupCode <> i1.BarcodeNumber And i1.BarcodeNumber={0}

union all

--------- Alias
select i1.[BinLocation], i1.[BuydownPrice], i1.[BuydownQuantity], i1.[CommissionAmount], i1.[CommissionMaximum], i1.[CommissionMode], i1.[CommissionPercentProfit]
	, i1.[CommissionPercentSale], i1.[Description], i1.[FoodStampable], i1.[HQID], i1.[ItemNotDiscountable], i1.[LastReceived], i1.[LastUpdated], i1.[Notes]
	, i1.[QuantityCommitted], i1.[SerialNumberCount], i1.[TareWeightPercent], i1.[ID]
	
	, i1.[ItemLookupCode],i1.[BarcodeNumber]
	
	, i1.[DepartmentID], i1.[CategoryID], i1.[MessageID]
	, i1.[Price], i1.[PriceA], i1.[PriceB], i1.[PriceC], i1.[SalePrice], i1.[SaleStartDate], i1.[SaleEndDate], i1.[QuantityDiscountID], i1.[TaxID], i1.[ItemType], i1.[Cost]
	, i1.[Quantity], i1.[ReorderPoint], i1.[RestockLevel], i1.[TareWeight], i1.[SupplierID], i1.[TagAlongItem], i1.[TagAlongQuantity], i1.[ParentItem]
	, i1.[ParentQuantity], i1.[BarcodeFormat], i1.[PriceLowerBound], i1.[PriceUpperBound], i1.[PictureName], i1.[LastSold], i1.[ExtendedDescription]
	, i1.[SubDescription1], i1.[SubDescription2], i1.[SubDescription3], i1.[UnitOfMeasure], i1.[SubCategoryID], i1.[QuantityEntryNotAllowed]
	, i1.[PriceMustBeEntered], i1.[BlockSalesReason], i1.[BlockSalesAfterDate], i1.[Weight], i1.[Taxable], i1.[DBTimeStamp], i1.[BlockSalesBeforeDate]
	, i1.[LastCost], i1.[ReplacementCost], i1.[WebItem], i1.[BlockSalesType], i1.[BlockSalesScheduleID], i1.[SaleType], i1.[SaleScheduleID], i1.[Consignment]
	, i1.[LastCounted], i1.[DoNotOrder], i1.[MSRP], i1.[DateCreated], i1.[Content], i1.[UsuallyShip], i1.[PhotoID], i1.[AllowThreePriceDigits]
	, i1.[Weighed], i1.[Active], i1.[UseKitComponentCost], i1.[UseKitComponentPrice], i1.[BarcodeType], i1.[BarcodePriceEmbeddedFormat], i1.[ChangeSrc]
	, i1.[SyncGUID], i1.[CreationDBTimeStamp],ISNULL(s.SupplierName,N'') as MainSupplier,ISNULL(i2.[Description],N'') as ParentItemDesc
from dbo.Item i1
	inner join dbo.Alias A on A.ItemID = i1.ID
	left join dbo.Supplier s on i1.SupplierID=s.Id
	left join dbo.Item i2 on i1.ParentItem=i2.Id

	Where A.Alias={0}", hqitm.ItemLookupCode
                        #endregion
                        );
                        // ToList runs the query once. The barcode branch excludes items whose
                        // BarcodeNumber equals their ItemLookupCode, so such an item is not
                        // returned twice for the same reason. A code that matches different items
                        // in different branches, such as one item's lookup code and another item's
                        // alias, still yields several rows.
                        var items = foundItems.Cast<ItemDto>().ToList();
                        if (items.Any())
                        {
                            // Only the first returned row's Id is used. The matched item is not
                            // updated with the incoming values, and nothing else is written for
                            // this line.
                            hqitm.HqId = items.First().Id;
                            successList.Add(hqitm.ItemLookupCode, hqitm.HqId);
                        }
                        else
                        {
                            // Builds a new central item in which most numeric fields are zero and
                            // most text fields empty. Description, prices, type, sale flag, MSRP,
                            // sub-descriptions, notes and weighing come from the store item.
                            // SaleType becomes 1 when OnSale is true and 0 otherwise. ChangeSrc
                            // falls back to FnGetStoreID when storeNumber is zero or negative, so
                            // 12 gives 12 but 0 gives the function's value. A BarcodeNumber of "
                            // " trims to length 0, so lookup code "A100" becomes the barcode. A
                            // null BarcodeNumber throws on Trim.
                            var item = new Item
                                {
                                    ExtendedDescription = hqitm.ExtendedDescription,
                                    UnitOfMeasure = "",
                                    PriceMustBeEntered = hqitm.PriceMustBeEntered,
                                    BlockSalesReason = "",
                                    BinLocation = "",
                                    PictureName = "",
                                    BuydownPrice = decimal.Zero,
                                    BuydownQuantity = 0,
                                    CommissionAmount = decimal.Zero,
                                    CommissionMaximum = decimal.Zero,
                                    CommissionMode = 0,
                                    CommissionPercentProfit = 0,
                                    CommissionPercentSale = 0,
                                    Description = hqitm.Description,
                                    FoodStampable = false,
                                    Hqid = 0,
                                    LastUpdated = DateTime.UtcNow,
                                    QuantityCommitted = 0,
                                    SerialNumberCount = 0,
                                    TareWeightPercent = 0,
                                    ItemLookupCode = hqitm.ItemLookupCode,
                                    DepartmentID = 0,
                                    CategoryID = 0,
                                    MessageID = 0,
                                    Price = hqitm.Price,
                                    PriceA = hqitm.PriceA,
                                    PriceB = hqitm.PriceB,
                                    PriceC = hqitm.PriceC,
                                    SalePrice = hqitm.SalePrice,
                                    QuantityDiscountID = 0,
                                    TaxID = 0,
                                    ItemType = (short)hqitm.ItemType,
                                    Cost = decimal.Zero,
                                    Quantity = 0,
                                    ReorderPoint = 0,
                                    RestockLevel = 0,
                                    TareWeight = 0,
                                    SupplierID = 0,
                                    TagAlongItem = 0,
                                    TagAlongQuantity = 0,
                                    ParentItem = 0,
                                    ParentQuantity = 0,
                                    BarcodeFormat = 8,
                                    PriceLowerBound = decimal.Zero,
                                    PriceUpperBound = decimal.Zero,
                                    SubCategoryID = 0,
                                    QuantityEntryNotAllowed = false,
                                    Weight = 0,
                                    Taxable = false,
                                    LastCost = decimal.Zero,
                                    ReplacementCost = decimal.Zero,
                                    WebItem = false,
                                    BlockSalesType = 0,
                                    BlockSalesScheduleID = 0,
                                    SaleType = hqitm.OnSale ? 1 : 0,
                                    SaleScheduleID = 0,
                                    Consignment = false,
                                    DoNotOrder = false,
                                    Msrp = hqitm.Msrp,
                                    DateCreated = DateTime.UtcNow,
                                    PhotoID = 0,
                                    AllowThreePriceDigits = false,
                                    BarcodeNumber = hqitm.BarcodeNumber.Trim().Length > 0 ? hqitm.BarcodeNumber : hqitm.ItemLookupCode,
                                    Active = true,
                                    UseKitComponentCost = true,
                                    UseKitComponentPrice = true,
                                    BarcodeType = 0,
                                    ChangeSrc = storeNumber <= 0 ? _dataContext.FnGetStoreID() : storeNumber,
                                    Content = "",
                                    UsuallyShip = "",
                                    BarcodePriceEmbeddedFormat = "",
                                    SubDescription1 = hqitm.SubDescription1,
                                    SubDescription2 = hqitm.SubDescription2,
                                    SubDescription3 = hqitm.SubDescription3,
                                    Notes = hqitm.Notes,
                                    Weighed = hqitm.Weighed

                                };
                            // InsertOnSubmit only queues the row. SubmitChanges writes it and
                            // fills item.Id from the database, which the success entry and the
                            // ItemAdditional and chart rows below all need.
                            _dataContext.Item.InsertOnSubmit(item);
                            // With ContinueOnConflict, LINQ to SQL attempts all pending changes
                            // and reports every concurrency conflict together in one
                            // ChangeConflictException afterwards, instead of stopping at the first
                            // one.
                            _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                            // The code is recorded as a success before the additional row and
                            // chart links are written. A later failure inside the chart block
                            // therefore leaves it in the result.
                            successList.Add(hqitm.ItemLookupCode, item.Id);
                            // The one-to-one extra row keyed by the new item's Id holds the custom
                            // dates, numbers and texts plus the weight and price types, with
                            // ImageFile set to 0.
                            var additional = new ItemAdditional
                            {
                                ItemId = item.Id,
                                CustomDate1 = hqitm.CustomDate1,
                                CustomDate2 = hqitm.CustomDate2,
                                CustomDate3 = hqitm.CustomDate3,
                                CustomDate4 = hqitm.CustomDate4,
                                CustomDate5 = hqitm.CustomDate5,
                                CustomNumber1 = hqitm.CustomNumber1,
                                CustomNumber2 = hqitm.CustomNumber2,
                                CustomNumber3 = hqitm.CustomNumber3,
                                CustomNumber4 = hqitm.CustomNumber4,
                                CustomNumber5 = hqitm.CustomNumber5,
                                CustomNumber6 = hqitm.CustomNumber6,
                                CustomNumber7 = hqitm.CustomNumber7,
                                CustomNumber8 = hqitm.CustomNumber8,
                                CustomNumber9 = hqitm.CustomNumber9,
                                CustomNumber10 = hqitm.CustomNumber10,
                                CustomText1 = hqitm.CustomText1,
                                CustomText2 = hqitm.CustomText2,
                                CustomText3 = hqitm.CustomText3,
                                CustomText4 = hqitm.CustomText4,
                                CustomText5 = hqitm.CustomText5,
                                CustomText6 = hqitm.CustomText6,
                                CustomText7 = hqitm.CustomText7,
                                CustomText8 = hqitm.CustomText8,
                                CustomText9 = hqitm.CustomText9,
                                CustomText10 = hqitm.CustomText10,
                                WeightType = hqitm.WeightType,
                                PriceType = hqitm.PriceType,
                                ImageFile = 0
                            };
                            // This row is submitted on its own. If it fails, the exception leaves
                            // the whole method even though the item itself is already saved.
                            _dataContext.ItemAdditional.InsertOnSubmit(additional);
                            _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                            #region  ItemChart
                            // Chart building is wrapped separately. Its exceptions are logged and
                            // swallowed, so the item, its additional row and its success entry
                            // stand, and the batch goes on to the next line.
                            try
                            {
                                // When TreeInfo is null or empty, the item gets no chart link at
                                // all.
                                if (hqitm.TreeInfo != null && hqitm.TreeInfo.Any())
                                {
                                    // The walk order after this reversal decides the links. A node
                                    // created at one index can serve as the parent of nodes at
                                    // higher indices, and only the node at the last index gets the
                                    // item attached.
                                    hqitm.TreeInfo.Reverse();
                                    for (int index = 0; index < hqitm.TreeInfo.Count; index++)
                                    {
                                        var leaf = hqitm.TreeInfo[index];
                                        // The query is deferred, so Any and First below each send
                                        // their own database query filtered by Code.
                                        var chart = _dataContext.ItemChart.Where(x => x.Code == leaf.Code);
                                        if (chart.Any())
                                        {
                                            // The node already exists, and only the last node
                                            // receives the item link. Earlier existing nodes are
                                            // left as they are.
                                            if (index == hqitm.TreeInfo.Count - 1)
                                            {
                                                //check if already vertical exist
                                                var sameVertical = _dataContext.ItemChartItems.Join(_dataContext.Item, x => x.ItemId, i => i.Id, (x, i) => new { x, i })
                                                    .Where(h => h.i.ItemLookupCode == hqitm.ItemLookupCode).Select(h => h.i);
                                                // The join matches ItemChartItems rows whose item
                                                // has this lookup code in any chart. If another Item
                                                // row with the same code is already linked, the new
                                                // item is not linked.
                                                if (!sameVertical.Any())
                                                {
                                                    // The link points at the first chart row with this
                                                    // code. It gets a new SyncGUID and a
                                                    // CreationDBTimeStamp from UfnGetNextDBTS.
                                                    var chartItem = new ItemChartItems()
                                                    {
                                                        CreationDBTimeStamp = _dataContext.UfnGetNextDBTS(),
                                                        ItemId = item.Id,
                                                        SyncGUID = Guid.NewGuid(),
                                                        ChartId = chart.First().Id
                                                    };
                                                    _dataContext.ItemChartItems.InsertOnSubmit(chartItem);
                                                    _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                                                }
                                            }
                                        }
                                        else
                                        {

                                            // The node is missing, so its parent is looked up by
                                            // ParentCode. If no row has that code, for a root node
                                            // or one whose parent is not yet created, parent stays
                                            // null and the new node gets a null ParentId, which
                                            // makes it top level.
                                            var parentChart = _dataContext.ItemChart.Where(x => x.Code == leaf.ParentCode);
                                            ItemChart parent = null;
                                            if (parentChart.Any())
                                            {
                                                parent = parentChart.First();
                                            }

                                            // A new chart node copies only Code and
                                            // ItemDescription from the leaf. ImageFile is 0, and
                                            // RelatedCatId and RelatedDepId stay null.
                                            var newChart = new ItemChart()
                                            {
                                                CreationDBTimeStamp = _dataContext.UfnGetNextDBTS(),
                                                SyncGUID = Guid.NewGuid(),
                                                Code = leaf.Code,
                                                ImageFile = 0,
                                                ItemDescription = leaf.ItemDescription,
                                                ParentId = parent?.Id,
                                                RelatedCatId = null,
                                                RelatedDepId = null
                                            };
                                            _dataContext.ItemChart.InsertOnSubmit(newChart);
                                            // Submit now so newChart.Id is set before it is used as
                                            // ChartId, and so later nodes in this loop can find
                                            // this code as their parent.
                                            _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);

                                            // This applies the same last-index rule as for
                                            // existing nodes, but links the item to the node just
                                            // created, whose Id was filled by the submit above.
                                            if (index == hqitm.TreeInfo.Count - 1)
                                            {
                                                // This is the same lookup-code check as for existing
                                                // nodes, so an item already linked under any chart
                                                // is not linked a second time.
                                                var sameVertical = _dataContext.ItemChartItems.Join(_dataContext.Item, x => x.ItemId, i => i.Id, (x, i) => new { x, i })
                                                    .Where(h => h.i.ItemLookupCode == hqitm.ItemLookupCode).Select(h => h.i);

                                                if (!sameVertical.Any())
                                                {
                                                    var chartItem = new ItemChartItems()
                                                    {
                                                        CreationDBTimeStamp = _dataContext.UfnGetNextDBTS(),
                                                        ItemId = item.Id,
                                                        SyncGUID = Guid.NewGuid(),
                                                        ChartId = newChart.Id
                                                    };
                                                    _dataContext.ItemChartItems.InsertOnSubmit(chartItem);
                                                    _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // The exception is logged to the HqHelper session. Any remaining
                                // chart nodes for this item are skipped, and processing continues
                                // with the next line.
                                LogHelper.Instance.GetSmartSession("HqHelper").LogException(ex);
                            }

                            #endregion


                        }


                    }
                    else
                    {
                        // Department, category and item rows here are all scoped by ChangeSrc ==
                        // storeNumber, so the same codes sent by two stores produce separate rows.
                        HqFranchiseDepartment department = null;
                        LogHelper.Instance.GetSmartSession("HqHelper").LogMessage("Checking Department:" + hqitm.DepartmentName);
                        // When DepartmentCode is null or empty, department stays null. A new item
                        // then keeps DepartmentID 0, and an existing item keeps its current
                        // department.
                        if (!String.IsNullOrEmpty(hqitm.DepartmentCode))
                        {
                            // The department is matched by code within this store. If several rows
                            // match, First picks one.
                            var dp = _dataContext.HqFranchiseDepartment.Where(x => x.Code == hqitm.DepartmentCode && x.ChangeSrc == storeNumber);
                            if (dp.Any())
                            {
                                department = dp.First();
                                // Only the name is refreshed on an existing department.
                                // SubmitChanges writes this tracked change right away.
                                department.Name = hqitm.DepartmentName;
                                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                            }
                            else
                            {
                                // A new department is active and stamped with the UTC time. Its Id
                                // is filled by the submit below, before the category and item use
                                // it.
                                department = new HqFranchiseDepartment()
                                {
                                    SyncGUID = Guid.NewGuid(),
                                    Active = true,
                                    ChangeSrc = storeNumber,
                                    Code = hqitm.DepartmentCode,
                                    CreationDBTimeStamp = _dataContext.UfnGetNextDBTS(),
                                    LastUpdated = DateTime.UtcNow,
                                    Name = hqitm.DepartmentName
                                };
                                _dataContext.HqFranchiseDepartment.InsertOnSubmit(department);
                                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);

                            }
                        }



                        LogHelper.Instance.GetSmartSession("HqHelper").LogMessage("Checking Category:" + hqitm.CategoryName);
                        HqFranchiseCategory category = null;
                        // Categories follow the same pattern as departments: match by code within
                        // this store, refresh or create the row, and leave it null when no code is
                        // sent.
                        if (!String.IsNullOrEmpty(hqitm.CategoryCode))
                        {
                            var cat = _dataContext.HqFranchiseCategory.Where(x => x.Code == hqitm.CategoryCode && x.ChangeSrc == storeNumber);
                            if (cat.Any())
                            {
                                category = cat.First();
                                category.Name = hqitm.CategoryName;
                                // An existing category is relinked only when a department was
                                // resolved for this line. Otherwise it keeps its previous
                                // DepartmentID.
                                if (department != null)
                                    category.DepartmentID = department.Id;
                                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                            }
                            else
                            {
                                // A new category gets DepartmentID 0 when the line carried no
                                // department code.
                                category = new HqFranchiseCategory()
                                {
                                    SyncGUID = Guid.NewGuid(),
                                    Active = true,
                                    ChangeSrc = storeNumber,
                                    Code = hqitm.CategoryCode,
                                    CreationDBTimeStamp = _dataContext.UfnGetNextDBTS(),
                                    LastUpdated = DateTime.UtcNow,
                                    Name = hqitm.CategoryName,
                                    DepartmentID = department?.Id ?? 0
                                };
                                _dataContext.HqFranchiseCategory.InsertOnSubmit(category);
                                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                            }
                        }


                        LogHelper.Instance.GetSmartSession("HqHelper").LogMessage("Checking Item:" + hqitm.Description);
                        // The item is matched only by ItemLookupCode within this store. Barcodes
                        // and aliases are not consulted, unlike in the owner lookup.
                        var selectitm = _dataContext.HqFranchiseItem.Where(x => x.ItemLookupCode == hqitm.ItemLookupCode && x.ChangeSrc == storeNumber);
                        if (selectitm.Any())
                        {
                            // The listed fields are overwritten with the incoming values, using
                            // the same barcode fallback and SaleType rule as the insert. Fields
                            // not assigned here, such as cost, quantity and supplier, keep their
                            // stored values.
                            var item = selectitm.First();
                            item.ExtendedDescription = hqitm.ExtendedDescription;
                            item.Description = hqitm.Description;
                            item.LastUpdated = DateTime.UtcNow;
                            item.ItemLookupCode = hqitm.ItemLookupCode;
                            item.Price = hqitm.Price;
                            item.PriceA = hqitm.PriceA;
                            item.PriceB = hqitm.PriceB;
                            item.PriceC = hqitm.PriceC;
                            item.SalePrice = hqitm.SalePrice;
                            item.ItemType = (short)hqitm.ItemType;
                            item.SaleType = hqitm.OnSale ? 1 : 0;
                            item.Msrp = hqitm.Msrp;
                            item.BarcodeNumber = hqitm.BarcodeNumber.Trim().Length > 0 ? hqitm.BarcodeNumber : hqitm.ItemLookupCode;
                            item.SubDescription1 = hqitm.SubDescription1;
                            item.SubDescription2 = hqitm.SubDescription2;
                            item.SubDescription3 = hqitm.SubDescription3;
                            item.Notes = hqitm.Notes;
                            item.Weighed = hqitm.Weighed;
                            item.PriceMustBeEntered = hqitm.PriceMustBeEntered;
                            // The stored creation stamp is replaced only when the store sent a
                            // non-null value.
                            if (hqitm.CreationDbTimeStamp != null)
                                item.CreationDBTimeStamp = hqitm.CreationDbTimeStamp;

                            // Department and category ids change only when they were resolved
                            // above. A line without those codes leaves the existing links
                            // untouched.
                            if (department != null)
                                item.DepartmentID = department.Id;
                            if (category != null)
                                item.CategoryID = category.Id;


                            // One submit writes all the assignments above as a single update of
                            // the tracked row.
                            _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                            // For an update, the result maps the code to the existing row's Id.
                            successList.Add(hqitm.ItemLookupCode, item.Id);
                        }
                        else
                        {

                            // The defaults match the owner insert, except that ChangeSrc is always
                            // storeNumber with no FnGetStoreID fallback. No additional row or
                            // chart link is created for franchise items.
                            var item = new HqFranchiseItem
                            {
                                ExtendedDescription = hqitm.ExtendedDescription,
                                UnitOfMeasure = "",
                                PriceMustBeEntered = hqitm.PriceMustBeEntered,
                                BlockSalesReason = "",
                                BinLocation = "",
                                PictureName = "",
                                BuydownPrice = decimal.Zero,
                                BuydownQuantity = 0,
                                CommissionAmount = decimal.Zero,
                                CommissionMaximum = decimal.Zero,
                                CommissionMode = 0,
                                CommissionPercentProfit = 0,
                                CommissionPercentSale = 0,
                                Description = hqitm.Description,
                                FoodStampable = false,
                                Hqid = 0,
                                LastUpdated = DateTime.UtcNow,
                                QuantityCommitted = 0,
                                SerialNumberCount = 0,
                                TareWeightPercent = 0,
                                ItemLookupCode = hqitm.ItemLookupCode,
                                DepartmentID = 0,
                                CategoryID = 0,
                                MessageID = 0,
                                Price = hqitm.Price,
                                PriceA = hqitm.PriceA,
                                PriceB = hqitm.PriceB,
                                PriceC = hqitm.PriceC,
                                SalePrice = hqitm.SalePrice,
                                QuantityDiscountID = 0,
                                TaxID = 0,
                                ItemType = (short)hqitm.ItemType,
                                Cost = decimal.Zero,
                                Quantity = 0,
                                ReorderPoint = 0,
                                RestockLevel = 0,
                                TareWeight = 0,
                                SupplierID = 0,
                                TagAlongItem = 0,
                                TagAlongQuantity = 0,
                                ParentItem = 0,
                                ParentQuantity = 0,
                                BarcodeFormat = 8,
                                PriceLowerBound = decimal.Zero,
                                PriceUpperBound = decimal.Zero,
                                SubCategoryID = 0,
                                QuantityEntryNotAllowed = false,
                                Weight = 0,
                                Taxable = false,
                                LastCost = decimal.Zero,
                                ReplacementCost = decimal.Zero,
                                WebItem = false,
                                BlockSalesType = 0,
                                BlockSalesScheduleID = 0,
                                SaleType = hqitm.OnSale ? 1 : 0,
                                SaleScheduleID = 0,
                                Consignment = false,
                                DoNotOrder = false,
                                Msrp = hqitm.Msrp,
                                DateCreated = DateTime.UtcNow,
                                PhotoID = 0,
                                AllowThreePriceDigits = false,
                                BarcodeNumber = hqitm.BarcodeNumber.Trim().Length > 0 ? hqitm.BarcodeNumber : hqitm.ItemLookupCode,
                                Active = true,
                                UseKitComponentCost = true,
                                UseKitComponentPrice = true,
                                BarcodeType = 0,
                                ChangeSrc = storeNumber,
                                Content = "",
                                UsuallyShip = "",
                                BarcodePriceEmbeddedFormat = "",
                                SubDescription1 = hqitm.SubDescription1,
                                SubDescription2 = hqitm.SubDescription2,
                                SubDescription3 = hqitm.SubDescription3,
                                Notes = hqitm.Notes,
                                Weighed = hqitm.Weighed
                            };
                            // The resolved department and category ids replace the zeros set in
                            // the initializer.
                            if (department != null)
                                item.DepartmentID = department.Id;
                            if (category != null)
                                item.CategoryID = category.Id;

                            _dataContext.HqFranchiseItem.InsertOnSubmit(item);
                            // After this submit, item.Id holds the generated key used in the
                            // result.
                            _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                            successList.Add(hqitm.ItemLookupCode, item.Id);

                        }
                    }
                } while (!string.IsNullOrEmpty(line));

                LogHelper.Instance.GetSmartSession("HqHelper").LogMessage("Reporting Problems On Server");
                LogHelper.Instance.GetSmartSession("HqHelper").LogMessage("Returning Result");
                // ProblemList is always an empty list. SuccessList holds the ID for every line
                // that was processed.
                var orphanResultDto = new OrphanItemsResultDto { ProblemList = new List<EltarelHqItem>(), SuccessList = successList };

                // The result JSON is compressed and base64-encoded, mirroring how the request body
                // was decoded, and returned to the caller as a string.
                return CompressHelper.ZipToBase64(JsonConvert.SerializeObject(orphanResultDto));
            }
            catch (Exception ex)
            {
                // Server-side logging depends on ShowClientRequestLogOnServer. The bare throw
                // rethrows with the original stack trace, so the caller sees the failure whatever
                // the setting.
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    LogHelper.Instance.GetSmartSession("HqController").LogException("PostOrphanItems", ex);
                throw;
            }
        }
        #endregion

    }
}
