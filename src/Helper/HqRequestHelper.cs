/*
 * Turns head-office actions into queued TelegramRequest rows, one per target branch, each carrying
 * a numeric request code and a JSON payload. Every public method picks its code, its branches and
 * how to build each branch's payload, then calls Queue, which inserts the rows and submits them
 * together. Excel uploads are first read into JSON objects. For codes 101 and 102 the target
 * branches come from each row's StoreNumber column rather than from the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.IO;
using System.Linq;
using AutoMapper;
using Dallerel.Models;
using Dallerel.Models.Dto.Hq;
using Dallerel.Singleton;
using ExcelDataReader;
using MSPOSL2S;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EltarelHq.Helper
{
    public static class HqRequestHelper
    {
        public static CommandResult SendExcelItemReceipt101(IMsPosDataClassesDataContext context, byte[] file) => QueueSheetByStore(context, 101, file);

        public static CommandResult SendExcelItemPurchase102(IMsPosDataClassesDataContext context, byte[] file) => QueueSheetByStore(context, 102, file);

        public static CommandResult SendExcelSuppliers103(IMsPosDataClassesDataContext context, byte[] file, List<int> branches)
        {
            var rows = ReadSheet(file);
            // An empty sheet passes null branches, which Queue turns into a failure result without
            // writing anything; otherwise every branch receives all rows.
            return Queue(context, 103, rows.Any() ? branches : null, store => rows, null);
        }

        public static CommandResult SendItemsToBranches(IMsPosDataClassesDataContext context, int employeeId, List<int> items, List<int> branches, bool isBaseOnPriceAnnoucement, bool allStores)
        {
            // Null or empty item ids give no rows, and with no rows nothing is queued even when
            // branches are given.
            var rows = items != null && items.Any() ? context.Item.Where(x => items.Contains(x.Id)).ToList() : new List<Item>();
            if (allStores)
                branches = context.Store.Where(x => !x.IsLocalStore).Select(x => x.StoreNumber).ToList();
            return Queue(context, 201, rows.Any() ? branches : null, store => new { Items = rows, IsBaseOnPriceAnnoucement = isBaseOnPriceAnnoucement, EmployeeId = employeeId }, null);
        }

        public static CommandResult SendAllItemsToBranches(IMsPosDataClassesDataContext context, List<int> branches, int? repeatMinute) => Queue(context, 202, branches, null, repeatMinute);

        /// <summary>
        /// Unlike the other methods, this one creates and disposes its own context.
        /// </summary>
        public static CommandResult UpdateItemPictures(List<int> branches, int? repeatMinute)
        {
            using (var context = MsPosDataClassesDataContext.Create())
                return Queue(context, 203, branches, null, repeatMinute);
        }

        /// <summary>
        /// The payload function runs once per branch, so ItemChart is read from the database once
        /// for each branch.
        /// </summary>
        public static CommandResult SendItemTreeToBranches204(IMsPosDataClassesDataContext context, List<int> branches) => Queue(context, 204, branches, store => context.ItemChart.ToList(), null);

        public static CommandResult SendSuppliers270(IMsPosDataClassesDataContext context, IMapper mapper, List<int> branches) => Queue(context, 270, branches, store => mapper.Map<List<SupplierDto>>(context.Supplier.ToList()), null);

        public static CommandResult RecChangeRequest308(IMsPosDataClassesDataContext context, int storeNumber, List<JObject> list) => Queue(context, 308, new List<int> { storeNumber }, store => list, null);

        public static CommandResult RefChangeRequest309(IMsPosDataClassesDataContext context, int storeNumber, List<JObject> list) => Queue(context, 309, new List<int> { storeNumber }, store => list, null);

        public static CommandResult GetFullItemCounts(IMsPosDataClassesDataContext context, List<int> branches, int? repeatMinutes) => Queue(context, 401, branches, null, repeatMinutes);

        public static CommandResult StoreTransfer701(IMsPosDataClassesDataContext context, int storeNumber, List<JObject> list, string description, DateTime dateTime) =>
            Queue(context, 701, new List<int> { storeNumber }, store => new { StoreTransferList = list, TransferDescription = description, TransferDateTime = dateTime }, null);

        /// <summary>
        /// A blank query sends null branches to Queue, so nothing is queued and a failure result
        /// comes back.
        /// </summary>
        public static CommandResult ExecuteQuery(IMsPosDataClassesDataContext context, List<int> branches, string query, int? repeatMinute) =>
            Queue(context, 901, string.IsNullOrWhiteSpace(query) ? null : branches, store => query, repeatMinute);

        /// <summary>
        /// One TelegramRequest per branch, with the JSON of parameters(branch) (none when parameters is null).
        /// </summary>
        private static CommandResult Queue(IMsPosDataClassesDataContext context, int code, IEnumerable<int> branches, Func<int, object> parameters, int? repeatMinute)
        {
            // Null branches are treated as an empty list, and an empty list returns the failure
            // result before any insert.
            var stores = branches?.ToList() ?? new List<int>();
            if (!stores.Any())
                return new CommandResult { IsSuccess = false, Message = "موردی برای ارسال وجود ندارد" };
            foreach (var store in stores)
            {
                // FromStoreId is this head office's number from SharedObjects, RepMinute is 0 when
                // no repeat is given, and the response and error fields start as empty strings;
                // parameters(store) runs once per branch, so each row gets its own JSON.
                context.TelegramRequest.InsertOnSubmit(new TelegramRequest
                {
                    FromStoreId = SharedObjects.StoreNumber,
                    ToStoreId = store,
                    RequestCode = code.ToString(),
                    Parameters = parameters == null ? null : JsonConvert.SerializeObject(parameters(store)),
                    RepMinute = repeatMinute ?? 0,
                    ResponseCode = "",
                    Response = "",
                    Error = "",
                    ErrorCode = "",
                    IsDeleted = false
                });
            }
            // All queued rows go to the database in one submit, and the success message includes
            // the number of branches.
            context.SubmitChanges(ConflictMode.ContinueOnConflict);
            return new CommandResult { IsSuccess = true, Message = $"{stores.Count} درخواست ثبت شد" };
        }

        private static CommandResult QueueSheetByStore(IMsPosDataClassesDataContext context, int code, byte[] file)
        {
            var rows = ReadSheet(file);
            // Rows with an empty or missing StoreNumber are dropped; for rows with StoreNumber 5,
            // 5 and 7, two requests are queued, with store 5 getting both of its rows and store 7
            // getting one.
            return Queue(context, code, rows.Select(x => (int?)x["StoreNumber"]).Where(x => x != null).Select(x => x.Value).Distinct(),
                store => rows.Where(x => (int?)x["StoreNumber"] == store).ToList(), null);
        }

        /// <summary>
        /// The first worksheet: its first row the column names, each further non-empty row one object.
        /// </summary>
        private static List<JObject> ReadSheet(byte[] file)
        {
            var rows = new List<JObject>();
            // ExcelReaderFactory detects the workbook format from the bytes, and because
            // NextResult is never called, only the first worksheet is read.
            using (var reader = ExcelReaderFactory.CreateReader(new MemoryStream(file)))
            {
                if (!reader.Read())
                    return rows;
                // A blank header cell gives an empty name, and a repeated name makes the later
                // column overwrite the earlier value in each row object.
                var names = Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i))).ToList();
                while (reader.Read())
                {
                    var row = new JObject();
                    for (var i = 0; i < names.Count; i++)
                        row[names[i]] = new JValue(reader.GetValue(i));
                    // A row whose cells are all null or whitespace is skipped, since a null cell
                    // becomes a JValue with empty text.
                    if (row.Values().Any(x => !string.IsNullOrWhiteSpace(x.ToString())))
                        rows.Add(row);
                }
            }
            return rows;
        }
    }
}
