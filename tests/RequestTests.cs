/*
 * Tests the request queue from both sides, plus sign-in and chat tokens. Queue and AddStore write
 * TelegramRequest and Store rows straight into the database, and Pending reads a branch's feed
 * from ListOfRequest. The tests cover the operator's list (names, Persian-calendar date, removal
 * of old rows), deleting and retrying a request, a branch answering through RequestState, Basic
 * sign-in per user, and the stored chat token.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Dallerel.Helper.HelperClasses;
using Dallerel.Models.Dto.Hq;
using MSPOSL2S;
using Newtonsoft.Json;
using Xunit;

namespace Hq.Tests
{
    /// <summary>The operator's request queue, the branches' side of it, sign-in and chat tokens.</summary>
    public class RequestTests
    {
        /// <summary>
        /// Inserts a request from store 1; a null executed date and an empty response code leave it
        /// unanswered. Returns the Id set by SubmitChanges.
        /// </summary>
        private static int Queue(HqServer hq, int toStore, string code, DateTime? executed = null, string responseCode = "")
        {
            using (var db = hq.Data())
            {
                var request = new TelegramRequest { FromStoreId = 1, ToStoreId = toStore, RequestCode = code, ResponseCode = responseCode, Response = "", Error = "", ErrorCode = "", ExecuteDate = executed };
                db.TelegramRequest.InsertOnSubmit(request);
                db.SubmitChanges();
                return request.Id;
            }
        }

        private static void AddStore(HqServer hq, int number, string name)
        {
            using (var db = hq.Data())
            {
                db.Store.InsertOnSubmit(new Store { StoreNumber = number, Name = name, SyncGUID = Guid.NewGuid() });
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Splits on "\r\n" and "\n", so blank lines are dropped.
        /// </summary>
        private static List<TelegramRequest> Pending(HqServer hq, int store) =>
            CompressHelper.UnzipFromBase64(HqServer.Read<string>(hq.Get("ListOfRequest/" + store)))
                .Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(JsonConvert.DeserializeObject<TelegramRequest>).ToList();

        [Fact]
        public void ListOfRequestsOnServerShowsNamesAndShamsiDateAndDropsOldOnes()
        {
            using (var hq = new HqServer())
            {
                AddStore(hq, 2, "Branch two");
                // One day old is kept; the second request, eight days old, must be dropped.
                var executed = DateTime.Now.AddDays(-1);
                var recent = Queue(hq, 2, "901", executed, "1");
                var old = Queue(hq, 2, "901", DateTime.Now.AddDays(-8), "1");

                var rows = HqServer.Unzip<List<HqRequestDto>>(hq.Get("GetListOfRequestsOnServer"));

                var row = Assert.Single(rows);
                Assert.Equal(recent, row.Id);
                Assert.Equal("Head office", row.FromStoreFullName);
                Assert.Equal("Branch two", row.ToStoreFullName);
                // The description must be a title, not empty and not the bare code.
                Assert.False(string.IsNullOrEmpty(row.RequestDescription) || row.RequestDescription == "901");
                var calendar = new PersianCalendar();
                // ExeDate is the Persian-calendar date as yyyy/MM/dd, zero padded.
                Assert.Equal($"{calendar.GetYear(executed):0000}/{calendar.GetMonth(executed):00}/{calendar.GetDayOfMonth(executed):00}", row.ExeDate);
                // The old row must be deleted from the table, not only left out of the list.
                using (var db = hq.Data())
                    Assert.False(db.TelegramRequest.Any(x => x.Id == old));
            }
        }

        [Fact]
        public void DeleteAndRetryRequestOnServer()
        {
            using (var hq = new HqServer())
            {
                // done has an ExecuteDate and response code "1", so it is not pending; other has
                // neither.
                var done = Queue(hq, 2, "202", DateTime.Now, "1");
                var other = Queue(hq, 2, "202");
                Assert.DoesNotContain(Pending(hq, 2), x => x.Id == done);

                // Retrying an answered request puts it back on the branch's list.
                Assert.True(HqServer.Read<bool>(hq.Get("RetryRequestOnServer/" + done)));
                Assert.Contains(Pending(hq, 2), x => x.Id == done);

                Assert.True(hq.Client.DeleteAsync("DeleteRequestOnServer/" + other).Result.IsSuccessStatusCode);
                Assert.DoesNotContain(Pending(hq, 2), x => x.Id == other);
                // Deleting the same Id again fails, and so does retrying a deleted Id.
                Assert.False(hq.Client.DeleteAsync("DeleteRequestOnServer/" + other).Result.IsSuccessStatusCode);
                Assert.False(hq.Get("RetryRequestOnServer/" + other).IsSuccessStatusCode);
            }
        }

        [Fact]
        public void BranchAnswersItsRequestsWhichThenLeaveItsList()
        {
            using (var hq = new HqServer())
            {
                var first = Queue(hq, 2, "201");
                var second = Queue(hq, 2, "202");
                Queue(hq, 3, "202");
                // A second user with branch rights, signed in over the same server.
                var branch = hq.Login("branch", "branch-pass");

                // Only store 2's requests appear, in Id order.
                Assert.Equal(new[] { first, second }, Pending(hq, 2).Select(x => x.Id));
                var answer = new { Id = first, ResponseCode = "1", Response = "done", ErrorCode = "", Error = "" };
                // The answer must remove the request from the list and set its ExecuteDate.
                Assert.True(HqServer.Read<bool>(branch.PostAsync("RequestState", HqServer.Json(answer)).Result));
                Assert.Equal(new[] { second }, Pending(hq, 2).Select(x => x.Id));
                using (var db = hq.Data())
                    Assert.NotNull(db.TelegramRequest.First(x => x.Id == first).ExecuteDate);

                // An unknown Id is rejected.
                Assert.False(branch.PostAsync("RequestState", HqServer.Json(new { Id = 999, ResponseCode = "1" })).Result.IsSuccessStatusCode);
                var anonymous = hq.Login(null, null);
                // Without credentials, both pulling and answering are refused.
                Assert.False(anonymous.GetAsync("ListOfRequest/2").Result.IsSuccessStatusCode);
                Assert.False(anonymous.PostAsync("RequestState", HqServer.Json(answer)).Result.IsSuccessStatusCode);
            }
        }

        [Fact]
        public void SignInChecksUsersOfTheSettings()
        {
            using (var hq = new HqServer())
            {
                // A wrong password gives 401 with a single Basic challenge.
                var wrong = hq.Login("branch", "wrong").GetAsync("ListOfRequest/2").Result;
                Assert.Equal(HttpStatusCode.Unauthorized, wrong.StatusCode);
                Assert.Equal("Basic", wrong.Headers.WwwAuthenticate.Single().Scheme);

                var branch = hq.Login("branch", "branch-pass");
                Assert.True(branch.GetAsync("ListOfRequest/2").Result.IsSuccessStatusCode);
                // The branch user may pull requests but not call RemoveDuplicateFranchiseItemList,
                // which the operator can.
                Assert.False(branch.PostAsync("RemoveDuplicateFranchiseItemList/2", HqServer.Zip("")).Result.IsSuccessStatusCode);
                Assert.True(HqServer.Read<bool>(hq.Post("RemoveDuplicateFranchiseItemList/2", HqServer.Zip(""))));
            }
        }

        [Fact]
        public void GenerateTokenOnServerStoresAFiveMinuteToken()
        {
            using (var hq = new HqServer())
            {
                var token = HqServer.Read<GenerateChatTokenOnServerOutputDto>(hq.Post("GenerateTokenOnServer", HqServer.Json(new { BatchNumber = 4, EmployeeId = 9, IsAdmin = true })));

                // The key must be four digits between two '#' signs.
                Assert.Matches(new Regex("^#[0-9]{4}#$"), token.Key);
                // Measured after the call, the expiry must lie between four and five minutes
                // ahead.
                Assert.InRange(token.ExpireDate, DateTime.Now.AddMinutes(4), DateTime.Now.AddMinutes(5));
                using (var db = hq.Data())
                {
                    var stored = db.TelegramToken.Single();
                    // Exactly one token row exists, and it holds the returned key and the batch,
                    // employee and admin values posted.
                    Assert.Equal(new object[] { token.Key, 4, 9, true }, new object[] { stored.TokenKey, stored.BatchId, stored.EmployeeId, stored.IsAdminToken });
                }
            }
        }
    }
}
