/*
 * Tests the sales-sync endpoints with one posting store, 5. Bundle is line-based text: each line
 * is a BA#, TR#, TE# or TS# prefix followed by JSON, posted zipped to PostNewBundleData. The
 * isOwner flag selects the Hq batch, transaction and tender tables or their HqFranchise
 * counterparts. Situation reads the highest stored numbers and the approval state, and Unapproved
 * posts a closed-batch list and gets back the batches still unapproved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Dallerel.Models.Dto.Hq;
using Dallerel.Models.Dto.Hq.Service;
using MSPOSL2S;
using Newtonsoft.Json;
using Xunit;

namespace Hq.Tests
{
    /// <summary>
    /// Every helper here posts as store 5; a situation for store 6 serves as the never-synced case.
    /// </summary>
    public class SalesSyncTests
    {
        // Batch 3 comes approved and from store 0: HQ stores it unapproved under the posting store.
        private const string Bundle = "\r\nBA#{\"Id\":7,\"ChangeSrc\":0,\"LocalBatchNumber\":3,\"DataApproved\":true}\r\nBA#{\"LocalBatchNumber\":4}\r\n" +
            "TR#{\"LocalId\":10}\r\nTR#{\"LocalId\":12}\r\nTE#{\"LocalId\":20}\r\nTS#{\"LocalId\":99}\r\n";

        private static SyncSituation Situation(HqServer hq, int store, bool isOwner) =>
            HqServer.Unzip<SyncSituation>(hq.Get($"GetCurrentSituationOfSync/{store}/{isOwner}"));

        private static List<int> Unapproved(HqServer hq, bool isOwner, params int[] batches) =>
            HqServer.Read<List<int>>(hq.Post("PostAllClosedBatchList", HqServer.Zip(JsonConvert.SerializeObject(
                new PostAllClosedBatchListDto { StoreNumber = 5, IsOwner = isOwner, BatchList = batches.ToList() }))));

        private static bool PostBundle(HqServer hq, bool isOwner) => HqServer.Read<bool>(hq.Post($"PostNewBundleData/5/{isOwner}", HqServer.Zip(Bundle)));

        [Theory, InlineData(true), InlineData(false)]
        public void NewBundleIsStoredOnceAndSituationAnswersTheHighest(bool isOwner)
        {
            using (var hq = new HqServer())
            {
                // Posting twice checks that a repeated bundle adds nothing.
                Assert.True(PostBundle(hq, isOwner));
                Assert.True(PostBundle(hq, isOwner));
                using (var data = hq.Data())
                    Assert.Equal(new[] { 2, 2, 1 }, isOwner
                        ? new[] { data.HqBatch.Count(), data.HqTransaction.Count(), data.HqTenderEntry.Count() }
                        : new[] { data.HqFranchiseBatch.Count(), data.HqFranchiseTransaction.Count(), data.HqFranchiseTenderEntry.Count() });

                var situation = Situation(hq, 5, isOwner);
                // The highest LocalBatchNumber (4), transaction LocalId (12) and tender LocalId
                // (20).
                Assert.Equal(new int?[] { 4, 12, 20 }, new[] { situation.LatestBatchId, situation.LatestTransactionId, situation.LatestTenderEntryId });
                // Batch 4 came without DataApproved and batch 3's flag is dropped, so the store is
                // not approved.
                Assert.False(situation.IsApproved);
                var none = Situation(hq, 6, isOwner);
                // A store that never posted gets nulls, not zeros.
                Assert.Equal(new int?[] { null, null, null }, new[] { none.LatestBatchId, none.LatestTransactionId, none.LatestTenderEntryId });
            }
        }

        [Fact]
        public void BusyStoreGetsAnEmptyClosedListAndAFailedImportClearsTheFlag()
        {
            using (var hq = new HqServer())
            {
                // Four posts at once for each of twenty stores: one imports, the others find the store busy, so no batch is stored twice.
                for (var store = 100; store < 120; store++)
                    Task.WaitAll(Enumerable.Range(0, 4).Select(_ => Task.Run(() => hq.Post($"PostNewBundleData/{store}/true", HqServer.Zip(Bundle)))).ToArray());
                using (var data = hq.Data())
                    Assert.Equal(40, data.HqBatch.Count());

                using (var data = hq.Data())
                {
                    // Holding the database's write lock keeps the import, and so the busy flag, waiting.
                    data.Connection.Open();
                    // A write inside this open transaction makes this connection hold the write
                    // lock until the rollback.
                    data.Transaction = data.Connection.BeginTransaction();
                    data.ExecuteCommand("DELETE FROM dbo.HqBatch WHERE Id = 0");
                    // The import runs in the background and waits on the lock while the store is
                    // marked busy.
                    var import = Task.Run(() => PostBundle(hq, true));
                    // Polls until a closed-batch query for batch 3 comes back empty, which is the
                    // busy-store answer, failing after 20 seconds.
                    var deadline = DateTime.Now.AddSeconds(20);
                    while (Unapproved(hq, true, 3).Any()) Assert.True(DateTime.Now < deadline, "the store never got busy");
                    // Releasing the lock lets the waiting import finish, and it must still
                    // succeed.
                    data.Transaction.Rollback();
                    Assert.True(import.Result);
                }
                // Once the import ends, batch 3 is reported unapproved again, so the busy flag was
                // cleared.
                Assert.Equal(new[] { 3 }, Unapproved(hq, true, 3));

                // A body that is not zipped fails, and the next post must succeed, so the failure
                // did not leave the store marked busy.
                Assert.False(hq.Post("PostNewBundleData/5/true", new StringContent("not zipped")).IsSuccessStatusCode);
                Assert.True(PostBundle(hq, true));
            }
        }

        [Fact]
        public void ClosedBatchListAnswersUnapprovedBatchesWithoutRepeats()
        {
            using (var hq = new HqServer())
            {
                PostBundle(hq, true);
                // Input 3, 5, 3, 4 gives 3, 5, 4: repeats are dropped in first-seen order, and 5,
                // which was never stored, is still listed.
                Assert.Equal(new[] { 3, 5, 4 }, Unapproved(hq, true, 3, 5, 3, 4));
            }
        }

        [Theory, InlineData(true), InlineData(false)]
        public void BatchBundleIsStoredAndApproved(bool isOwner)
        {
            using (var hq = new HqServer())
            {
                PostBundle(hq, isOwner);
                // Batch 4 again, now with the already-stored transaction 12 plus new ones:
                // transaction 13 and tender entry 21.
                var bundle = new HqBatchBundleData
                {
                    Batch = new HqBatch { LocalBatchNumber = 4 },
                    Transactions = { new HqTransaction { LocalId = 12 }, new HqTransaction { LocalId = 13 } },
                    TenderEntries = { new HqTenderEntry { LocalId = 21 } }
                };
                Assert.True(HqServer.Read<bool>(hq.Post($"PostBatchBundleData/5/{isOwner}", HqServer.Zip(JsonConvert.SerializeObject(bundle)))));

                // Batch 4 is now approved, so only 3 is left.
                Assert.Equal(new[] { 3 }, Unapproved(hq, isOwner, 3, 4));
                var situation = Situation(hq, 5, isOwner);
                // The highest values become 4, 13 and 21.
                Assert.Equal(new int?[] { 4, 13, 21 }, new[] { situation.LatestBatchId, situation.LatestTransactionId, situation.LatestTenderEntryId });
                Assert.True(situation.IsApproved);
                using (var data = hq.Data())
                    Assert.Equal(new[] { 2, 3, 2 }, isOwner
                        ? new[] { data.HqBatch.Count(), data.HqTransaction.Count(), data.HqTenderEntry.Count() }
                        : new[] { data.HqFranchiseBatch.Count(), data.HqFranchiseTransaction.Count(), data.HqFranchiseTenderEntry.Count() });
            }
        }
    }
}
