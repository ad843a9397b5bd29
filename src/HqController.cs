/*
 * Serves the HTTP endpoints under Api/Hq that manage the server-side request queue stored in
 * TelegramRequest, issue short-lived keys in TelegramToken, and pass branch commands on to
 * HqRequestHelper. Every action goes through the same injected data context and repeats one error
 * path: it logs the exception only when ShowClientRequestLogOnServer is set, then rethrows so Web
 * API still sees the failure. The queue actions read, delete or reset rows directly. The command
 * actions unpack their DTO and return whatever CommandResult the helper builds. No call order
 * between actions is required, because none of them keeps state between requests.
 */
using System;
using System.Data.Linq;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Web.Http;
using AutoMapper;
using MSPOSL2S;
using Dallerel.Models;
using Dallerel.Helper.HelperClasses;
using EltarelHq.Helper;
using SeldaVia.Common.EltarelAttributes;
using Newtonsoft.Json;
using Dallerel.Models.Dto.Hq;
using Dallerel.Models.Dto.Hq.Wizard;
using Swashbuckle.Swagger.Annotations;

namespace SeldaVia.Hq.Controllers
{
    /// <inheritdoc />
    /// <summary>
    /// Hq controller.
    /// </summary>
    [RoutePrefix("Api/Hq")]
    public partial class HqController : ApiController
    {
        /// <summary>
        /// Injected by the constructor and shared by every action in this class. The queue and
        /// token actions query and submit through it directly, and most helper-backed actions hand
        /// it to HqRequestHelper.
        /// </summary>
        private readonly IMsPosDataClassesDataContext _dataContext;

        /// <summary>
        /// Injected mapper. Among the actions here, only SendSuppliers270OnServer passes it on.
        /// </summary>
        private readonly IMapper _mapper;

        /// <inheritdoc />
        /// <summary>
        /// Initializes a new instance of the <see cref="T:SeldaVia.Hq.Controllers.HqController" /> class.
        /// </summary>
        /// <param name="dataContext">The data context.</param>
        /// <param name="mapper">The mapper.</param>
        public HqController(IMsPosDataClassesDataContext dataContext, IMapper mapper)
        {
            // Stores the injected dependencies as they are, with no null checks, so a missing
            // dependency surfaces only when an action first uses it.
            this._dataContext = dataContext;
            this._mapper = mapper;
        }

        #region Helpers

        /// <summary>
        /// Builds a line-oriented text dump of a transaction bundle, one record per line, with no
        /// reliance on controller state.
        /// </summary>
        private static string GenTextBundle(HqTransactionBundleData bundle)
        {
            // StringWriter ends each line with Environment.NewLine, so the line breaks follow the
            // host platform.
            var writer = new StringWriter();


            // The dump always starts with one empty line before any record, even when every
            // collection is empty. An empty bundle therefore yields just a single newline.
            writer.WriteLine();

            // Each collection is written in a fixed order, and each line is a two-letter tag, a
            // '#', then the item's JSON. For example, a batch item becomes "BA#{...}". A reader
            // splits on the first '#' to tell record kinds apart. Every collection must be
            // non-null, because foreach over null throws NullReferenceException.
            foreach (var item in bundle.Batches)
            {
                writer.WriteLine("BA#" + JsonConvert.SerializeObject(item));
            }

            foreach (var item in bundle.Tenders)
            {
                writer.WriteLine("TN#" + JsonConvert.SerializeObject(item));
            }

            foreach (var item in bundle.TenderTotals)
            {
                writer.WriteLine("TT#" + JsonConvert.SerializeObject(item));
            }

            foreach (var item in bundle.Transactions)
            {
                writer.WriteLine("TR#" + JsonConvert.SerializeObject(item));
            }

            foreach (var item in bundle.TransactionEntries)
            {
                writer.WriteLine("TS#" + JsonConvert.SerializeObject(item));
            }

            foreach (var item in bundle.TransactionEntryDetails)
            {
                writer.WriteLine("TD#" + JsonConvert.SerializeObject(item));
            }

            foreach (var item in bundle.CustomerAccountPayments)
            {
                writer.WriteLine("CA#" + JsonConvert.SerializeObject(item));
            }

            foreach (var item in bundle.Points)
            {
                writer.WriteLine("PO#" + JsonConvert.SerializeObject(item));
            }

            foreach (var item in bundle.TenderEntries)
            {
                writer.WriteLine("TE#" + JsonConvert.SerializeObject(item));
            }

            foreach (var item in bundle.AccountChargeChangeLogs)
            {
                writer.WriteLine("AC#" + JsonConvert.SerializeObject(item));
            }

            foreach (var item in bundle.DropPayouts)
            {
                writer.WriteLine("DP#" + JsonConvert.SerializeObject(item));
            }

            foreach (var item in bundle.Shippings)
            {
                writer.WriteLine("SH#" + JsonConvert.SerializeObject(item));
            }

            foreach (var item in bundle.SpecificDiscounts)
            {
                writer.WriteLine("SD#" + JsonConvert.SerializeObject(item));
            }

            // The records come out grouped by kind in the order above, not interleaved by
            // transaction.
            return writer.ToString();
        }

        /// <summary>
        /// Returns a value from minValue up to but not including maxValue. maxValue must exceed
        /// minValue: equal values make the unsigned divisor zero, and the modulo then throws
        /// DivideByZeroException.
        /// </summary>
        private static int SecureRandomNext(int minValue, int maxValue)
        {
            // A fresh provider is created and disposed on each call, so nothing is shared between
            // concurrent requests.
            var bytes = new byte[4];
            using (var rng = new RNGCryptoServiceProvider())
                rng.GetBytes(bytes);
            // The four random bytes are read as an unsigned int and reduced modulo the range
            // width. For example, with 1000 and 9999 the width is 8999; a raw value of 123456789
            // leaves remainder 8507, so the result is 9507.
            return minValue + (int)(BitConverter.ToUInt32(bytes, 0) % (uint)(maxValue - minValue));
        }

        #endregion



        /// <summary>
        /// لیست درخواست های سمت سرور
        /// </summary>
        /// <returns>لیست درخواست های سمت سرور</returns>
        [HttpGet]
        [SwaggerOperation(Tags = new[] { "Hq / Server" })]
        [Route("GetListOfRequestsOnServer")]
        [DynamicFilter]
        [HqFilter]
        public string GetListOfRequestsOnServer()
        {
            try
            {
                // Purges queue rows whose ExecuteDate is more than seven days old before listing.
                // It runs on every call and commits on its own, before the query below runs. Rows
                // with a NULL ExecuteDate fail the comparison and are never purged here.
                _dataContext.ExecuteCommand("delete from TelegramRequest where ExecuteDate< DateAdd(day,-7,GetDate())");
                // Returns at most the 100 newest non-deleted rows by Id. Lookup and store joins
                // are LEFT joins, so rows keep appearing without matches. RequestDescription then
                // falls back to the raw RequestCode, the store names fall back to empty strings,
                // and ExeDate becomes '-' when ExecuteDate is NULL.
                var requests = _dataContext.ExecuteQuery(typeof(HqRequestDto), @"SELECT TOP(100)
    x.Id,
    x.FromChatId,
    x.ToChatId,
    x.FromStoreId,
    x.ToStoreId,
    x.RequestCode,
    x.ErrorCode,
    x.ExecuteDate AS ExeTime,
    x.RepMinute,
    CASE
        WHEN y.Code IS NOT NULL THEN y.Title
        ELSE x.RequestCode
    END AS RequestDescription,
    CASE
        WHEN z.StoreNumber IS NOT NULL THEN z.Name
        ELSE ''
    END AS FromStoreFullName,
    CASE
        WHEN s.StoreNumber IS NOT NULL THEN s.Name
        ELSE ''
    END AS ToStoreFullName,
    x.Response AS ResponseDescription,
    x.Error AS ErrorDescription,
    CASE
        WHEN x.ExecuteDate IS NOT NULL THEN dbo.HrmMiladiToShamsi(x.ExecuteDate)
        ELSE '-'
    END AS ExeDate
FROM
    TelegramRequest AS x
LEFT JOIN
    Common.Lookup AS y
ON
    CAST(x.RequestCode AS INT) = y.Code
    AND y.Owner = 'HeadQuarter'
    AND y.Category = 'WorkSheetRequest'
LEFT JOIN
    Common.Lookup AS l
ON
    CAST(x.ResponseCode AS INT) = l.Code
    AND l.Owner = 'HeadQuarter'
    AND l.Category = 'WorkSheetResponse'
LEFT JOIN
    Common.Lookup AS er
ON
    CAST(x.ErrorCode AS INT) = er.Code
    AND er.Owner = 'HeadQuarter'
    AND er.Category = 'WorkSheetResError'
LEFT JOIN
    Store AS z
ON
    x.FromStoreId = z.StoreNumber
LEFT JOIN
    Store AS s
ON
    x.ToStoreId = s.StoreNumber
WHERE
    x.IsDeleted = 0
ORDER BY
    x.Id DESC;"); 

                // The query result is materialised into a list before serialising, so the database
                // read happens here. With reference preservation off, the JSON has no $id/$ref
                // markers. The JSON text is then handed to CompressHelper.ZipToBase64, and its
                // string is the response body.
                return CompressHelper.ZipToBase64(JsonConvert.SerializeObject(requests.Cast<HqRequestDto>().ToList(), new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.None }));
            }
            catch (Exception e)
            {
                // Logging depends on a global setting read at failure time. With the setting off,
                // the exception is still rethrown, just not recorded here.
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController").LogException("GetListOfRequestsOnServer", e);
                // A bare throw keeps the original stack trace and exception type, so
                // NotFoundException and other typed errors reach the Web API pipeline unchanged.
                throw;
            }
        }
        ///<summary>
        /// حذف دستور از صف سمت سرور
        /// </summary>
        ///<param name="id"> شناسه حذف </param>     
        /// <returns>وضعیت حذف </returns>
        [HttpDelete]
        [SwaggerOperation(Tags = new[] { "Hq / Server" })]
        [Route("DeleteRequestOnServer/{id}")]
        [DynamicFilter]
        [HqFilter]
        public IHttpActionResult DeleteRequestOnServer(int id)
        {
            try
            {
                // The query is deferred, so Any and First below each run their own database round
                // trip.
                var obj = _dataContext.TelegramRequest.Where(x => x.Id == id);
                if (!obj.Any())
                    throw new Dallerel.Models.Exceptions.NotFoundException($"دستور با شناسه {id} یافت نشد");
                // Only the first match is deleted. Id is compared for equality, so at most one row
                // is expected.
                _dataContext.TelegramRequest.DeleteOnSubmit(obj.First());
                // With ContinueOnConflict, LINQ to SQL attempts every pending change and reports
                // any concurrency conflicts together at the end, as a ChangeConflictException,
                // instead of stopping at the first.
                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);

                return Ok();
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController").LogException("DeleteRequestOnServer", e);
                throw;
            }
        }

        ///<summary>
        /// توکن تولید کردن 
        /// </summary>
        ///<param name="body"> پارامترهای تولید توکن </param>     
        /// <returns> تولید توکن موفق </returns>
        [HttpPost]
        [SwaggerOperation(Tags = new[] { "Hq / Server" })]
        [Route("GenerateTokenOnServer")]
        [DynamicFilter]
        [HqFilter]
        public GenerateChatTokenOnServerOutputDto GenerateTokenOnServer([FromBody] GenerateChatTokenOnServerInputDto body)
        {
            try
            {
                // The upper bound is exclusive, so the code lies in 1000–9998 and always has four
                // digits.
                int randomInt = SecureRandomNext(1000, 9999);
                // The key wraps the code in '#', so 4821 becomes "#4821#". Each DateTime.Now call
                // reads local server time, and the expiry is set five minutes after the second
                // reading. CreationDate and ExpireDate therefore come from separate clock reads.
                var obj = new TelegramToken
                {
                    BatchId = body.BatchNumber,
                    CreationDate = DateTime.Now,
                    EmployeeId = body.EmployeeId,
                    ExpireDate = DateTime.Now.AddMinutes(5),
                    IsAdminToken = body.IsAdmin,
                    TokenKey = $"#{randomInt}#"
                };
                _dataContext.TelegramToken.InsertOnSubmit(obj);
                // The token row is committed before the response is built, so the returned key
                // already exists in the database.
                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                // Only the key and its expiry go back to the caller; the batch, employee and admin
                // flag stay server-side.
                return new GenerateChatTokenOnServerOutputDto
                {
                    ExpireDate = obj.ExpireDate,
                    Key = obj.TokenKey
                };
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController").LogException("GenerateTokenOnServer", e);
                throw;
            }
        }
        ///<summary>
        /// Retry دستور در صف سمت سرور 
        /// </summary>
        ///<param name="id"> پارامترهای برای تغییر </param>     
        /// <returns> تغییر موفق </returns>
        [HttpGet]
        [SwaggerOperation(Tags = new[] { "Hq / Server" })]
        [Route("RetryRequestOnServer/{id}")]
        [DynamicFilter]
        [HqFilter]
        public bool RetryRequestOnServer(int id)
        {
            try
            {
                // The lookup matches the delete action: a missing id raises NotFoundException,
                // which is logged and rethrown below.
                var obj = _dataContext.TelegramRequest.Where(x => x.Id == id);
                if (!obj.Any())
                    throw new Dallerel.Models.Exceptions.NotFoundException($"دستور با شناسه {id} یافت نشد");
                var telegramRequest = obj.First();
                // Both result columns are set to empty strings rather than NULL. The row itself
                // stays in place, keeping its Id and ExecuteDate.
                telegramRequest.Response = "";
                telegramRequest.ResponseCode = "";

                // The row came from this context, so change tracking picks up the two assignments
                // without any explicit update call.
                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                return true;

            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController").LogException("RetryRequestOnServer", e);
                throw;
            }
        }





        ///<summary>
        /// توکن تولید کردن 
        /// </summary>
        ///<param name="body"> پارامترهای تولید توکن </param>     
        /// <returns> تولید توکن موفق </returns>
        [HttpPost]
        [SwaggerOperation(Tags = new[] { "Hq / Server" })]
        [Route("GenerateTokenOnServer")]
        [DynamicFilter]
        [HqFilter]
        [NonAction]
        public GenerateChatTokenOnServerOutputDto GetFullItemCountsOnServer([FromBody] GenerateChatTokenOnServerInputDto body)
        {
            try
            {
                // Repeats GenerateTokenOnServer step for step, including the log name used in its
                // catch. NonAction stops Web API from treating this overload as an action, so its
                // Route and HttpPost attributes are ignored. Requests to GetFullItemCountsOnServer
                // reach the overload that takes GetFullItemCountsOnServerDto.
                int randomInt = SecureRandomNext(1000, 9999);
                var obj = new TelegramToken
                {
                    BatchId = body.BatchNumber,
                    CreationDate = DateTime.Now,
                    EmployeeId = body.EmployeeId,
                    ExpireDate = DateTime.Now.AddMinutes(5),
                    IsAdminToken = body.IsAdmin,
                    TokenKey = $"#{randomInt}#"
                };
                _dataContext.TelegramToken.InsertOnSubmit(obj);
                _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                return new GenerateChatTokenOnServerOutputDto
                {
                    ExpireDate = obj.ExpireDate,
                    Key = obj.TokenKey
                };
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController").LogException("GenerateTokenOnServer", e);
                throw;
            }
        }
        /// <summary>
        /// تعداد همه کالا ها
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("GetFullItemCountsOnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult GetFullItemCountsOnServer([FromBody] GetFullItemCountsOnServerDto body)
        {
            try
            {
                // The branch list and repeat interval are passed through unchanged. Building the
                // command and its result is left entirely to the helper.
                return EltarelHq.Helper.HqRequestHelper.GetFullItemCounts(this._dataContext, body.Branches, body.RepeatMinutes);
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("GetFullItemCountsOnServer", e);
                throw;
            }
        }
        /// <summary>
        /// ارسال کالا بهنرسل شعبات
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("SendItemsToBranchesOnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult SendItemsToBranchesOnServer([FromBody] SendItemsToBranchesOnServerDto body)
        {
            try
            {
                // The cast assumes the authenticated identity is a ClaimsIdentity; any other
                // identity type throws InvalidCastException, which is logged and rethrown below.
                var employeeIdClaim = ((ClaimsIdentity)User.Identity).FindFirst("EmployeeId");
                if (employeeIdClaim == null)
                    throw new Exception("شناسه کاربری یافت نشد");
                // A non-numeric claim value makes Convert.ToInt32 throw FormatException before any
                // item is sent.
                var employeeId = Convert.ToInt32(employeeIdClaim.Value);
                // The resolved employee id is logged under the session name
                // BasicAuthenticationHandler, not HqController. It is logged on every call,
                // whatever the ShowClientRequestLogOnServer setting.
                Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("BasicAuthenticationHandler").LogInt("EmployeeId", employeeId);
                
                // The employee id comes from the caller's claims, not the request body. The items,
                // branches, price-announcement flag and all-stores flag from the body are passed
                // on as they are.
                return EltarelHq.Helper.HqRequestHelper.SendItemsToBranches(this._dataContext, employeeId, body.Items, body.Branches, body.IsBaseOnPriceAnnoucement, body.AllStores);
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("SendItemsToBranchesOnServer", e);
                throw;
            }
        }
        /// <summary>
        /// ارسال همه کالا ها 
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("SendAllItemsToBranchesOnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult SendAllItemsToBranchesOnServer([FromBody] SendAllItemsToBranchesOnServerDto body)
        {
            try
            {
                // Only the branch list and repeat minute are used; the item set is chosen by the
                // helper itself.
                return EltarelHq.Helper.HqRequestHelper.SendAllItemsToBranches(this._dataContext, body.Branches, body.RepeatMinute);
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("SendAllItemsToBranchesOnServer", e);
                throw;
            }
        }
        /// <summary>
        /// ارسال دستور اجرای کوئری 
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("ExecuteQueryOnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult ExecuteQueryOnServer([FromBody] ExecuteQueryOnServerDto body)
        {
            try
            {
                // The query text from the body is passed to the helper as it is, with the target
                // branches and repeat interval.
                return EltarelHq.Helper.HqRequestHelper.ExecuteQuery(this._dataContext, body.Branches, body.Query, body.RepeatMinute);
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("ExecuteQueryOnServer", e);
                throw;
            }
        }
        /// <summary>
        /// عکس های کالاها را به روز کن
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("UpdateItemPicturesOnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult UpdateItemPicturesOnServer([FromBody] UpdateItemPicturesOnServerDto body)
        {
            try
            {
                // This helper is called without the data context, unlike the other command actions
                // here.
                return EltarelHq.Helper.HqRequestHelper.UpdateItemPictures(body.Branches, body.RepeatMinute);
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("UpdateItemPicturesOnServer", e);
                throw;
            }
        }
        /// <summary>
        /// دستور 308
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("RecChangeRequest308OnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult RecChangeRequest308OnServer([FromBody] RecChangeRequest308OnServerDto body)
        {
            try
            {
                // Forwards the store number and change list as received; the result reflects only
                // what the helper reports.
                return EltarelHq.Helper.HqRequestHelper.RecChangeRequest308(this._dataContext, body.StoreNumber, body.RecChangeRequestList);
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("RecChangeRequest308OnServer", e);
                throw;
            }
        }
        /// <summary>
        /// دستور 309
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("RefChangeRequest309OnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult RefChangeRequest309OnServer([FromBody] RefChangeRequest309OnServerDto body)
        {
            try
            {
                // Same forwarding pattern as the 308 action, with the reference change list
                // instead.
                return EltarelHq.Helper.HqRequestHelper.RefChangeRequest309(this._dataContext, body.StoreNumber, body.RefChangeRequestList);
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("RefChangeRequest309OnServer", e);
                throw;
            }
        }
        /// <summary>
        /// دستور 701
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("StoreTransfer701OnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult StoreTransfer701OnServer([FromBody] StoreTransfer701OnServerDto body)
        {
            try
            {
                // The transfer list, description and date-time are all forwarded; none is checked
                // or defaulted here.
                return EltarelHq.Helper.HqRequestHelper.StoreTransfer701(this._dataContext, body.StoreNumber, body.StoreTransferList, body.TransferDescription, body.TransferDateTime);
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("StoreTransfer701OnServer", e);
                throw;
            }
        }
        /// <summary>
        /// ارسال اکسل تامین کنندگان
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("SendExcelSuppliers103OnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult SendExcelSuppliers103OnServer([FromBody] SendExcelSuppliers103OnServerDto body)
        {
            try
            {
                // The Excel file arrives base64-encoded. Invalid base64 makes
                // Convert.FromBase64String throw FormatException, and a null value makes it throw
                // ArgumentNullException, before the helper runs.
                return EltarelHq.Helper.HqRequestHelper.SendExcelSuppliers103(this._dataContext, Convert.FromBase64String(body.FileContent64), body.Branches);
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("SendExcelSuppliers103OnServer", e);
                throw;
            }
        }
        /// <summary>
        /// ارسال تامین کنندگان
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("SendSuppliers270OnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult SendSuppliers270OnServer([FromBody] SendSuppliers270OnServerDto body)
        {
            try
            {
                // The only action here that passes the injected mapper along, together with the
                // data context and the branch list.
                return EltarelHq.Helper.HqRequestHelper.SendSuppliers270(this._dataContext, this._mapper, body.Branches);
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("SendSuppliers270OnServer", e);
                throw;
            }
        }
        /// <summary>
        /// ارسال شجر کالا به شعبات
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("SendItemTreeToBranches204OnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult SendItemTreeToBranches204OnServer([FromBody] SendItemTreeToBranches204OnServerDto body)
        {
            try
            {
                // Sends only the branch list; the tree data itself is loaded by the helper through
                // the data context.
                return EltarelHq.Helper.HqRequestHelper.SendItemTreeToBranches204(this._dataContext, body.Branches);
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("SendItemTreeToBranches204OnServer", e);
                throw;
            }
        }
        /// <summary>
        /// دستور 101 اکسل ورود کالا
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("SendExcelItemReceipt101OnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult SendExcelItemReceipt101OnServer([FromBody] SendExcelItemReceipt101OnServerDto body)
        {
            try
            {
                // Decodes the uploaded file the same way as the supplier upload. Unlike that
                // action, it passes no branch list to the helper.
                return EltarelHq.Helper.HqRequestHelper.SendExcelItemReceipt101(this._dataContext, Convert.FromBase64String(body.FileContent64));
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("SendExcelItemReceipt101OnServer", e);
                throw;
            }
        }
        /// <summary>
        /// دستور 102 خرید کالا اکسل
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerOperation(Tags = new string[] { "Hq / Server" })]
        [Route("SendExcelItemPurchase102OnServer")]
        [DynamicFilter]
        [HqFilter]
        public CommandResult SendExcelItemPurchase102OnServer([FromBody] SendExcelItemPurchase102OnServerDto body)
        {
            try
            {
                // Same decode-then-forward path as the 101 upload, with the bytes handed to the
                // purchase helper.
                return EltarelHq.Helper.HqRequestHelper.SendExcelItemPurchase102(this._dataContext, Convert.FromBase64String(body.FileContent64));
            }
            catch (Exception e)
            {
                if (Dallerel.Helper.Setting.SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    Dallerel.EltarelLoggerCore.LogHelper.Instance.GetSmartSession("HqController")
                        .LogException("SendExcelItemPurchase102OnServer", e);
                throw;
            }
        }
    }
}
