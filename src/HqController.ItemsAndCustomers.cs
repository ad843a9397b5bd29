/*
 * Exposes three HTTP endpoints that move data between this database and stores as
 * newline-delimited JSON, compressed and carried as base64 text. ListOfRequest reads one store's
 * pending TelegramRequest rows and returns them in that form. PostAllItems and
 * PostAllCustomerChanges take a body in the same form, unpack it and write each line into the
 * database through the shared _dataContext. PostAllItems tells row kinds apart by a two-letter
 * prefix and inserts or updates them, while PostAllCustomerChanges only updates customers that
 * already exist. Every endpoint logs failures when the ShowClientRequestLogOnServer setting is on
 * and then rethrows them.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dallerel.Helper.Setting;
using Dallerel.EltarelLoggerCore;
using MSPOSL2S;
using Swashbuckle.Swagger.Annotations;
using SeldaVia.Common.EltarelAttributes;

namespace SeldaVia.Hq.Controllers
{
    public partial class HqController : ApiController
    {
        /// <summary>
        /// دریافت نهایی هسته
        /// </summary>
        /// <remarks>
        /// <%@ /RemarkXmlTag/HttpMessage[name="ListOfRequest"]%>
        /// </remarks>
        [HttpGet, SwaggerOperation(Tags = new[] { "Hq / Client" }), Route("ListOfRequest/{storeNumber}"), DynamicFilter, HqFilter]
        public string ListOfRequest(int storeNumber)
        {
            try
            {
                // The role check sits inside the try, so a missing role is logged like any other
                // failure before it reaches the caller.
                if (!this.User.IsInRole("Pos.General.AccessManagerView"))
                    throw new UnauthorizedAccessException("#Pos.General.AccessManagerView#" + "\r\n" + "اگر به تازگی تغییر داده اید مجددا وارد شوید" );
                // Pending means not deleted, addressed to this store and with an empty
                // ResponseCode; ordering by Id hands the store its requests in the order they were
                // created.
                var trForStore = _dataContext.TelegramRequest.Where(x => x.IsDeleted == false && x.ToStoreId == storeNumber && x.ResponseCode == "")
                    .OrderBy(x => x.Id);
                // Each request becomes one JSON object on its own line, which is the same
                // line-per-record layout the Post endpoints read back.
                var sw = new System.IO.StringWriter();
                foreach (var item in trForStore)
                {
                    sw.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(item));
                }
                // With no pending rows the writer holds an empty string, so the store still gets a
                // valid compressed payload rather than an error.
                return Dallerel.Helper.HelperClasses.CompressHelper.ZipToBase64(sw.ToString());
            }
            catch (Exception ex)
            {
                // Logging is optional, but the rethrow is not: the exception always propagates
                // after the optional log.
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    LogHelper.Instance.GetSmartSession("HqController").LogException(nameof(ListOfRequest), ex);
                // A bare throw keeps the original stack trace, unlike throw ex.
                throw;
            }
        }




        /// <summary>
        /// تغییرات منبع را برای هسته می فرستد
        /// </summary>
        /// <remarks>
        /// <%@ /RemarkXmlTag/HttpMessage[name="PostAllItems"]%>
        /// </remarks>
        [HttpPost, SwaggerOperation(Tags = new[] { "Hq / Client" }), Route("PostAllItems"), DynamicFilter, HqFilter]
        public bool PostAllItems(HttpRequestMessage request)
        {
            try
            {
                // The body is read synchronously through Result, then decompressed into the
                // line-per-record text.
                var json = Dallerel.Helper.HelperClasses.CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result);
                var lines = new System.IO.StringReader(json);
                string line;
                // A do-while is used so the test runs after each line; continue in C# jumps to
                // that test, so an empty line ends the loop as soon as it is read, while a "[]"
                // line is skipped and reading goes on.
                do
                {
                    line = lines.ReadLine();
                    if (string.IsNullOrEmpty(line) || line == "[]")
                        continue;
                    // The first two characters pick the record kind; a line shorter than two
                    // characters throws here and aborts the request, and an unknown prefix matches
                    // no case, so that line is ignored.
                    switch (line.Substring(0, 2))//Header
                    {
                        case "II":
                            // Substring(3) drops the two-letter prefix and the one separator
                            // character after it, leaving the JSON body.
                            var hqitm = Newtonsoft.Json.JsonConvert.DeserializeObject<HqItem>(line.Substring(3));
                            // An item is keyed by store number plus lookup code; if several rows
                            // match, only the first one is updated.
                            var hqExistItem = _dataContext.HqItem.Where(x => x.StoreNumber.Equals(hqitm.StoreNumber) && x.ItemLookupCode == hqitm.ItemLookupCode);
                            if (hqExistItem.Any())
                            {
                                var existItem = hqExistItem.First();
                                existItem.ExtendedDescription = hqitm.ExtendedDescription;
                                existItem.ItemLookupCode = hqitm.ItemLookupCode;
                                existItem.Price = hqitm.Price;
                                existItem.PriceA = hqitm.PriceA;
                                existItem.PriceB = hqitm.PriceB;
                                existItem.PriceC = hqitm.PriceC;
                                existItem.ItemType = hqitm.ItemType;
                                existItem.Quantity = hqitm.Quantity;
                                existItem.Msrp = hqitm.Msrp;
                                existItem.BarcodeNumber = hqitm.BarcodeNumber;
                                existItem.Active = hqitm.Active;
                                existItem.SubDescription3 = hqitm.SubDescription3;
                                existItem.StoreNumber = hqitm.StoreNumber;
                                existItem.ItemDescription = hqitm.ItemDescription;
                                // LastUpdate takes the server's clock rather than the sender's
                                // value, both here and on insert.
                                existItem.LastUpdate = DateTime.Now;
                                existItem.LocationCode = hqitm.LocationCode;
                                existItem.LocationDescription = hqitm.LocationDescription;
                                existItem.OnSale = hqitm.OnSale;
                                existItem.ReorderPoint = hqitm.ReorderPoint;
                                existItem.RestockPoint = hqitm.RestockPoint;
                                existItem.SalesEndDate = hqitm.SalesEndDate;
                                existItem.SalesPrice = hqitm.SalesPrice;
                                existItem.SalesStartDate = hqitm.SalesStartDate;
                                // CreationDBTimeStamp is copied from the sender, so it reflects
                                // the source store's row, not this database.
                                existItem.CreationDBTimeStamp = hqitm.CreationDBTimeStamp;
                            }
                            else
                            {
                                var newhqitm = new HqItem
                                {
                                    ExtendedDescription = hqitm.ExtendedDescription,
                                    ItemLookupCode = hqitm.ItemLookupCode,
                                    Price = hqitm.Price,
                                    PriceA = hqitm.PriceA,
                                    PriceB = hqitm.PriceB,
                                    PriceC = hqitm.PriceC,
                                    ItemType = hqitm.ItemType,
                                    Quantity = hqitm.Quantity,
                                    Msrp = hqitm.Msrp,
                                    BarcodeNumber = hqitm.BarcodeNumber,
                                    Active = hqitm.Active,
                                    SubDescription3 = hqitm.SubDescription3,
                                    StoreNumber = hqitm.StoreNumber,
                                    ItemDescription = hqitm.ItemDescription,
                                    LastUpdate = DateTime.Now,
                                    LocationCode = hqitm.LocationCode,
                                    LocationDescription = hqitm.LocationDescription,
                                    OnSale = hqitm.OnSale,
                                    ReorderPoint = hqitm.ReorderPoint,
                                    RestockPoint = hqitm.RestockPoint,
                                    SalesEndDate = hqitm.SalesEndDate,
                                    SalesPrice = hqitm.SalesPrice,
                                    SalesStartDate = hqitm.SalesStartDate,
                                    CreationDBTimeStamp = hqitm.CreationDBTimeStamp,
                                };
                                // InsertOnSubmit only queues the row; nothing is written until
                                // SubmitChanges below.
                                _dataContext.HqItem.InsertOnSubmit(newhqitm);
                            }
                            // Changes are submitted after every line, so lines already processed
                            // stay saved even if a later line throws; ContinueOnConflict tries all
                            // pending updates before reporting any conflicts.
                            _dataContext.SubmitChanges(System.Data.Linq.ConflictMode.ContinueOnConflict);
                            break;
                        case "LL":
                            var loc = Newtonsoft.Json.JsonConvert.DeserializeObject<HQExternalLocation>(line.Substring(3));
                            // A location is keyed by ChangeSrc plus Code, so the same code coming
                            // from different sources is kept as separate rows.
                            var existLocation = _dataContext.HQExternalLocation.Where(x => x.ChangeSrc == loc.ChangeSrc && x.Code == loc.Code);
                            if (existLocation.Any())
                            {
                                var existItem = existLocation.First();
                                existItem.Description = loc.Description;
                                existItem.CreationDBTimeStamp = loc.CreationDBTimeStamp;
                                existItem.SyncGUID = loc.SyncGUID;
                                existItem.Active = loc.Active;
                                existItem.ChangeSrc = loc.ChangeSrc;
                                existItem.Name = loc.Name;
                                existItem.IncludeForReorder = loc.IncludeForReorder;
                                existItem.IsLocalAvailable = loc.IncludeForReorder;
                                existItem.LastCounted = loc.LastCounted;
                                existItem.LastReceived = loc.LastReceived;
                                existItem.LastSold = loc.LastSold;
                                // LastSync records when this server received the row, using local
                                // time.
                                existItem.LastSync = DateTime.Now;
                                existItem.LastUpdated = loc.LastUpdated;
                            }
                            else
                            {
                                var newLocation = new HQExternalLocation
                                {
                                    Code = loc.Code,
                                    Description = loc.Description,
                                    CreationDBTimeStamp = loc.CreationDBTimeStamp,
                                    SyncGUID = loc.SyncGUID,
                                    Active = loc.Active,
                                    ChangeSrc = loc.ChangeSrc,
                                    Name = loc.Name,
                                    IncludeForReorder = loc.IncludeForReorder,
                                    IsLocalAvailable = loc.IncludeForReorder,
                                    LastCounted = loc.LastCounted,
                                    LastReceived = loc.LastReceived,
                                    LastSold = loc.LastSold,
                                    LastSync = DateTime.Now,
                                    LastUpdated = loc.LastUpdated,
                                    LocalId = loc.Id,
                                };
                                _dataContext.HQExternalLocation.InsertOnSubmit(newLocation);
                            }
                            _dataContext.SubmitChanges(System.Data.Linq.ConflictMode.ContinueOnConflict);
                            break;
                        case "LI":
                            var hqExternalLocationItem = Newtonsoft.Json.JsonConvert.DeserializeObject<HQExternalLocationItem>(line.Substring(3));
                            // A location item is keyed by the triple ChangeSrc, ExternalLocationID
                            // and HQItemID; any other difference updates the matched row instead
                            // of adding one.
                            var existLocationItem = _dataContext.HQExternalLocationItem.Where(x => x.ChangeSrc == hqExternalLocationItem.ChangeSrc && x.ExternalLocationID == hqExternalLocationItem.ExternalLocationID && x.HQItemID == hqExternalLocationItem.HQItemID);
                            if (existLocationItem.Any())
                            {
                                var existItem = existLocationItem.First();
                                existItem.HQItemID = hqExternalLocationItem.HQItemID;
                                existItem.ChangeSrc = hqExternalLocationItem.ChangeSrc;
                                existItem.ExternalLocationID = hqExternalLocationItem.ExternalLocationID;
                                existItem.Cost = hqExternalLocationItem.Cost;
                                existItem.CreationDBTimeStamp = hqExternalLocationItem.CreationDBTimeStamp;
                                existItem.Price = hqExternalLocationItem.Price;
                                existItem.Quantity = hqExternalLocationItem.Quantity;
                                existItem.LastSold = hqExternalLocationItem.LastSold;
                                existItem.LastCounted = hqExternalLocationItem.LastCounted;
                                existItem.LastUpdated = hqExternalLocationItem.LastUpdated;
                                existItem.LastReceived = hqExternalLocationItem.LastReceived;
                                existItem.SyncGUID = hqExternalLocationItem.SyncGUID;
                            }
                            else
                            {
                                var newLocationItem = new HQExternalLocationItem
                                {
                                    HQItemID = hqExternalLocationItem.HQItemID,
                                    ChangeSrc = hqExternalLocationItem.ChangeSrc,
                                    ExternalLocationID = hqExternalLocationItem.ExternalLocationID,
                                    Cost = hqExternalLocationItem.Cost
                                        , CreationDBTimeStamp = hqExternalLocationItem.CreationDBTimeStamp
                                        , Price = hqExternalLocationItem.Price
                                        , Quantity = hqExternalLocationItem.Quantity
                                };
                                newLocationItem.LastSold = hqExternalLocationItem.LastSold;
                                newLocationItem.LastCounted = hqExternalLocationItem.LastCounted;
                                newLocationItem.LastUpdated = hqExternalLocationItem.LastUpdated;
                                newLocationItem.LastReceived = hqExternalLocationItem.LastReceived;
                                newLocationItem.SyncGUID = hqExternalLocationItem.SyncGUID;
                                _dataContext.HQExternalLocationItem.InsertOnSubmit(newLocationItem);
                            }
                            // As with items, each location item is committed on its own before the
                            // next line is read.
                            _dataContext.SubmitChanges(System.Data.Linq.ConflictMode.ContinueOnConflict);
                            break;
                    }
                } while (!string.IsNullOrEmpty(line));


                // True is returned only when every line was processed; any failure surfaces as a
                // rethrown exception, not as false.
                return true;
            }
            catch (Exception ex)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    LogHelper.Instance.GetSmartSession("HqController").LogException(nameof(PostAllItems), ex);
                throw;
            }
        }


        /// <summary>
        /// Applies customer edits sent by a store to customers that already exist here; unlike
        /// PostAllItems, lines carry no prefix and the whole line is the JSON body.
        /// </summary>
        [HttpPost, SwaggerOperation(Tags = new[] { "Hq / Client" }), Route("PostAllCustomerChanges"), DynamicFilter, HqFilter]
        public bool PostAllCustomerChanges(HttpRequestMessage request)
        {
            try
            {
                var json = Dallerel.Helper.HelperClasses.CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result);
                var lines = new System.IO.StringReader(json);
                string line;
                do
                {
                    line = lines.ReadLine();
                    if (string.IsNullOrEmpty(line) || line == "[]")
                        continue;
                    // Each line deserializes to a Customer whose Hqid points at the local
                    // customer's Id.
                    var cus = Newtonsoft.Json.JsonConvert.DeserializeObject<Customer>(line);
                    var existCus = _dataContext.Customer.Where(x => x.Id == cus.Hqid);
                    // Customers with no local match are skipped, not inserted, so this endpoint
                    // never creates customers.
                    if (!existCus.Any())
                        continue;
                    var existItem = existCus.First();
                    // Older data never overwrites newer: if the stored timestamp is 10:05 and the
                    // incoming one is 10:00 the line is skipped, but an equal timestamp still
                    // overwrites.
                    if (existItem.CreationDBTimeStamp > cus.CreationDBTimeStamp)
                        continue;
                    existItem.ChangeSrc = cus.ChangeSrc;
                    existItem.AccountNumber = cus.AccountNumber;
                    // Taking the incoming timestamp makes it the new baseline for the skip test on
                    // later lines for the same customer.
                    existItem.CreationDBTimeStamp = cus.CreationDBTimeStamp;
                    existItem.AccountBalance = cus.AccountBalance;
                    existItem.AccountOpened = cus.AccountOpened;
                    existItem.AccountTypeID = cus.AccountTypeID;
                    existItem.Active = cus.Active;
                    existItem.Address = cus.Address;
                    existItem.Address2 = cus.Address2;
                    existItem.AllowPurchaseOnAccount = cus.AllowPurchaseOnAccount;
                    existItem.AssessFinanceCharges = cus.AssessFinanceCharges;
                    existItem.CashierID = cus.CashierID;
                    existItem.City = cus.City;
                    existItem.Company = cus.Company;
                    existItem.Country = cus.Country;
                    existItem.County = cus.County;
                    existItem.CreditLimit = cus.CreditLimit;
                    existItem.CurrentDiscount = cus.CurrentDiscount;
                    existItem.CustomDate1 = cus.CustomDate1;
                    existItem.CustomDate2 = cus.CustomDate2;
                    existItem.CustomDate3 = cus.CustomDate3;
                    existItem.CustomDate4 = cus.CustomDate4;
                    existItem.CustomDate5 = cus.CustomDate5;
                    existItem.CustomNumber1 = cus.CustomNumber1;
                    existItem.CustomNumber2 = cus.CustomNumber2;
                    existItem.CustomNumber3 = cus.CustomNumber3;
                    existItem.CustomNumber4 = cus.CustomNumber4;
                    existItem.CustomNumber5 = cus.CustomNumber5;
                    existItem.CustomText1 = cus.CustomText1;
                    existItem.CustomText2 = cus.CustomText2;
                    existItem.CustomText3 = cus.CustomText3;
                    existItem.CustomText4 = cus.CustomText4;
                    existItem.CustomText5 = cus.CustomText5;
                    existItem.DefaultShippingServiceID = cus.DefaultShippingServiceID;
                    existItem.Employee = cus.Employee;
                    existItem.EmailAddress = cus.EmailAddress;
                    existItem.GlobalCustomer = cus.GlobalCustomer;
                    existItem.FaxNumber = cus.FaxNumber;
                    existItem.FirstName = cus.FirstName;
                    existItem.LastClosingBalance = cus.LastClosingBalance;
                    existItem.LastClosingDate = cus.LastClosingDate;
                    existItem.LastName = cus.LastName;
                    existItem.LastStartingDate = cus.LastStartingDate;
                    existItem.LastUpdated = cus.LastUpdated;
                    existItem.LastVisit = cus.LastVisit;
                    existItem.LayawayCustomer = cus.LayawayCustomer;
                    existItem.LimitPurchase = cus.LimitPurchase;
                    existItem.Notes = cus.Notes;
                    existItem.PhoneNumber = cus.PhoneNumber;
                    existItem.PriceLevel = cus.PriceLevel;
                    existItem.PictureName = cus.PictureName;
                    existItem.PhotoID = cus.PhotoID;
                    existItem.SalesRepID = cus.SalesRepID;
                    existItem.PrimaryShipToID = cus.PrimaryShipToID;
                    existItem.SyncGUID = cus.SyncGUID;
                    existItem.State = cus.State;
                    existItem.TaxExempt = cus.TaxExempt;
                    existItem.TaxNumber = cus.TaxNumber;
                    existItem.TotalSales = cus.TotalSales;
                    existItem.TotalSavings = cus.TotalSavings;
                    existItem.TotalVisits = cus.TotalVisits;
                    existItem.Title = cus.Title;
                    existItem.Zip = cus.Zip;
                    // Each customer is saved before the next line is read, so a failure part way
                    // leaves the earlier customers already updated.
                    _dataContext.SubmitChanges(System.Data.Linq.ConflictMode.ContinueOnConflict);
                    GC.Collect();
                } while (!string.IsNullOrEmpty(line));
                return true;
            }
            catch (Exception ex)
            {
                // Failures are logged under this method's name when enabled, then rethrown to the
                // caller.
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    LogHelper.Instance.GetSmartSession("HqController").LogException(nameof(PostAllCustomerChanges), ex);
                throw;
            }
        }
    }
}
