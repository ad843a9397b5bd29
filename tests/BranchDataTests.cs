/*
 * Runs head-office endpoints end to end against an HqServer that each test creates and disposes,
 * then checks the rows that land in its database. A test seeds rows with Add, posts a body
 * compressed by HqServer.Zip (newline-separated lines built by Lines, or one JSON document), and
 * reads the answer through Read or Unzip. It then opens a fresh context with hq.Data() to check
 * what was stored. hq.Login("branch", "branch-pass") gives a client for a second account: one test
 * sees a post refused under it and another reads data through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dallerel.Models.Dto.Hq;
using Dallerel.Models.Dto.Hq.Inventory;
using MSPOSL2S;
using Newtonsoft.Json;
using Xunit;

namespace Hq.Tests
{
    /// <summary>What the branches push to head office.</summary>
    public class BranchDataTests
    {
        /// <summary>
        /// Inserts one row through a short-lived context and returns the same instance; the tests
        /// read its Id after SubmitChanges to refer to the stored row.
        /// </summary>
        private static T Add<T>(HqServer hq, T row) where T : class
        {
            using (var db = hq.Data())
            {
                db.GetTable<T>().InsertOnSubmit(row);
                db.SubmitChanges();
                return row;
            }
        }

        /// <summary>
        /// Joins rows with CRLF, one per line. A string goes in as it is, which lets "[]" or a
        /// tagged line such as "II#{...}" through; any other object is serialized to JSON. Example:
        /// Lines(new { A = 1 }, "[]") gives {"A":1}, then CRLF, then [].
        /// </summary>
        private static string Lines(params object[] rows) => string.Join("\r\n", rows.Select(x => x as string ?? JsonConvert.SerializeObject(x)));

        [Fact]
        public void PostAllCustomerChangesLeavesNewerCustomersAlone()
        {
            using (var hq = new HqServer())
            {
                var older = Add(hq, new Customer { FirstName = "Old", CreationDBTimeStamp = 5 });
                var newer = Add(hq, new Customer { FirstName = "Kept", CreationDBTimeStamp = 50 });

                // Both lines carry timestamp 10. older was stored at 5, so it takes FirstName
                // "New"; newer was stored at 50, so it keeps "Kept".
                var body = Lines(new { Hqid = older.Id, FirstName = "New", CreationDBTimeStamp = 10 }, new { Hqid = newer.Id, FirstName = "New", CreationDBTimeStamp = 10 });
                Assert.True(HqServer.Read<bool>(hq.Post("PostAllCustomerChanges", HqServer.Zip(body))));

                using (var db = hq.Data())
                {
                    Assert.Equal("New", db.Customer.First(x => x.Id == older.Id).FirstName);
                    Assert.Equal("Kept", db.Customer.First(x => x.Id == newer.Id).FirstName);
                }
            }
        }

        [Fact]
        public void PostAllGlobalCustomerListAnswersStoredOrNewIds()
        {
            using (var hq = new HqServer())
            {
                var known = Add(hq, new Customer { AccountNumber = "ACC1" });

                // Each line carries the branch's own Id, and the answer maps that Id to a
                // head-office id. ACC1 already exists, so 11 maps to known.Id; ACC2 does not, so
                // 12 maps to a row created from the line.
                var body = Lines(new { Id = 11, AccountNumber = "ACC1" }, new { Id = 12, AccountNumber = "ACC2", FirstName = "Sara" });
                var ids = HqServer.Unzip<Dictionary<int, int>>(hq.Post("PostAllGlobalCustomerList/3", HqServer.Zip(body)));

                Assert.Equal(known.Id, ids[11]);
                using (var db = hq.Data())
                {
                    var added = db.Customer.First(x => x.Id == ids[12]);
                    // The created row is flagged GlobalCustomer, and its ChangeSrc is the 3 taken
                    // from the route.
                    Assert.Equal(new object[] { "ACC2", "Sara", true, 3 }, new object[] { added.AccountNumber, added.FirstName, added.GlobalCustomer, added.ChangeSrc });
                }
                // The same post, sent under the branch login, must not succeed.
                Assert.False(hq.Login("branch", "branch-pass").PostAsync("PostAllGlobalCustomerList/3", HqServer.Zip(body)).Result.IsSuccessStatusCode);
            }
        }

        [Fact]
        public void GetAllItemsAnswersTheItemTable()
        {
            using (var hq = new HqServer())
            {
                Add(hq, new Item { ItemLookupCode = "X1", Description = "Tea", Price = 2.5m });
                // Assert.Single fails unless exactly one item comes back.
                var item = Assert.Single(HqServer.Unzip<List<Item>>(hq.Get("GetAllItems")));
                Assert.Equal(new object[] { "X1", "Tea", 2.5m }, new object[] { item.ItemLookupCode, item.Description, item.Price });
            }
        }

        [Fact]
        public void PostOrphanItemsOfAnOwnerFindsOrCreatesItems()
        {
            using (var hq = new HqServer())
            {
                var known = Add(hq, new Item { ItemLookupCode = "A1", BarcodeNumber = "B1" });
                using (var db = hq.Data())
                    db.ExecuteCommand("INSERT INTO dbo.Alias (ItemID, Alias) VALUES ({0}, {1})", known.Id, "AL1");
                // The child C2 is listed before its root C1; the asserts below still expect C2 to
                // get C1 as its parent.
                var tree = new[] { new { Code = "C2", ParentCode = "C1", ItemDescription = "Leaf" }, new { Code = "C1", ParentCode = (string)null, ItemDescription = "Root" } };

                // A1 matches the seeded item's lookup code, B1 its barcode and AL1 its alias, so
                // all three resolve to known.Id. The bare "[]" line is sent as it is. N1 matches
                // nothing and must be created with its extra text and chart path.
                var body = Lines(new { ItemLookupCode = "A1", BarcodeNumber = "" }, new { ItemLookupCode = "B1", BarcodeNumber = "" }, new { ItemLookupCode = "AL1", BarcodeNumber = "" },
                    "[]", new { ItemLookupCode = "N1", BarcodeNumber = "", Description = "New", CustomText1 = "T", TreeInfo = tree });
                var result = HqServer.Unzip<OrphanItemsResultDto>(hq.Post("PostOrphanItems/2/true", HqServer.Zip(body)));

                Assert.Equal(new[] { known.Id, known.Id, known.Id }, new[] { result.SuccessList["A1"], result.SuccessList["B1"], result.SuccessList["AL1"] });
                using (var db = hq.Data())
                {
                    var added = db.Item.First(x => x.Id == result.SuccessList["N1"]);
                    // The created item gets BarcodeNumber "N1", its lookup code, although the
                    // posted barcode was empty, and its ChangeSrc is the 2 from the route.
                    Assert.Equal(new object[] { "New", "N1", 2 }, new object[] { added.Description, added.BarcodeNumber, added.ChangeSrc });
                    Assert.Equal("T", db.ItemAdditional.First(x => x.ItemId == added.Id).CustomText1);
                    var root = db.ItemChart.First(x => x.Code == "C1");
                    var leaf = db.ItemChart.First(x => x.Code == "C2");
                    // root has no parent, leaf points at root, and the new item is linked to the
                    // leaf node.
                    Assert.Equal(new int?[] { null, root.Id }, new[] { root.ParentId, leaf.ParentId });
                    Assert.Equal(leaf.Id, db.ItemChartItems.Single(x => x.ItemId == added.Id).ChartId);
                }
            }
        }

        [Fact]
        public void PostOrphanItemsOfAFranchiseKeepsItsOwnDepartmentCategoryAndItem()
        {
            using (var hq = new HqServer())
            {
                var line = Lines(new { ItemLookupCode = "F1", BarcodeNumber = "", Description = "Juice", DepartmentCode = "D1", DepartmentName = "Drinks", CategoryCode = "K1", CategoryName = "Cold" });
                var first = HqServer.Unzip<OrphanItemsResultDto>(hq.Post("PostOrphanItems/5/false", HqServer.Zip(line)));
                // The same line is posted twice. The second post must return the first id, and the
                // Single calls below fail if a second department, category or item was added.
                var again = HqServer.Unzip<OrphanItemsResultDto>(hq.Post("PostOrphanItems/5/false", HqServer.Zip(line)));

                Assert.Equal(first.SuccessList["F1"], again.SuccessList["F1"]);
                using (var db = hq.Data())
                {
                    var department = db.HqFranchiseDepartment.Single();
                    var category = db.HqFranchiseCategory.Single();
                    var item = db.HqFranchiseItem.Single();
                    Assert.Equal(new object[] { 5, "Drinks", department.Id, 5 }, new object[] { department.ChangeSrc, department.Name, category.DepartmentID, category.ChangeSrc });
                    Assert.Equal(new object[] { first.SuccessList["F1"], department.Id, category.Id, 5 }, new object[] { item.Id, item.DepartmentID, item.CategoryID, item.ChangeSrc });
                    // With false in the route, the Item table stays empty; the rows go to the
                    // franchise tables with ChangeSrc 5 from the route.
                    Assert.Empty(db.Item);
                }
            }
        }

        [Fact]
        public void PostRegistersInsertsThenUpdates()
        {
            using (var hq = new HqServer())
            {
                // The same register number 1 is posted twice, first named PC1 and then PC2, to the
                // branch endpoint (3) and the franchise endpoint (4). Single then finds one row
                // per ChangeSrc holding PC2, so the second post updated rather than inserted.
                foreach (var name in new[] { "PC1", "PC2" })
                {
                    var body = HqServer.Zip(JsonConvert.SerializeObject(new[] { new { Number = 1, ComputerName = name } }));
                    Assert.True(HqServer.Read<bool>(hq.Post("PostAllHqRegisterList/3", body)));
                    Assert.True(HqServer.Read<bool>(hq.Post("PostAllHqFranchiseRegisterList/4", body)));
                }

                using (var db = hq.Data())
                {
                    Assert.Equal("PC2", db.HqRegister.Single(x => x.ChangeSrc == 3 && x.Number == 1).ComputerName);
                    Assert.Equal("PC2", db.HqFranchiseRegister.Single(x => x.ChangeSrc == 4 && x.Number == 1).ComputerName);
                }
            }
        }

        [Fact]
        public void PostEmployeesInsertsThenUpdates()
        {
            using (var hq = new HqServer())
            {
                // Employee "7" is posted with account A7 and then B7; one row per ChangeSrc must
                // remain, holding B7.
                foreach (var account in new[] { "A7", "B7" })
                {
                    var body = HqServer.Zip(JsonConvert.SerializeObject(new[] { new { Number = "7", AccountIdentifier = account, Active = true } }));
                    Assert.True(HqServer.Read<bool>(hq.Post("PostAllHqEmployeeList/3", body)));
                    Assert.True(HqServer.Read<bool>(hq.Post("PostAllHqFranchiseEmployeeList/4", body)));
                }

                using (var db = hq.Data())
                {
                    Assert.Equal("B7", db.HqEmployee.Single(x => x.ChangeSrc == 3 && x.Number == "7").AccountIdentifier);
                    Assert.Equal("B7", db.HqFranchiseEmployee.Single(x => x.ChangeSrc == 4 && x.Number == "7").AccountIdentifier);
                }
            }
        }

        [Fact]
        public void PostItemReceiptAndRefundStoreOnceAndRollBackAFailure()
        {
            using (var hq = new HqServer())
            {
                var receipt = HqServer.Zip(JsonConvert.SerializeObject(new { LocalId = 7, ChangeSrc = 2, Number = "R7", PurchaseOrderID = 40, Rows = new[] { new { HqItemId = 1, Quantity = 3.0, ChangeSrc = 2, PurchaseOrderEntryID = 41 } } }));
                var receiptId = HqServer.Read<int>(hq.Post("PostItemReceipt", receipt));
                // Posting the identical receipt again must return the same id; the Single calls
                // below fail if a second entry was stored.
                Assert.Equal(receiptId, HqServer.Read<int>(hq.Post("PostItemReceipt", receipt)));

                var refund = HqServer.Zip(JsonConvert.SerializeObject(new { LocalId = 7, ChangeSrc = 2, PurchaseOrderID = 40, Rows = new[] { new { HqItemId = 1, Quantity = 2.0, PurchaseOrderEntryID = 42 } } }));
                var refundId = HqServer.Read<int>(hq.Post("PostItemRefund", refund));
                Assert.Equal(refundId, HqServer.Read<int>(hq.Post("PostItemRefund", refund)));
                // A refund with no rows must be refused and must leave nothing behind: ItemRefund
                // must still hold only the earlier refund.
                Assert.False(hq.Post("PostItemRefund", HqServer.Zip(JsonConvert.SerializeObject(new { LocalId = 8, ChangeSrc = 2 }))).IsSuccessStatusCode);

                using (var db = hq.Data())
                {
                    Assert.Equal(new[] { receiptId, 41 }, new[] { db.ItemReceiptEntry.Single().ItemReceiptID, db.ItemReceiptEntry.Single().PurchaseOrderEntryID });
                    Assert.Equal(receiptId, db.HqItemReceiptSync.Single().ItemReceiptHqId);
                    Assert.Equal(refundId, db.ItemRefund.Single().Id);
                    Assert.Equal(new[] { refundId, 42 }, new[] { db.ItemRefundEntry.Single().ItemRefundID, db.ItemRefundEntry.Single().PurchaseOrderEntryID });
                    // The refund sync row records the branch's LocalId 7, while the receipt sync
                    // row records the head-office receipt id.
                    Assert.Equal(7, db.HqItemRefundSync.Single().ItemRefundId);
                }
            }
        }

        [Fact]
        public void CreateBranchRegistersOnlyANewLocalStore()
        {
            using (var hq = new HqServer())
            {
                // With true in the route, store 4 is stored with IsLocalStore false and ChangeSrc
                // 1, although the body sent true. With false, store 5 gets ChangeSrc -1.
                Assert.True(HqServer.Read<bool>(hq.Post("CreateBranch/true", HqServer.Zip(JsonConvert.SerializeObject(new { StoreNumber = 4, Name = "Four", IsLocalStore = true })))));
                Assert.True(HqServer.Read<bool>(hq.Post("CreateBranch/false", HqServer.Zip(JsonConvert.SerializeObject(new { StoreNumber = 5, Name = "Five", IsLocalStore = true })))));
                // Reusing store number 4 fails, and so does sending IsLocalStore false with true
                // in the route; store 6 must not be stored.
                Assert.False(hq.Post("CreateBranch/true", HqServer.Zip(JsonConvert.SerializeObject(new { StoreNumber = 4, Name = "Again", IsLocalStore = true }))).IsSuccessStatusCode);
                Assert.False(hq.Post("CreateBranch/true", HqServer.Zip(JsonConvert.SerializeObject(new { StoreNumber = 6, Name = "Other", IsLocalStore = false }))).IsSuccessStatusCode);

                using (var db = hq.Data())
                {
                    var four = db.Store.Single(x => x.StoreNumber == 4);
                    Assert.Equal(new object[] { "Four", false, 1 }, new object[] { four.Name, four.IsLocalStore, four.ChangeSrc });
                    Assert.Equal(-1, db.Store.Single(x => x.StoreNumber == 5).ChangeSrc);
                    Assert.False(db.Store.Any(x => x.StoreNumber == 6));
                }
            }
        }

        [Fact]
        public void PostAllItemsStoresAndUpdatesBranchItemsAndLocations()
        {
            using (var hq = new HqServer())
            {
                foreach (var (quantity, cost) in new[] { (7.0, 2.5m), (9.0, 3.5m) })
                {
                    // Each line is a two-letter tag, then '#', then its JSON. The loop posts
                    // quantities 7 and 9 with costs 2.5 and 3.5, and after each post the single
                    // location item must hold the values just sent.
                    var body = Lines("II#" + JsonConvert.SerializeObject(new { StoreNumber = 2, ItemLookupCode = "X1", Quantity = quantity }),
                        "LL#" + JsonConvert.SerializeObject(new { ChangeSrc = 2, Code = "L1", Name = "Shelf", Id = 9 }),
                        "LI#" + JsonConvert.SerializeObject(new { ChangeSrc = 2, ExternalLocationID = 1, HQItemID = 5, Quantity = quantity, Cost = cost }));
                    Assert.True(HqServer.Read<bool>(hq.Post("PostAllItems", HqServer.Zip(body))));
                    using (var db = hq.Data())
                    {
                        var locationItem = db.HQExternalLocationItem.Single();
                        Assert.Equal(new object[] { 5, quantity, cost }, new object[] { locationItem.HQItemID, locationItem.Quantity, locationItem.Cost });
                    }
                }

                using (var db = hq.Data())
                {
                    // The branch item ends at the second quantity, 9, and the location keeps its
                    // posted Id as LocalId.
                    Assert.Equal(9.0, db.HqItem.Single().Quantity);
                    Assert.Equal(new object[] { "Shelf", 9 }, new object[] { db.HQExternalLocation.Single().Name, db.HQExternalLocation.Single().LocalId });
                }
            }
        }

        [Fact]
        public void GetHqItemInformationAnswersOtherStoresAndHeadOffice()
        {
            using (var hq = new HqServer())
            {
                var item = Add(hq, new Item { ItemLookupCode = "X1", Quantity = 10 });
                foreach (var store in new[] { 2, 3 })
                {
                    Add(hq, new Store { StoreNumber = store, Name = "Store " + store, SyncGUID = Guid.NewGuid() });
                    // Store 2 holds quantity 4 and store 3 holds 6, while head office's own item
                    // holds 10.
                    Add(hq, new HqItem { StoreNumber = store, ItemLookupCode = "X1", Quantity = store * 2 });
                }

                // Asking as store 2 leaves store 2 out. The answer is store 3's 6 first, then head
                // office's 10.
                var rows = HqServer.Unzip<List<OtherLocationQuantityData>>(hq.Login("branch", "branch-pass").GetAsync($"GetHqItemInformation/{item.Id}/2").Result);

                Assert.Equal(new[] { 6.0, 10.0 }, rows.Select(x => x.Quantity));
                Assert.Contains("Store 3", rows[0].LocationName);
            }
        }
    }
}
