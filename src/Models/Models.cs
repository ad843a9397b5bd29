/*
 * Declares the plain data shapes the service passes around: the result every request helper
 * returns, a not-found exception, and DTOs for branch bundles, sync status and the wizard actions
 * that HqRequestHelper queues. None of them hold logic. The list properties on the bundle and
 * service types start as empty lists, while the wizard DTO lists have no initializer and stay null
 * when omitted.
 */
using System;
using System.Collections.Generic;
using MSPOSL2S;
using Newtonsoft.Json.Linq;

namespace Dallerel.Models
{
    /// <summary>
    /// Returned by every HqRequestHelper method; IsSuccess is false only when there was nothing to
    /// queue, and Message then gives the reason.
    /// </summary>
    public class CommandResult
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }
}

namespace Dallerel.Models.Exceptions
{
    public class NotFoundException : Exception
    {
        public NotFoundException(string message) : base(message)
        {
        }
    }
}

namespace Dallerel.Models.Dto.Hq
{
    public class GenerateChatTokenOnServerInputDto
    {
        public int BatchNumber { get; set; }
        public int EmployeeId { get; set; }
        public bool IsAdmin { get; set; }
    }

    public class GenerateChatTokenOnServerOutputDto
    {
        public DateTime ExpireDate { get; set; }
        public string Key { get; set; }
    }

    /// <summary>
    /// Only Batches, Transactions and TenderEntries are typed entities; every other part stays as
    /// raw JSON objects.
    /// </summary>
    public class HqTransactionBundleData
    {
        public List<HqBatch> Batches { get; set; } = new List<HqBatch>();
        public List<JObject> Tenders { get; set; } = new List<JObject>();
        public List<JObject> TenderTotals { get; set; } = new List<JObject>();
        public List<HqTransaction> Transactions { get; set; } = new List<HqTransaction>();
        public List<JObject> TransactionEntries { get; set; } = new List<JObject>();
        public List<JObject> TransactionEntryDetails { get; set; } = new List<JObject>();
        public List<JObject> CustomerAccountPayments { get; set; } = new List<JObject>();
        public List<JObject> Points { get; set; } = new List<JObject>();
        public List<HqTenderEntry> TenderEntries { get; set; } = new List<HqTenderEntry>();
        public List<JObject> AccountChargeChangeLogs { get; set; } = new List<JObject>();
        public List<JObject> DropPayouts { get; set; } = new List<JObject>();
        public List<JObject> Shippings { get; set; } = new List<JObject>();
        public List<JObject> SpecificDiscounts { get; set; } = new List<JObject>();
    }

    /// <summary>
    /// This is the input of OwnerPostBatchBundleData, which upserts Batch and every listed row;
    /// Batch must not be null, because that method sets its fields first.
    /// </summary>
    public class HqBatchBundleData
    {
        public HqBatch Batch { get; set; }
        public List<HqTransaction> Transactions { get; set; } = new List<HqTransaction>();
        public List<HqTenderEntry> TenderEntries { get; set; } = new List<HqTenderEntry>();
    }

    /// <summary>
    /// Has the same shape, used by FranchisePostBatchBundleData with the HqFranchise tables.
    /// </summary>
    public class HqFranchiseBatchBundleData
    {
        public HqFranchiseBatch Batch { get; set; }
        public List<HqFranchiseTransaction> Transactions { get; set; } = new List<HqFranchiseTransaction>();
        public List<HqFranchiseTenderEntry> TenderEntries { get; set; } = new List<HqFranchiseTenderEntry>();
    }

    /// <summary>A supplier as a branch receives it (request 270).</summary>
    public class SupplierDto
    {
        /// <summary>
        /// The mapper maps Supplier rows onto this type, so the JSON a branch receives carries only
        /// these two values.
        /// </summary>
        public int Id { get; set; }
        public string SupplierName { get; set; }
    }
}

namespace Dallerel.Models.Dto.Hq.Service
{
    public class SyncSituation
    {
        public int ChangeSrc { get; set; }
        public int? LatestBatchId { get; set; }
        public bool? IsApproved { get; set; }
        public int? LatestTransactionId { get; set; }
        public int? LatestTenderEntryId { get; set; }
    }

    public class PostAllClosedBatchListDto
    {
        public int StoreNumber { get; set; }
        public bool IsOwner { get; set; }
        public List<int> BatchList { get; set; } = new List<int>();
    }

    public class TelegramRequestDto
    {
        public int Id { get; set; }
        public string ResponseCode { get; set; }
        public string Response { get; set; }
        public string ErrorCode { get; set; }
        public string Error { get; set; }
    }
}

namespace Dallerel.Models.Dto.Hq.Wizard
{
    /// <summary>
    /// The wizard DTOs match the parameters of the HqRequestHelper method with the same name; a
    /// null Branches list reaches Queue as an empty list and produces a failure result.
    /// </summary>
    public class GetFullItemCountsOnServerDto
    {
        public List<int> Branches { get; set; }
        /// <summary>
        /// Null becomes a RepMinute of 0 on each queued request.
        /// </summary>
        public int? RepeatMinutes { get; set; }
    }

    public class SendItemsToBranchesOnServerDto
    {
        public List<int> Items { get; set; }
        public List<int> Branches { get; set; }
        public bool IsBaseOnPriceAnnoucement { get; set; }
        /// <summary>
        /// When true, SendItemsToBranches ignores Branches and targets every non-local store.
        /// </summary>
        public bool AllStores { get; set; }
    }

    public class SendAllItemsToBranchesOnServerDto
    {
        public List<int> Branches { get; set; }
        public int? RepeatMinute { get; set; }
    }

    public class ExecuteQueryOnServerDto
    {
        public List<int> Branches { get; set; }
        /// <summary>
        /// A blank Query queues nothing.
        /// </summary>
        public string Query { get; set; }
        public int? RepeatMinute { get; set; }
    }

    public class UpdateItemPicturesOnServerDto
    {
        public List<int> Branches { get; set; }
        public int? RepeatMinute { get; set; }
    }

    public class RecChangeRequest308OnServerDto
    {
        public int StoreNumber { get; set; }
        /// <summary>
        /// Serialized unchanged as the payload of the single request queued for StoreNumber.
        /// </summary>
        public List<JObject> RecChangeRequestList { get; set; }
    }

    public class RefChangeRequest309OnServerDto
    {
        public int StoreNumber { get; set; }
        public List<JObject> RefChangeRequestList { get; set; }
    }

    public class StoreTransfer701OnServerDto
    {
        public int StoreNumber { get; set; }
        public List<JObject> StoreTransferList { get; set; }
        public string TransferDescription { get; set; }
        public DateTime TransferDateTime { get; set; }
    }

    public class SendExcelSuppliers103OnServerDto
    {
        /// <summary>
        /// Holds the workbook as a string; the Excel methods of HqRequestHelper take the file as
        /// bytes and read only its first sheet.
        /// </summary>
        public string FileContent64 { get; set; }
        public List<int> Branches { get; set; }
    }

    public class SendSuppliers270OnServerDto
    {
        public List<int> Branches { get; set; }
    }

    public class SendItemTreeToBranches204OnServerDto
    {
        public List<int> Branches { get; set; }
    }

    public class SendExcelItemReceipt101OnServerDto
    {
        /// <summary>
        /// There are no Branches here, because code 101 sends each sheet row to the store named in
        /// its StoreNumber column.
        /// </summary>
        public string FileContent64 { get; set; }
    }

    public class SendExcelItemPurchase102OnServerDto
    {
        public string FileContent64 { get; set; }
    }
}
