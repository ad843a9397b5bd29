/*
 * Serves the head-office side of store sales sync. A store posts a Base64, compressed bundle of
 * sales data, which is unzipped and passed to the owner or franchise import helper according to
 * isOwner. The store can also ask for the highest batch, transaction and tender entry ids recorded
 * for it. It can send its closed batch numbers to learn which ones the server has not approved.
 * The _busyOnSaleData map holds a per-store flag that PostNewBundleData sets while importing and
 * clears afterwards, and PostAllClosedBatchList answers with an empty list while that flag is set.
 * Other endpoints return the full item list and store the result of a Telegram request.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Dallerel.Helper.HelperClasses;
using Dallerel.Helper.Setting;
using Dallerel.Models.Dto.Hq;
using Dallerel.Models.Dto.Hq.Service;
using Dallerel.EltarelLoggerCore;
using MSPOSL2S;
using Newtonsoft.Json;
using Swashbuckle.Swagger.Annotations;
using EltarelHq.Helper;
using SeldaVia.Common.EltarelAttributes;


namespace SeldaVia.Hq.Controllers
{
    public partial class HqController : ApiController
    {
        #region Sale New Bundle Data

        /// <summary>
        /// Imports one store's sales bundle and returns true once the helper finishes. Any failure
        /// clears the store's busy flag and rethrows, so the caller receives the error instead of
        /// false.
        /// </summary>
        [HttpPost]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("PostNewBundleData/{storeNumber}/{isOwner}")]
        [SeldaVia.Common.EltarelAttributes.DynamicFilter]
        [SeldaVia.Common.EltarelAttributes.HqFilter]
        public bool PostNewBundleData(int storeNumber, bool isOwner, HttpRequestMessage request)
        {
            #region LoopProtect

            // A store marked busy is rejected, so a client that retries while its previous bundle
            // is still being processed cannot start a second concurrent import for the same store.
            // TryUpdate and TryAdd check and mark the store in one step, so two posts arriving
            // together cannot both pass.
            if (_busyOnSaleData.ContainsKey(storeNumber))
            {
                // Starts as false, so if the lookup below fails, status stays false and no
                // exception is thrown here.
                var status = false;

                if (_busyOnSaleData.TryGetValue(storeNumber, out status))
                {
                    // If the entry is true, the request is rejected. If it is false, TryUpdate
                    // swaps it to true only if it is still false. When a second request flipped it
                    // first, TryUpdate returns false and this request throws.
                    if (status || !_busyOnSaleData.TryUpdate(storeNumber, true, false))
                        throw new Exception("Already busy on Store:" + storeNumber);
                }
            }
            else if (!_busyOnSaleData.TryAdd(storeNumber, true))
                throw new Exception("Already busy on Store:" + storeNumber);

            #endregion

            try
            {
                #region LoopProtect

                // Sets the flag to true again, adding the entry if it is absent. In the normal
                // path the check above has already left it true.
                if (_busyOnSaleData.ContainsKey(storeNumber))
                {
                    _busyOnSaleData[storeNumber] = true;
                }
                else
                {
                    _busyOnSaleData.TryAdd(storeNumber, true);
                }

                #endregion



                // The body is read synchronously through Result. It is expected to be a Base64
                // string of compressed text, and the unzipped text goes to the import helper
                // unchanged.
                var requestString = CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result);

                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                {
                    // The name is a hyphen-free Guid plus the store number, for example "<32 hex
                    // chars>-S12.txt" for store 12. Each dump therefore gets its own file, and
                    // only the path is logged, not the content.
                    var fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString().Replace("-", "") + "-S" + storeNumber + ".txt");
                    File.WriteAllText(fileName, requestString);
                    LogHelper.Instance.GetSmartSession("HqHelper").LogMessage(fileName);
                }
                // isOwner chooses the owner or franchise import helper. GetCurrentSituationOfSync
                // and PostAllClosedBatchList make the same split between the HqBatch and
                // HqFranchiseBatch tables.
                if (isOwner)
                {
                    LogHelper.Instance.GetSmartSession("HqHelper").LogMessage($"اطلاعات شعبه:{storeNumber} دریافت شد");

                    HqHelper.OwnerPostNewBundleData(_dataContext, storeNumber, requestString);

                    LogHelper.Instance.GetSmartSession("HqHelper").LogMessage($" بررسی اطلاعات شعبه:{storeNumber} پایان یافت");
                }
                else
                {
                    LogHelper.Instance.GetSmartSession("HqHelper").LogMessage($"اطلاعات نمایندگی:{storeNumber} دریافت شد");

                    HqHelper.FranchisePostNewBundleData(_dataContext, storeNumber, requestString);

                    LogHelper.Instance.GetSmartSession("HqHelper").LogMessage($" بررسی اطلاعات نمایندگی:{storeNumber} پایان یافت");
                }


                #region LoopProtect

                // The flag is cleared only after the helper returns, so the same store cannot
                // start another import until then.
                _busyOnSaleData[storeNumber] = false;

                #endregion


                return true;

            }
            catch (Exception ex)
            {
                // The exception is logged only when the client-request log setting is on. It is
                // rethrown either way, and throw; keeps the original stack trace.
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer) LogHelper.Instance.GetSmartSession("HqController").LogException(nameof(PostNewBundleData), ex);

                #region LoopProtect

                // Leaves the entry in place with false. The check at the top treats false as free,
                // so a failed import does not lock the store.
                if (_busyOnSaleData.ContainsKey(storeNumber))
                {
                    _busyOnSaleData[storeNumber] = false;
                }

                #endregion

                throw;
            }
        }

        /// <summary>
        /// مشخص کردن می کند که اطلاعات مرکزی شعب به چه میزان بروزرسانی شده است
        /// </summary>
        [HttpGet]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("GetCurrentSituationOfSync/{storeNumber}/{isOwner}")]
        [SeldaVia.Common.EltarelAttributes.DynamicFilter]
        [SeldaVia.Common.EltarelAttributes.HqFilter]
        public string GetCurrentSituationOfSync(int storeNumber, bool isOwner)
        {
            try
            {
                // Any value not found below keeps its default in SyncSituation. Only ChangeSrc is
                // always set, to the requested store number.
                var result = new SyncSituation
                {
                    ChangeSrc = storeNumber
                };

                if (isOwner)
                {
                    // The query is deferred, so Any and First each run a query. With batches 5, 7
                    // and 6, the descending order makes First return batch 7 and its DataApproved
                    // value.
                    var localBatchNumber =
                    _dataContext.HqBatch.Where(x => x.ChangeSrc == storeNumber)
                        .OrderByDescending(x => x.LocalBatchNumber)
                        .Select(x => new { x.LocalBatchNumber, x.DataApproved });
                    if (localBatchNumber.Any())
                    {
                        var first = localBatchNumber.First();
                        result.LatestBatchId = first.LocalBatchNumber;
                        result.IsApproved = first.DataApproved;
                    }

                    // LatestTransactionId is the highest LocalId recorded for this store in
                    // HqTransaction.
                    var transactionNumber = _dataContext.HqTransaction.Where(x => x.ChangeSrc == storeNumber)
                               .OrderByDescending(x => x.LocalId).Select(x => x.LocalId);
                    if (transactionNumber.Any())
                    {
                        result.LatestTransactionId =
                            transactionNumber.First();
                    }

                    // LatestTenderEntryId is likewise the highest LocalId for this store in
                    // HqTenderEntry.
                    var tenderEntryNumber = _dataContext.HqTenderEntry.Where(x => x.ChangeSrc == storeNumber)
                            .OrderByDescending(x => x.LocalId).Select(x => x.LocalId);
                    if (tenderEntryNumber.Any())
                    {
                        result.LatestTenderEntryId =
                            tenderEntryNumber.First();
                    }
                }
                else
                {
                    // The franchise branch repeats the owner queries against the HqFranchiseBatch,
                    // HqFranchiseTransaction and HqFranchiseTenderEntry tables.
                    var localBatchNumber =
                                _dataContext.HqFranchiseBatch.Where(x => x.ChangeSrc == storeNumber)
                                            .OrderByDescending(x => x.LocalBatchNumber)
                                            .Select(x => new { x.LocalBatchNumber, x.DataApproved });
                    if (localBatchNumber.Any())
                    {
                        var first = localBatchNumber.First();
                        result.LatestBatchId = first.LocalBatchNumber;
                        result.IsApproved = first.DataApproved;
                    }

                    var transactionNumber = _dataContext.HqFranchiseTransaction.Where(x => x.ChangeSrc == storeNumber)
                                                        .OrderByDescending(x => x.LocalId).Select(x => x.LocalId);
                    if (transactionNumber.Any())
                    {
                        result.LatestTransactionId =
                            transactionNumber.First();
                    }

                    var tenderEntryNumber =
                        _dataContext.HqFranchiseTenderEntry.Where(x => x.ChangeSrc == storeNumber)
                                    .OrderByDescending(x => x.LocalId)
                                    .Select(x => x.LocalId);
                    if (tenderEntryNumber.Any())
                    {
                        result.LatestTenderEntryId =
                            tenderEntryNumber.First();
                    }
                }
                // The result is serialized to JSON and then zipped to Base64, the same encoding
                // this controller unzips from posted bundles.
                return CompressHelper.ZipToBase64(JsonConvert.SerializeObject(result));

            }
            catch (Exception ex)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer) LogHelper.Instance.GetSmartSession("HqController").LogException(nameof(GetCurrentSituationOfSync), ex);
                throw;
            }


        }

        #endregion

        /// <summary>
        /// Returns the client's batch numbers that the server does not hold as approved for that
        /// store.
        /// </summary>
        [HttpPost]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("PostAllClosedBatchList")]
        [SeldaVia.Common.EltarelAttributes.DynamicFilter]
        [SeldaVia.Common.EltarelAttributes.HqFilter]
        public List<int> PostAllClosedBatchList(HttpRequestMessage request)
        {
            try
            {
                var requestString = CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result);

                // The body is unzipped from Base64 and deserialized to get StoreNumber, IsOwner
                // and BatchList.
                var postRequestObject = JsonConvert.DeserializeObject<PostAllClosedBatchListDto>(requestString);

                #region LoopProtect

                // While an import for this store is flagged busy, an empty list is returned at
                // once and no batch table is queried.
                if (_busyOnSaleData.ContainsKey(postRequestObject.StoreNumber))
                {
                    bool status;

                    if (_busyOnSaleData.TryGetValue(postRequestObject.StoreNumber, out status))
                    {
                        if (status)
                            return new List<int>();
                    }
                }

                #endregion

                if (postRequestObject.IsOwner)
                {
                    LogHelper.Instance.GetSmartSession("HqController").LogMessage($"در حال یافتن بچ های ارسال نشده یا تایید نشده شعبه {postRequestObject.StoreNumber}");
                    // A batch counts as approved only when DataApproved is non-null and true. A
                    // batch that is absent, null or false stays in the result.
                    var approvedBatches = _dataContext.HqBatch.Where(x => x.ChangeSrc == postRequestObject.StoreNumber && x.DataApproved != null && x.DataApproved.Value).Select(x => x.LocalBatchNumber);

                    // Except works on sets, so it also drops duplicates. A client list of
                    // [3,4,5,5] with approved {3} yields [4,5], and an empty client list yields an
                    // empty result.
                    var result = postRequestObject.BatchList.Except(approvedBatches).ToList();
                    LogHelper.Instance.GetSmartSession("HqController").LogMessage($"اتمام یافتن بچ های ارسال نشده یا تایید نشده شعبه {postRequestObject.StoreNumber}");
                    return result;
                }
                else
                {
                    LogHelper.Instance.GetSmartSession("HqController").LogMessage($"در حال یافتن بچ های ارسال نشده یا تایید نشده نمایندگی {postRequestObject.StoreNumber}");
                    // Applies the same approval test to HqFranchiseBatch for franchise stores.
                    var approvedBatches = _dataContext.HqFranchiseBatch.Where(x => x.ChangeSrc == postRequestObject.StoreNumber && x.DataApproved != null && x.DataApproved.Value).Select(x => x.LocalBatchNumber);

                    var result = postRequestObject.BatchList.Except(approvedBatches).ToList();
                    LogHelper.Instance.GetSmartSession("HqController").LogMessage($"اتمام یافتن بچ های ارسال نشده یا تایید نشده نمایندگی {postRequestObject.StoreNumber}");
                    return result;
                }
            }
            catch (Exception ex)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer) LogHelper.Instance.GetSmartSession("HqController").LogException(nameof(PostAllClosedBatchList), ex);
                throw;
            }

        }

        /// <summary>
        /// Loads the whole Item table into memory, with no store filter. It returns the rows as
        /// JSON zipped to Base64.
        /// </summary>
        [HttpGet]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("GetAllItems")]
        [SeldaVia.Common.EltarelAttributes.DynamicFilter]
        [SeldaVia.Common.EltarelAttributes.HqFilter]
        public string GetAllItems()
        {
            try
            {
                var items = _dataContext.Item.ToList();

                return CompressHelper.ZipToBase64(JsonConvert.SerializeObject(items));
            }
            catch (Exception ex)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer) LogHelper.Instance.GetSmartSession("HqController").LogException(nameof(GetAllItems), ex);
                throw;
            }


        }

        /// <summary>
        /// Records the execution result that a client reports for an existing TelegramRequest row,
        /// looked up by Id.
        /// </summary>
        [HttpPost]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("RequestState")]
        [SeldaVia.Common.EltarelAttributes.DynamicFilter]
        [SeldaVia.Common.EltarelAttributes.HqFilter]
        public bool RequestState([FromBody]TelegramRequestDto postRequestObject)
        {
            try
            {
                // Requires the Pos.General.AccessManagerView role. The message tells a user whose
                // roles changed recently to sign in again, because the role check reads the
                // current principal.
                if (!User.IsInRole("Pos.General.AccessManagerView"))
                {
                    throw new UnauthorizedAccessException("#Pos.General.AccessManagerView#\r\nاگر به تازگی تغییر داده اید مجددا وارد شوید");
                }

                // An unknown Id throws instead of creating a row, so only requests already stored
                // can be updated.
                var cmd = _dataContext.TelegramRequest.Where(x => x.Id == postRequestObject.Id);
                if (!cmd.Any()) throw new Exception("Telegram Request Not Found!");

                var item = cmd.First();

                item.Error = postRequestObject.Error;
                item.ErrorCode = postRequestObject.ErrorCode;
                // ExecuteDate takes the server's local clock at the time of this call, not a time
                // sent by the client.
                item.ExecuteDate = DateTime.Now;
                item.ResponseCode = postRequestObject.ResponseCode;
                item.Response = postRequestObject.Response;


                // With ContinueOnConflict, LINQ to SQL attempts every pending update and gathers
                // all conflicts before throwing ChangeConflictException. Any exception reaches the
                // catch below and is rethrown.
                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);

                return true;
            }
            catch (Exception ex)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer) LogHelper.Instance.GetSmartSession("HqController").LogException(nameof(RequestState), ex);
                throw;
            }
        }



    }
}
