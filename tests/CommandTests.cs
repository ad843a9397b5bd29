/*
 * Tests the head-office command endpoints from end to end. Each test builds a fresh HqServer and
 * seeds two branch stores plus one item, item chart row and supplier. It then posts a command as
 * the operator and checks two things: what each branch would pull from ListOfRequest, and what
 * GetListOfRequestsOnServer shows. Pull unzips and splits the branch feed, AssertListed checks the
 * operator's list, and Xlsx builds a real workbook in memory for the Excel commands. Seed, the
 * loops and AssertListed all read Branches, so its numbers and names must stay in step with the
 * expected values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using Dallerel.Models;
using Dallerel.Models.Dto.Hq;
using MSPOSL2S;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Hq.Tests
{
    /// <summary>
    /// The operator's commands, from the call to what the branch pulls with ListOfRequest.
    /// </summary>
    public class CommandTests
    {
        /// <summary>
        /// Store numbers and names shared by Seed and the assertions. The tests loop over its keys
        /// so that a branch a command does not target is checked for an empty list, and
        /// AssertListed compares ToStoreFullName against these names.
        /// </summary>
        private static readonly Dictionary<int, string> Branches = new Dictionary<int, string> { { 2, "North" }, { 3, "South" } };

        /// <summary>StoreNumber 2 has A1 and C3, store 3 has B2; the fourth row is empty.</summary>
        private static readonly string Sheet = Xlsx(new object[] { "StoreNumber", "ItemLookupCode", "Quantity" },
            new object[] { 2, "A1", 5 }, new object[] { 3, "B2", 1 }, new object[0], new object[] { 2, "C3", 2 });

        /// <summary>
        /// Columns: endpoint, expected RequestCode, expected list title, and a request body that
        /// JObject.Parse accepts with unquoted keys and single quotes. Then the expected RepMinute,
        /// a JSON path into the request's Parameters, and the string expected at that path. The 901
        /// row uses an empty path, which selects the parsed token itself, so its Parameters must be
        /// the query as a JSON string.
        /// </summary>
        [Theory]
        [InlineData("GetFullItemCountsOnServer", "401", "Full item counts", "{Branches:[2,3],RepeatMinutes:5}", 5, null, null)]
        [InlineData("SendItemsToBranchesOnServer", "201", "Send items to branches", "{Items:[1],Branches:[2,3],IsBaseOnPriceAnnoucement:true}", 0, "Items[0].ItemLookupCode", "A1")]
        [InlineData("SendAllItemsToBranchesOnServer", "202", "Send all items to branches", "{Branches:[2,3],RepeatMinute:3}", 3, null, null)]
        [InlineData("UpdateItemPicturesOnServer", "203", "Update item pictures", "{Branches:[2,3],RepeatMinute:7}", 7, null, null)]
        [InlineData("SendItemTreeToBranches204OnServer", "204", "Send item tree to branches", "{Branches:[2,3]}", 0, "[0].ItemDescription", "Dairy")]
        [InlineData("SendSuppliers270OnServer", "270", "Send suppliers", "{Branches:[2,3]}", 0, "[0].SupplierName", "Acme")]
        [InlineData("ExecuteQueryOnServer", "901", "Execute query", "{Branches:[2,3],Query:'DELETE FROM Store',RepeatMinute:2}", 2, "", "DELETE FROM Store")]
        [InlineData("SendExcelSuppliers103OnServer", "103", "Excel suppliers", "{Branches:[2,3],FileContent64:'SHEET'}", 0, "[2].ItemLookupCode", "C3")]
        [InlineData("RecChangeRequest308OnServer", "308", "Item receipt change request", "{StoreNumber:2,RecChangeRequestList:[{Number:'R1'}]}", 0, "[0].Number", "R1")]
        [InlineData("RefChangeRequest309OnServer", "309", "Item refund change request", "{StoreNumber:3,RefChangeRequestList:[{Number:'F1'}]}", 0, "[0].Number", "F1")]
        [InlineData("StoreTransfer701OnServer", "701", "Store transfer", "{StoreNumber:2,StoreTransferList:[{ItemLookupCode:'A1'}],TransferDescription:'move',TransferDateTime:'2024-01-02T00:00:00'}", 0, "TransferDescription", "move")]
        public void CommandReachesItsBranchesWithCodeAndParameters(string path, string code, string title, string body, int repeatMinute, string parameter, string expected)
        {
            // Disposing removes the server and its temp database folder, so each theory row starts
            // from empty tables.
            using (var hq = new HqServer())
            {
                Seed(hq);
                // Only the 103 row contains the SHEET marker, which is replaced by the base64
                // workbook before parsing.
                var json = JObject.Parse(body.Replace("SHEET", Sheet));
                // Target stores come from Branches or, for the change-request and transfer
                // commands, from the single StoreNumber wrapped in a one-element array;
                // {StoreNumber:3,...} gives [3].
                var stores = (json["Branches"] ?? new JArray(json["StoreNumber"])).Select(x => (int)x).ToList();

                // Read first asserts an HTTP success status, then the CommandResult itself must
                // report IsSuccess.
                Assert.True(HqServer.Read<CommandResult>(hq.Post(path, HqServer.Json(json))).IsSuccess);

                foreach (var branch in Branches.Keys)
                {
                    var requests = Pull(hq, branch);
                    // A targeted branch must get exactly one request and any other none; for the
                    // 309 row, branch 2 must see an empty list.
                    Assert.Equal(stores.Contains(branch) ? 1 : 0, requests.Count);
                    foreach (var request in requests)
                    {
                        Assert.Equal(code, request.RequestCode);
                        Assert.Equal(repeatMinute, request.RepMinute);
                        // Parameters is parsed as JSON and the given path is read as a string.
                        Assert.Equal(expected, request.Parameters == null ? null : (string)JToken.Parse(request.Parameters).SelectToken(parameter));
                    }
                }
                // The operator's list must hold one row per targeted store, with this code and
                // title.
                AssertListed(hq, code, title, stores);
            }
        }

        /// <summary>
        /// These two commands take no branch list; the test expects the target stores to come from
        /// the sheet's StoreNumber column.
        /// </summary>
        [Theory]
        [InlineData("SendExcelItemReceipt101OnServer", "101", "Excel item receipt")]
        [InlineData("SendExcelItemPurchase102OnServer", "102", "Excel item purchase")]
        public void ExcelSheetGoesToEachStoreWithItsRows(string path, string code, string title)
        {
            using (var hq = new HqServer())
            {
                Seed(hq);
                Assert.True(HqServer.Read<CommandResult>(hq.Post(path, HqServer.Json(new { FileContent64 = Sheet }))).IsSuccess);

                // From Sheet, store 2 has A1 and C3 in sheet order and store 3 has B2; no extra
                // entry is allowed, so the blank fourth row must be skipped.
                var expected = new Dictionary<int, string[]> { { 2, new[] { "A1", "C3" } }, { 3, new[] { "B2" } } };
                foreach (var branch in expected)
                {
                    // Assert.Single means each store gets one request carrying all of its rows,
                    // not one request per row.
                    var request = Assert.Single(Pull(hq, branch.Key));
                    Assert.Equal(code, request.RequestCode);
                    var rows = JArray.Parse(request.Parameters);
                    Assert.Equal(branch.Value, rows.Select(x => (string)x["ItemLookupCode"]));
                    // Every row keeps the StoreNumber of the store it was sent to.
                    Assert.All(rows, x => Assert.Equal(branch.Key, (int)x["StoreNumber"]));
                }
                AssertListed(hq, code, title, expected.Keys.ToList());
            }
        }

        [Fact]
        public void ItemsCarryTheCallersEmployeeIdAndAllStoresMeansEveryBranchButHeadOffice()
        {
            using (var hq = new HqServer())
            {
                Seed(hq);
                // AllStores takes the place of a Branches list, and Items holds 1, which the
                // pushed parameters must expand to the seeded item A1.
                var body = new { Items = new[] { 1 }, AllStores = true, IsBaseOnPriceAnnoucement = true };

                // Login(null, null) sends no Authorization header; the call must fail and must
                // queue no request at all.
                Assert.False(hq.Login(null, null).PostAsync("SendItemsToBranchesOnServer", HqServer.Json(body)).Result.IsSuccessStatusCode);
                using (var data = hq.Data())
                    Assert.Empty(data.TelegramRequest);

                Assert.True(HqServer.Read<CommandResult>(hq.Post("SendItemsToBranchesOnServer", HqServer.Json(body))).IsSuccess);
                // Store 1 is not in Branches and must receive nothing even with AllStores set.
                Assert.Empty(Pull(hq, 1));
                foreach (var branch in Branches.Keys)
                {
                    var parameters = JObject.Parse(Assert.Single(Pull(hq, branch)).Parameters);
                    // The body has no EmployeeId, so the 1 found here must come from the signed-in
                    // operator.
                    Assert.Equal(1, (int)parameters["EmployeeId"]);
                    Assert.True((bool)parameters["IsBaseOnPriceAnnoucement"]);
                    Assert.Equal("A1", (string)parameters["Items"].Single()["ItemLookupCode"]);
                }
            }
        }

        /// <summary>
        /// Each row has nothing to send: an empty Branches list, no Branches at all, a blank query,
        /// or a sheet with no StoreNumber column.
        /// </summary>
        [Theory]
        [InlineData("GetFullItemCountsOnServer", "{Branches:[]}")]
        [InlineData("UpdateItemPicturesOnServer", "{}")]
        [InlineData("SendSuppliers270OnServer", "{Branches:[]}")]
        [InlineData("ExecuteQueryOnServer", "{Branches:[2,3],Query:''}")]
        [InlineData("SendExcelItemReceipt101OnServer", "{FileContent64:'NOSTORE'}")]
        [InlineData("SendExcelItemPurchase102OnServer", "{FileContent64:'NOSTORE'}")]
        public void NothingToSendQueuesNothingAndFails(string path, string body)
        {
            using (var hq = new HqServer())
            {
                Seed(hq);
                // This sheet has only ItemLookupCode and Quantity, so no row names a store.
                var noStore = Xlsx(new object[] { "ItemLookupCode", "Quantity" }, new object[] { "A1", 5 });

                // The failure must come back inside CommandResult, because Read asserts an HTTP
                // success status first.
                Assert.False(HqServer.Read<CommandResult>(hq.Post(path, HqServer.Json(JObject.Parse(body.Replace("NOSTORE", noStore))))).IsSuccess);
                // No TelegramRequest row may exist, so a failing command must not leave part of
                // its work queued.
                using (var data = hq.Data())
                    Assert.Empty(data.TelegramRequest);
            }
        }

        /// <summary>
        /// Inserts exactly the values the 201, 204 and 270 rows expect to find in Parameters (A1,
        /// Dairy and Acme), saved with one SubmitChanges.
        /// </summary>
        private static void Seed(HqServer hq)
        {
            using (var data = hq.Data())
            {
                foreach (var branch in Branches)
                    data.Store.InsertOnSubmit(new Store { StoreNumber = branch.Key, Name = branch.Value, SyncGUID = Guid.NewGuid() });
                data.Item.InsertOnSubmit(new Item { ItemLookupCode = "A1", SyncGUID = Guid.NewGuid() });
                data.ItemChart.InsertOnSubmit(new ItemChart { ItemDescription = "Dairy", SyncGUID = Guid.NewGuid() });
                data.Supplier.InsertOnSubmit(new Supplier { SupplierName = "Acme" });
                data.SubmitChanges();
            }
        }

        /// <summary>What the branch sees: ListOfRequest, one JSON TelegramRequest a line.</summary>
        private static List<TelegramRequest> Pull(HqServer hq, int store)
        {
            // ListOfRequest answers with a JSON string of base64 compressed text, which unzips to
            // one serialized TelegramRequest per line.
            var text = Dallerel.Helper.HelperClasses.CompressHelper.UnzipFromBase64(HqServer.Read<string>(hq.Get("ListOfRequest/" + store)));
            // Splitting on both '\r' and '\n' and dropping empty entries handles CRLF and LF, and
            // an empty feed gives an empty list.
            return text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(JsonConvert.DeserializeObject<TelegramRequest>).ToList();
        }

        /// <summary>GetListOfRequestsOnServer shows one request a store with the code's title and both store names.</summary>
        private static void AssertListed(HqServer hq, string code, string title, List<int> stores)
        {
            var list = HqServer.Unzip<List<HqRequestDto>>(hq.Get("GetListOfRequestsOnServer"));
            // Both sides are sorted, so server order does not matter, but a missing or repeated
            // store fails.
            Assert.Equal(stores.OrderBy(x => x), list.Select(x => x.ToStoreId).OrderBy(x => x));
            Assert.All(list, x =>
            {
                Assert.Equal(code, x.RequestCode);
                Assert.Equal(title, x.RequestDescription);
                // Every row must come from head office.
                Assert.Equal("Head office", x.FromStoreFullName);
                Assert.Equal(Branches[x.ToStoreId], x.ToStoreFullName);
            });
        }

        /// <summary>A one-sheet .xlsx (inline strings, numbers), base64; an empty row array is a blank row.</summary>
        private static string Xlsx(params object[][] rows)
        {
            var sheet = new StringBuilder();
            // Each cell reference is a letter from 'A' plus the column index and the 1-based row
            // number; the third value of the second row becomes C2. Strings become escaped inline
            // strings and other values are written as numbers, and only single letters are built,
            // so at most 26 columns fit. An empty row array still gives an empty <row> element.
            for (var r = 0; r < rows.Length; r++)
                sheet.Append($"<row r=\"{r + 1}\">" + string.Concat(rows[r].Select((v, c) => v is string
                    ? $"<c r=\"{(char)('A' + c)}{r + 1}\" t=\"inlineStr\"><is><t>{SecurityElement.Escape((string)v)}</t></is></c>"
                    : $"<c r=\"{(char)('A' + c)}{r + 1}\"><v>{v}</v></c>")) + "</row>");
            // The SpreadsheetML main and relationships namespaces used by the workbook and sheet
            // parts.
            const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main", rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            // The smallest package these parts form: content types, a root relationship to the
            // workbook, a workbook naming Sheet1 as rId1, and a workbook relationship mapping rId1
            // to sheet1.xml.
            var parts = new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
                ["_rels/.rels"] = $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"{rel}/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                ["xl/workbook.xml"] = $"<workbook xmlns=\"{main}\" xmlns:r=\"{rel}\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"{rel}/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
                ["xl/worksheets/sheet1.xml"] = $"<worksheet xmlns=\"{main}\"><sheetData>{sheet}</sheetData></worksheet>",
            };
            using (var stream = new MemoryStream())
            {
                // The archive must be disposed before ToArray so its central directory is written;
                // ToArray still works after the archive closes the MemoryStream.
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                    foreach (var part in parts)
                        using (var writer = new StreamWriter(zip.CreateEntry(part.Key).Open()))
                            writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + part.Value);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
