/*
 * Receives compressed JSON uploads from branch clients and writes them into the head-office
 * database through the shared _dataContext. PostItemReceipt and PostItemRefund follow the same
 * path. They unzip and deserialize the body, and return the head-office id already recorded in a
 * sync table for the same local id and ChangeSrc. Otherwise they insert the header, then its rows,
 * then a sync record, all inside one TransactionScope. CreateBranch registers a store that a
 * branch sends about itself. Every endpoint logs failures only when a server setting allows it,
 * and always rethrows.
 */
using AutoMapper;
using MSPOSL2S;
using Dallerel.Helper.HelperClasses;
using Dallerel.Helper.Setting;
using Dallerel.Models.Dto.Common.Store;
using Dallerel.Models.Dto.Hq;
using Dallerel.Singleton;
using Dallerel.EltarelLoggerCore;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Transactions;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using Newtonsoft.Json.Serialization;
using SeldaVia.Common.EltarelAttributes;
using Swashbuckle.Swagger.Annotations;

namespace SeldaVia.Hq.Controllers
{
    public partial class HqController : ApiController
    {
        [HttpPost, SwaggerOperation(Tags = new[] { "Hq / Client" }), Route("PostItemReceipt"), DynamicFilter, HqFilter]
        public int PostItemReceipt(HttpRequestMessage request)
        {
            try
            {
                // The body is read synchronously as a Base64 string, unzipped by CompressHelper
                // and then parsed as JSON. A body that fails any of these steps throws and lands
                // in the catch block.
                var itemReceiptDto = JsonConvert.DeserializeObject<HqItemReceiptHeaderDto>(CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result));

                // The lookup key is the branch's own receipt id plus ChangeSrc, so two branches
                // may use the same local id without clashing. For example, LocalId 12 from
                // ChangeSrc 3, saved earlier as head-office id 57, returns 57 again, and no second
                // copy is inserted.
                var hqItemReceipt = _dataContext.HqItemReceiptSync.Where(x => x.ItemReceiptId == itemReceiptDto.LocalId && x.ChangeSrc == itemReceiptDto.ChangeSrc);

                if (hqItemReceipt.Any())
                {
                    return hqItemReceipt.First().ItemReceiptHqId;
                }

                // The scope is opened only after the duplicate check, so that read is outside the
                // transaction. The using declaration disposes the scope when the method leaves,
                // which rolls back every submit below unless Complete has been reached.
                using var scope = new TransactionScope();
                var itemReceiptHeader = new ItemReceipt()
                {
                    AccountingPONumber = itemReceiptDto.AccountingPONumber,
                    BatchID = itemReceiptDto.BatchID,
                    ChangeSrc = itemReceiptDto.ChangeSrc,
                    Committed = itemReceiptDto.Committed,
                    Created = itemReceiptDto.Created,
                    CreationDBTimeStamp = itemReceiptDto.CreationDBTimeStamp,
                    CurrencyID = itemReceiptDto.CurrencyID,
                    DateDelivered = itemReceiptDto.DateDelivered,
                    ExchangeRate = itemReceiptDto.ExchangeRate,
                    SyncGUID = itemReceiptDto.SyncGUID,
                    LastUpdated = itemReceiptDto.LastUpdated,
                    Number = itemReceiptDto.Number,
                    SupplierID = itemReceiptDto.SupplierID,
                    PurchaseOrderID = itemReceiptDto.PurchaseOrderID

                };

                _dataContext.ItemReceipt.InsertOnSubmit(itemReceiptHeader);

                // Submitting here, before the rows are built, fills itemReceiptHeader.Id with the
                // key the database generated. Without it, each entry would get zero as its
                // ItemReceiptID. With ContinueOnConflict, LINQ to SQL attempts all pending changes
                // and reports any collected conflicts in one exception afterwards.
                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);

                // A receipt with no Rows is still stored as a header and still gets a sync record.
                if (itemReceiptDto.Rows != null)
                {
                    foreach (var itemReceiptDetailDto in itemReceiptDto.Rows)
                    {
                        // ItemID is taken from HqItemId, the item's head-office id, and
                        // ItemReceiptID links each entry to the header just saved.
                        var itemReceiptEntry = new ItemReceiptEntry()
                        {
                            ChangeSrc = itemReceiptDetailDto.ChangeSrc,
                            CreationDBTimeStamp = itemReceiptDetailDto.CreationDBTimeStamp,
                            ItemDescription = itemReceiptDetailDto.ItemDescription,
                            SyncGUID = itemReceiptDetailDto.SyncGUID,
                            Quantity = itemReceiptDetailDto.Quantity,
                            ItemReceiptCost = itemReceiptDetailDto.ItemReceiptCost,
                            ItemID = itemReceiptDetailDto.HqItemId,
                            ItemNewPrice = itemReceiptDetailDto.ItemNewPrice,
                            ItemReceiptID = itemReceiptHeader.Id,
                            PurchaseOrderEntryID = itemReceiptDetailDto.PurchaseOrderEntryID,
                            SupplierListID = itemReceiptDetailDto.SupplierListID
                        };
                        _dataContext.ItemReceiptEntry.InsertOnSubmit(itemReceiptEntry);
                    }

                    // All entries are sent to the database in a single submit after the loop.
                    _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                }


                // The sync record links the branch's LocalId to the new head-office Id, and it is
                // what the lookup at the top finds on a repeat upload. EmployeeId is written as
                // zero, and CreationDBTimeStamp comes from the database function UfnGetNextDBTS.
                var hqItemReceiptSyncTable = new HqItemReceiptSync()
                {
                    SyncGUID = Guid.NewGuid(),
                    CreationDBTimeStamp = _dataContext.UfnGetNextDBTS(),
                    ChangeSrc = itemReceiptHeader.ChangeSrc,
                    EmployeeId = 0,
                    InsertDt = DateTime.Now,
                    ItemReceiptHqId = itemReceiptHeader.Id,
                    ItemReceiptId = itemReceiptDto.LocalId
                };

                _dataContext.HqItemReceiptSync.InsertOnSubmit(hqItemReceiptSyncTable);

                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);

                // Complete only marks the work for commit. The commit itself happens when the
                // scope is disposed as the method returns.
                scope.Complete();

                // The client receives the head-office id, which is the same value a later
                // duplicate upload of this receipt would receive.
                return itemReceiptHeader.Id;

            }
            catch (Exception ex)
            {
                // Logging depends on the server setting. The exception is rethrown either way with
                // its original stack, so the Web API pipeline produces the error response.
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                {
                    var session = LogHelper.Instance.GetSmartSession(nameof(HqController));
                    session.LogException("PostItemReceipt", ex);
                }

                throw;
            }
        }


        [HttpPost, SwaggerOperation(Tags = new[] { "Hq / Client" }), Route("PostItemRefund"), DynamicFilter, HqFilter]
        public int PostItemRefund(HttpRequestMessage request)
        {
            try
            {
                var itemRefundDto = JsonConvert.DeserializeObject<HqItemRefundHeaderDto>(CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result));

                // This uses the same duplicate rule as receipts, keyed on the refund's LocalId and
                // ChangeSrc in HqItemRefundSync.
                var hqItemRefund = _dataContext.HqItemRefundSync.Where(x => x.ItemRefundId == itemRefundDto.LocalId && x.ChangeSrc == itemRefundDto.ChangeSrc);

                if (hqItemRefund.Any())
                {
                    return hqItemRefund.First().ItemRefundHqId;
                }

                // This follows the same transaction flow as PostItemReceipt: submit the header to
                // obtain its Id, insert the entries, then add the sync record. Nothing is
                // committed unless Complete runs.
                using var scope = new TransactionScope();
                var itemRefundHeader = new ItemRefund()
                {
                    AccountingPONumber = itemRefundDto.AccountingPONumber,
                    BatchID = itemRefundDto.BatchID,
                    ChangeSrc = itemRefundDto.ChangeSrc,
                    Committed = itemRefundDto.Committed,
                    Created = itemRefundDto.Created,
                    CreationDBTimeStamp = itemRefundDto.CreationDBTimeStamp,
                    CurrencyID = itemRefundDto.CurrencyID,
                    DateDepartured = itemRefundDto.DateDepartured,
                    ExchangeRate = itemRefundDto.ExchangeRate,
                    SyncGUID = itemRefundDto.SyncGUID,
                    LastUpdated = itemRefundDto.LastUpdated,
                    Number = itemRefundDto.Number,
                    SupplierID = itemRefundDto.SupplierID,
                    PurchaseOrderID = itemRefundDto.PurchaseOrderID

                };

                _dataContext.ItemRefund.InsertOnSubmit(itemRefundHeader);

                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);


                // Each refund entry points at its header through itemRefundHeader.Id, which the
                // submit above has filled.
                foreach (var itemRefundDetailDto in itemRefundDto.Rows)
                {
                    var itemRefundEntry = new ItemRefundEntry()
                    {
                        ChangeSrc = itemRefundDetailDto.ChangeSrc,
                        CreationDBTimeStamp = itemRefundDetailDto.CreationDBTimeStamp,
                        ItemDescription = itemRefundDetailDto.ItemDescription,
                        SyncGUID = itemRefundDetailDto.SyncGUID,
                        Quantity = itemRefundDetailDto.Quantity,
                        ItemRefundCost = itemRefundDetailDto.ItemRefundCost,
                        ItemID = itemRefundDetailDto.HqItemId,
                        ItemRefundID = itemRefundHeader.Id,
                        PurchaseOrderEntryID = itemRefundDetailDto.PurchaseOrderEntryID,
                        SupplierListID = itemRefundDetailDto.SupplierListID
                    };
                    _dataContext.ItemRefundEntry.InsertOnSubmit(itemRefundEntry);
                }
                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);

                // This records the mapping from the branch's refund LocalId to the head-office
                // refund Id, so a resent refund returns early at the lookup.
                var hqItemRefundSyncTable = new HqItemRefundSync()
                {
                    SyncGUID = Guid.NewGuid(),
                    CreationDBTimeStamp = _dataContext.UfnGetNextDBTS(),
                    ChangeSrc = itemRefundHeader.ChangeSrc,
                    EmployeeId = 0,
                    InsertDt = DateTime.Now,
                    ItemRefundHqId = itemRefundHeader.Id,
                    ItemRefundId = itemRefundDto.LocalId
                };

                _dataContext.HqItemRefundSync.InsertOnSubmit(hqItemRefundSyncTable);

                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);

                scope.Complete();

                return itemRefundHeader.Id;

            }
            catch (Exception ex)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                {
                    var session = LogHelper.Instance.GetSmartSession(nameof(HqController));
                    session.LogException("PostItemRefund", ex);
                }

                throw;
            }
        }


        private static readonly ConcurrentDictionary<int, bool> _busyOnSaleData = new ConcurrentDictionary<int, bool>();

        [HttpPost, SwaggerOperation(Tags = new[] { "Hq / Client" }), Route("CreateBranch/{isOwner}"), DynamicFilter, HqFilter]
        public bool CreateBranch(bool isOwner, HttpRequestMessage request)
        {
            try
            {
                var storeDto = JsonConvert.DeserializeObject<StoreDto>(CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result));

                // Only a store flagged as the sender's local store is accepted, so a branch can
                // register itself but not another branch. The message text is returned to the
                // caller through the rethrown exception.
                if (!storeDto.IsLocalStore)
                {
                    throw new Exception("هر شعبه تنها می تواند خود را تعریف کند");
                }

                // StoreNumber must be unique among the stored stores. A match rejects the request
                // rather than updating the existing row.
                var store = _dataContext.Store.Where(x => x.StoreNumber == storeDto.StoreNumber);

                if (store.Any())
                {
                    throw new Exception("شعبه با این شماره پیش از این تعریف شده است");
                }

                // The flag is cleared before saving because, on the head-office side, the
                // registered branch is not the local store.
                storeDto.IsLocalStore = false;

                // isOwner comes from the route. True stamps ChangeSrc with this server's own store
                // number from SharedObjects, and false stores -1.
                if (isOwner)
                {
                    storeDto.ChangeSrc = SharedObjects.StoreNumber;
                }
                else
                {
                    storeDto.ChangeSrc = -1;
                }

                // A fresh SyncGUID replaces whatever the client sent.
                storeDto.SyncGUID = Guid.NewGuid();

                // AutoMapper converts the adjusted DTO into the Store entity, so the changes made
                // above to IsLocalStore, ChangeSrc and SyncGUID are what get persisted.
                _dataContext.Store.InsertOnSubmit(_mapper.Map<Store>(storeDto));

                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);

                // Success always returns true. Every failure reaches the caller as a rethrown
                // exception rather than as false.
                return true;

            }
            catch (Exception ex)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                {
                    var session = LogHelper.Instance.GetSmartSession(nameof(HqController));
                    session.LogException("CreateBranch", ex);
                }

                throw;
            }
        }
    }

}
