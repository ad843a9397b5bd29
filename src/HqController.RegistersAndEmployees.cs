/*
 * Receives compressed JSON uploads from stores and inserts or updates them in head-office tables,
 * and serves one item-quantity lookup. Each upload is read as text, decoded with
 * CompressHelper.UnzipFromBase64 and deserialized with Json.NET; replies that carry data take the
 * reverse path, JSON serialization followed by CompressHelper.ZipToBase64. Register and employee
 * rows are matched by the pair of posting store number and entity Number, then inserted or
 * overwritten through the shared _dataContext. Batch bundles are handed to HqHelper, with the
 * route choosing the owner or franchise routine. Failures are logged only when the
 * ShowClientRequestLogOnServer setting is on, and are always rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dallerel.Helper.HelperClasses;
using Dallerel.Helper.Setting;
using Dallerel.Models.Dto.Hq;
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
        #region Register Methods

        /// <summary>
        /// Inserts or updates the register list posted by one store in HqRegister, returning true
        /// once every entry has been submitted. The caller must hold the
        /// Pos.General.AccessManagerView role, and the body must be a base64 string of compressed
        /// JSON holding an array of HqRegister.
        /// </summary>
        [HttpPost]
        [DynamicFilter]
        [HqFilter]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("PostAllHqRegisterList/{storeNumber}")]
        public bool PostAllHqRegisterList(int storeNumber, HttpRequestMessage request)
        {
            try
            {
                //Authorize
                if (!User.IsInRole("Pos.General.AccessManagerView"))
                {
                    // The message begins with the missing role name between hash signs, followed
                    // by a line of localized text; every role check in this controller uses the
                    // same shape.
                    throw new UnauthorizedAccessException("#Pos.General.AccessManagerView#\r\nاگر به تازگی تغییر داده اید مجددا وارد شوید");
                }

                // .Result blocks the request thread until the whole body has been read as a
                // string.
                string json = CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result);
                // A JSON null body deserializes to null, and the foreach below then throws a
                // NullReferenceException, which is logged and rethrown.
                List<HqRegister> regList = JsonConvert.DeserializeObject<List<HqRegister>>(json);
                foreach (var reg in regList)
                {
                    // The key is the pair (posting store, register Number), so two stores can each
                    // have a register numbered 1 without colliding. The query is deferred, so Any
                    // and First below each go to the database.
                    var existRegister = _dataContext.HqRegister.Where(x => x.ChangeSrc == storeNumber && x.Number == reg.Number);
                    if (!existRegister.Any())
                    {
                        // A new row gets a fresh SyncGUID and server-side sync stamps:
                        // LastSuccessTime and LastSyncTime are the server's local DateTime.Now and
                        // LastSyncStatus is 1, whatever the store sent in those fields.
                        var ch = new HqRegister
                        {
                            Number = reg.Number,
                            ChangeSrc = storeNumber,
                            AudioLevel = reg.AudioLevel,
                            ChannelID = reg.ChannelID,
                            ComputerName = reg.ComputerName,
                            CreationDBTimeStamp = reg.CreationDBTimeStamp,
                            CurrentBatchNumber = reg.CurrentBatchNumber,
                            LocalRegisterId = reg.LocalRegisterId,
                            DefaultPriceLevel = reg.DefaultPriceLevel,
                            DefaultServiceID = reg.DefaultServiceID,
                            Description = reg.Description,
                            Devices = reg.Devices,
                            LastSuccessTime = DateTime.Now,
                            LastSyncStatus = 1,
                            LastSyncTime = DateTime.Now,
                            NetDisplayEnabled = reg.NetDisplayEnabled,
                            OfflineEnabled = reg.OfflineEnabled,
                            SyncGUID = Guid.NewGuid(),
                            PosDisplaySettings = reg.PosDisplaySettings,
                            TouchScreenEnabled = reg.TouchScreenEnabled,
                            ZZBatchNumber = reg.ZZBatchNumber
                        };
                        _dataContext.HqRegister.InsertOnSubmit(ch);
                    }
                    else
                    {
                        // For an existing row, each copied field is overwritten with the posted
                        // value. SyncGUID is not assigned, so the row keeps the GUID it was given
                        // when first inserted.
                        var ch = existRegister.First();
                        ch.Number = reg.Number;
                        ch.ChangeSrc = storeNumber;
                        ch.AudioLevel = reg.AudioLevel;
                        ch.ChannelID = reg.ChannelID;
                        ch.ComputerName = reg.ComputerName;
                        ch.CreationDBTimeStamp = reg.CreationDBTimeStamp;
                        ch.CurrentBatchNumber = reg.CurrentBatchNumber;
                        ch.DefaultPriceLevel = reg.DefaultPriceLevel;
                        ch.DefaultServiceID = reg.DefaultServiceID;
                        ch.Description = reg.Description;
                        ch.Devices = reg.Devices;
                        ch.LastSuccessTime = DateTime.Now;
                        ch.LastSyncStatus = 1;
                        ch.LastSyncTime = DateTime.Now;
                        ch.NetDisplayEnabled = reg.NetDisplayEnabled;
                        ch.OfflineEnabled = reg.OfflineEnabled;
                        ch.LocalRegisterId = reg.LocalRegisterId;
                        ch.PosDisplaySettings = reg.PosDisplaySettings;
                        ch.TouchScreenEnabled = reg.TouchScreenEnabled;
                        ch.ZZBatchNumber = reg.ZZBatchNumber;
                    }
                    // Submitting inside the loop writes each register in its own round trip. If an
                    // exception occurs partway, registers handled earlier in the list are already
                    // committed. Because each insert is committed before the next lookup, a second
                    // entry with the same Number later in the list finds that row and updates it
                    // instead of inserting again.
                    _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                }
                return true;
            }
            catch (Exception e)
            {
                // Logging depends on a settings flag. The bare throw rethrows with the original
                // stack either way, so the caller always sees the failure.
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    LogHelper.Instance.GetSmartSession("HqController").LogException("PostAllHqRegisterList", e);
                throw;
            }
        }

        /// <summary>
        /// Runs the same insert-or-update as PostAllHqRegisterList against HqFranchiseRegister,
        /// with the same body format, the same (store, Number) key and the same server-side sync
        /// stamps.
        /// </summary>
        [HttpPost]
        [DynamicFilter]
        [HqFilter]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("PostAllHqFranchiseRegisterList/{storeNumber}")]
        public bool PostAllHqFranchiseRegisterList(int storeNumber, HttpRequestMessage request)
        {
            try
            {
                string json = CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result);
                List<HqFranchiseRegister> regList = JsonConvert.DeserializeObject<List<HqFranchiseRegister>>(json);
                foreach (var reg in regList)
                {
                    // Matching is by posting store and register Number, as in the owner table.
                    var existRegister = _dataContext.HqFranchiseRegister.Where(x => x.ChangeSrc == storeNumber && x.Number == reg.Number);
                    if (!existRegister.Any())
                    {
                        // A new franchise register gets a fresh SyncGUID, LastSyncStatus 1, and
                        // the server's current local time in both sync time fields.
                        var ch = new HqFranchiseRegister
                        {
                            Number = reg.Number,
                            ChangeSrc = storeNumber,
                            AudioLevel = reg.AudioLevel,
                            ChannelID = reg.ChannelID,
                            ComputerName = reg.ComputerName,
                            CreationDBTimeStamp = reg.CreationDBTimeStamp,
                            CurrentBatchNumber = reg.CurrentBatchNumber,
                            DefaultPriceLevel = reg.DefaultPriceLevel,
                            LocalRegisterId = reg.LocalRegisterId,
                            DefaultServiceID = reg.DefaultServiceID,
                            Description = reg.Description,
                            Devices = reg.Devices,
                            LastSuccessTime = DateTime.Now,
                            LastSyncStatus = 1,
                            LastSyncTime = DateTime.Now,
                            NetDisplayEnabled = reg.NetDisplayEnabled,
                            OfflineEnabled = reg.OfflineEnabled,
                            SyncGUID = Guid.NewGuid(),
                            PosDisplaySettings = reg.PosDisplaySettings,
                            TouchScreenEnabled = reg.TouchScreenEnabled,
                            ZZBatchNumber = reg.ZZBatchNumber
                        };
                        _dataContext.HqFranchiseRegister.InsertOnSubmit(ch);
                    }
                    else
                    {
                        // The update branch leaves SyncGUID untouched and refreshes the sync
                        // stamps to the current server time.
                        var ch = existRegister.First();
                        ch.Number = reg.Number;
                        ch.ChangeSrc = storeNumber;
                        ch.AudioLevel = reg.AudioLevel;
                        ch.ChannelID = reg.ChannelID;
                        ch.ComputerName = reg.ComputerName;
                        ch.CreationDBTimeStamp = reg.CreationDBTimeStamp;
                        ch.CurrentBatchNumber = reg.CurrentBatchNumber;
                        ch.DefaultPriceLevel = reg.DefaultPriceLevel;
                        ch.DefaultServiceID = reg.DefaultServiceID;
                        ch.Description = reg.Description;
                        ch.LocalRegisterId = reg.LocalRegisterId;
                        ch.Devices = reg.Devices;
                        ch.LastSuccessTime = DateTime.Now;
                        ch.LastSyncStatus = 1;
                        ch.LastSyncTime = DateTime.Now;
                        ch.NetDisplayEnabled = reg.NetDisplayEnabled;
                        ch.OfflineEnabled = reg.OfflineEnabled;
                        ch.PosDisplaySettings = reg.PosDisplaySettings;
                        ch.TouchScreenEnabled = reg.TouchScreenEnabled;
                        ch.ZZBatchNumber = reg.ZZBatchNumber;
                    }
                    // Each entry is committed separately, so a failure leaves earlier entries in
                    // place and later entries unprocessed.
                    _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                }
                return true;
            }
            catch (Exception e)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    LogHelper.Instance.GetSmartSession("HqController").LogException("PostAllHqFranchiseRegisterList", e);
                throw;
            }
        }

        #endregion

        #region APIs

        /// <summary>
        /// Returns per-location stock for one item as a compressed base64 JSON list of
        /// OtherLocationQuantityData. hqid is the head-office Item.id, and storenumber is the
        /// calling store, which is left out of the branch rows.
        /// </summary>
        [HttpGet]
        [DynamicFilter]
        [HqFilter]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("GetHqItemInformation/{hqid}/{storenumber}")]
        public string GetHqItemInformation(int hqid, int storenumber)
        {
            try
            {
                //Authorize
                if (!User.IsInRole("Pos.General.AccessManagerView"))
                {
                    throw new UnauthorizedAccessException("#Pos.General.AccessManagerView#\r\nاگر به تازگی تغییر داده اید مجددا وارد شوید");
                }
                // ExecuteQuery passes {0} and {1} as SQL parameters, not by string formatting. The
                // first SELECT gives one row for each other store with an HqItem entry for the
                // item's ItemLookupCode, naming the location with a literal prefix plus the store
                // number and Store.Name. UNION ALL adds one head-office row taken from
                // Item.Quantity. For example, item 42 with HqItem rows at stores 1, 2 and 3, asked
                // for by store 2, yields rows for stores 1 and 3 plus the head-office row. An
                // unknown id yields an empty list.
                var result = _dataContext.ExecuteQuery(typeof(OtherLocationQuantityData), "select hqi.Quantity,(N'سطح شعبه شماره '+Convert(NVARCHAR,hqi.StoreNumber)+N' '+s.Name) as LocationName,dbo.utctolocaltime(hqi.LastUpdate) as LastUpdate,Convert(Bit,1) as isAvail,N'' as LocationCode from hqitem hqi\r\njoin dbo.item i on hqi.ItemLookupCode=i.ItemLookupCode\r\njoin dbo.Store s on hqi.StoreNumber=s.StoreNumber\r\nwhere i.id={0} and hqi.StoreNumber <> {1}\r\nUNION ALL\r\nselect i.Quantity,N'سطح دفتر مرکزی' as LocationName,dbo.utctolocaltime(i.LastUpdated) as LastUpdate,Convert(Bit,1) as isAvail,N'' as LocationCode from dbo.Item i\r\nwhere i.id={0}", hqid, storenumber);
                // Cast and ToList enumerate the query result once, before it is serialized and
                // compressed.
                return CompressHelper.ZipToBase64(JsonConvert.SerializeObject(result.Cast<OtherLocationQuantityData>().ToList()));
            }
            catch (Exception e)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    LogHelper.Instance.GetSmartSession("HqController").LogException("GetHqItemInformation", e);
                throw;
            }
        }

        /// <summary>
        /// Maps store-side customer ids to head-office customer ids, creating global customers when
        /// none exists. After decompression the body is read line by line, each non-empty line
        /// holding one JSON Customer. The reply is a compressed JSON object keyed by the store's Id
        /// with the head-office Id as the value. The Pos.Item.Create role is required.
        /// </summary>
        [HttpPost]
        [DynamicFilter]
        [HqFilter]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("PostAllGlobalCustomerList/{storeNumber}")]
        public string PostAllGlobalCustomerList(int storeNumber, HttpRequestMessage request)
        {
            try
            {
                //Authorize
                if (!User.IsInRole("Pos.Item.Create"))
                {
                    throw new UnauthorizedAccessException("#Pos.Item.Create#\r\nاگر به تازگی تغییر داده اید مجددا وارد شوید");
                }
                var json = CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result);
                var stringReader = new StringReader(json);
                // Add throws ArgumentException if two lines carry the same store Id. The request
                // then fails, but customers inserted before that point stay committed.
                var responseDictionary = new Dictionary<int, int>();
                string row;
                do
                {
                    // In a do-while, continue jumps to the while test. A null from ReadLine at end
                    // of input, or an empty line, makes that test false and ends the loop, so
                    // reading stops at the first blank line. A "[]" line is skipped and reading
                    // goes on.
                    row = stringReader.ReadLine();
                    if (string.IsNullOrEmpty(row) || row == "[]") continue;
                    var customer = JsonConvert.DeserializeObject<Customer>(row);
                    // Matching uses AccountNumber alone, whatever the posting store. An existing
                    // customer is reused as it is, and none of its fields are changed.
                    var searchCustomer = _dataContext.Customer.Where(x => x.AccountNumber == customer.AccountNumber);
                    if (searchCustomer.Any())
                    {
                        // First runs the query again and maps the Id of the first matching
                        // customer.
                        responseDictionary.Add(customer.Id, searchCustomer.First().Id);
                    }
                    else
                    {
                        var insertModel = new Customer
                        {
                            AccountTypeID = customer.AccountTypeID,
                            AssessFinanceCharges = customer.AssessFinanceCharges,
                            CustomNumber1 = customer.CustomNumber1,
                            CustomNumber2 = customer.CustomNumber2,
                            CustomNumber3 = customer.CustomNumber3,
                            CustomNumber4 = customer.CustomNumber4,
                            CustomNumber5 = customer.CustomNumber5,
                            CustomText1 = customer.CustomText1,
                            CustomText2 = customer.CustomText2,
                            CustomText3 = customer.CustomText3,
                            CustomText4 = customer.CustomText4,
                            CustomText5 = customer.CustomText5
                        };
                        insertModel.CustomDate1 = customer.CustomDate1;
                        insertModel.CustomDate2 = customer.CustomDate2;
                        insertModel.CustomDate3 = customer.CustomDate3;
                        insertModel.CustomDate4 = customer.CustomDate4;
                        insertModel.CustomDate5 = customer.CustomDate5;
                        insertModel.State = customer.State;
                        insertModel.City = customer.City;
                        insertModel.LastUpdated = customer.LastUpdated;
                        insertModel.LimitPurchase = customer.LimitPurchase;
                        insertModel.LastClosingBalance = customer.LastClosingBalance;
                        // Some values are forced rather than copied: GlobalCustomer is true, Hqid
                        // and PhotoID are 0, and ChangeSrc is the posting store. The posted Id is
                        // not copied; it serves only as the key in the reply.
                        insertModel.GlobalCustomer = true;
                        insertModel.Hqid = 0;
                        insertModel.LayawayCustomer = customer.LayawayCustomer;
                        insertModel.Employee = customer.Employee;
                        insertModel.FirstName = customer.FirstName;
                        insertModel.LastName = customer.LastName;
                        insertModel.Address = customer.Address;
                        insertModel.Address2 = customer.Address2;
                        insertModel.AccountBalance = customer.AccountBalance;
                        insertModel.CreditLimit = customer.CreditLimit;
                        insertModel.TotalSales = customer.TotalSales;
                        insertModel.AccountOpened = customer.AccountOpened;
                        insertModel.LastVisit = customer.LastVisit;
                        insertModel.TotalVisits = customer.TotalVisits;
                        insertModel.TotalSavings = customer.TotalSavings;
                        insertModel.CurrentDiscount = customer.CurrentDiscount;
                        insertModel.PriceLevel = customer.PriceLevel;
                        insertModel.TaxExempt = customer.TaxExempt;
                        insertModel.DefaultShippingServiceID = customer.DefaultShippingServiceID;
                        insertModel.PhoneNumber = customer.PhoneNumber;
                        insertModel.CashierID = customer.CashierID;
                        insertModel.SalesRepID = customer.SalesRepID;
                        insertModel.PhotoID = 0;
                        insertModel.AllowPurchaseOnAccount = customer.AllowPurchaseOnAccount;
                        insertModel.Active = customer.Active;
                        insertModel.ChangeSrc = storeNumber;
                        insertModel.Company = customer.Company;
                        insertModel.Country = customer.Country;
                        insertModel.Zip = customer.Zip;
                        insertModel.Title = customer.Title;
                        insertModel.EmailAddress = customer.EmailAddress;
                        insertModel.TaxNumber = customer.TaxNumber;
                        insertModel.Notes = customer.Notes;
                        insertModel.PictureName = customer.PictureName;
                        insertModel.FaxNumber = customer.FaxNumber;
                        insertModel.County = customer.County;
                        insertModel.AccountNumber = customer.AccountNumber;
                        _dataContext.Customer.InsertOnSubmit(insertModel);
                        // Submitting before insertModel.Id is read lets the context fill in any
                        // database-generated key first. It also commits each new customer on its
                        // own.
                        _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                        responseDictionary.Add(customer.Id, insertModel.Id);
                    }

                } while (!string.IsNullOrEmpty(row));
                // Json.NET writes the integer keys as JSON strings. Input with no customer lines
                // produces an empty object.
                return CompressHelper.ZipToBase64(JsonConvert.SerializeObject(responseDictionary));
            }
            catch (Exception e)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    LogHelper.Instance.GetSmartSession("HqController").LogException("PostAllGlobalCustomerList", e);
                throw;
            }
        }


        /// <summary>
        /// Receives a batch bundle from a store and passes it to HqHelper together with the shared
        /// _dataContext and _mapper. isOwner chooses both the DTO and the routine:
        /// HqBatchBundleData goes to OwnerPostBatchBundleData, and HqFranchiseBatchBundleData goes
        /// to FranchisePostBatchBundleData.
        /// </summary>
        [HttpPost]
        [DynamicFilter]
        [HqFilter]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("PostBatchBundleData/{storeNumber}/{isOwner}")]
        public bool PostBatchBundleData(int storeNumber, bool isOwner, HttpRequestMessage request)
        {
            try
            {
                var json = CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result);
                // Receipt is logged on the HqHelper session regardless of the setting, and before
                // deserialization, so a receipt line alone does not mean the bundle was processed.
                LogHelper.Instance.GetSmartSession("HqHelper").LogMessage($"Batch Bundle Received Successfully from store:{storeNumber} which ownership:{isOwner}");
                if (isOwner)
                {
                    var data = JsonConvert.DeserializeObject<HqBatchBundleData>(json);
                    HqHelper.OwnerPostBatchBundleData(_dataContext, _mapper, storeNumber, data);
                }
                else
                {
                    var data = JsonConvert.DeserializeObject<HqFranchiseBatchBundleData>(json);
                    HqHelper.FranchisePostBatchBundleData(_dataContext, _mapper, storeNumber, data);
                }
                // true means only that the chosen helper returned without throwing.
                return true;
            }
            catch (Exception e)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    LogHelper.Instance.GetSmartSession("HqController").LogException("PostBatchBundleData", e);
                throw;
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Inserts or updates the employee list posted by one store in HqEmployee, keyed by
        /// (posting store, Number) as registers are.
        /// </summary>
        [HttpPost]
        [DynamicFilter]
        [HqFilter]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("PostAllHqEmployeeList/{storeNumber}")]
        public bool PostAllHqEmployeeList(int storeNumber, HttpRequestMessage request)
        {
            try
            {
                var json = CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result);
                var employeeList = JsonConvert.DeserializeObject<List<HqEmployee>>(json);
                foreach (var emp in employeeList)
                {
                    var existEmployee = _dataContext.HqEmployee.Where(x => x.ChangeSrc == storeNumber && x.Number == emp.Number);
                    if (!existEmployee.Any())
                    {
                        // A new employee gets a fresh SyncGUID. Unlike registers, no server time
                        // is stamped; LastUpdated and CreationDBTimeStamp come from the store.
                        var ch = new HqEmployee
                        {
                            Number = emp.Number,
                            ChangeSrc = storeNumber,
                            CreationDBTimeStamp = emp.CreationDBTimeStamp,
                            SyncGUID = Guid.NewGuid(),
                            Active = emp.Active,
                            AccountIdentifier = emp.AccountIdentifier,
                            LastUpdated = emp.LastUpdated
                        };
                        _dataContext.HqEmployee.InsertOnSubmit(ch);
                    }
                    else
                    {
                        // The update branch overwrites Active, AccountIdentifier and the two
                        // timestamps and keeps the existing SyncGUID.
                        var ch = existEmployee.First();
                        ch.Number = emp.Number;
                        ch.ChangeSrc = storeNumber;
                        ch.CreationDBTimeStamp = emp.CreationDBTimeStamp;
                        ch.Active = emp.Active;
                        ch.AccountIdentifier = emp.AccountIdentifier;
                        ch.LastUpdated = emp.LastUpdated;
                    }
                    // Each employee is committed in its own SubmitChanges call, so a later entry
                    // with the same Number updates the row just inserted.
                    _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                }
                return true;
            }
            catch (Exception e)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    LogHelper.Instance.GetSmartSession("HqController").LogException("PostAllHqEmployeeList", e);
                throw;
            }
        }

        /// <summary>
        /// Runs the same insert-or-update as PostAllHqEmployeeList against HqFranchiseEmployee,
        /// with the same body format and key.
        /// </summary>
        [HttpPost]
        [DynamicFilter]
        [HqFilter]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("PostAllHqFranchiseEmployeeList/{storeNumber}")]
        public bool PostAllHqFranchiseEmployeeList(int storeNumber, HttpRequestMessage request)
        {
            try
            {
                var json = CompressHelper.UnzipFromBase64(request.Content.ReadAsStringAsync().Result);
                var employeeList = JsonConvert.DeserializeObject<List<HqFranchiseEmployee>>(json);
                foreach (var emp in employeeList)
                {
                    var existEmployee = _dataContext.HqFranchiseEmployee.Where(x => x.ChangeSrc == storeNumber && x.Number == emp.Number);
                    if (!existEmployee.Any())
                    {
                        // A new franchise employee gets a fresh SyncGUID, and its timestamps are
                        // taken from the posted data.
                        var ch = new HqFranchiseEmployee
                        {
                            Number = emp.Number,
                            ChangeSrc = storeNumber,
                            CreationDBTimeStamp = emp.CreationDBTimeStamp,
                            SyncGUID = Guid.NewGuid(),
                            Active = emp.Active,
                            AccountIdentifier = emp.AccountIdentifier,
                            LastUpdated = emp.LastUpdated
                        };
                        _dataContext.HqFranchiseEmployee.InsertOnSubmit(ch);
                    }
                    else
                    {
                        // The existing row keeps its SyncGUID, and the posted values replace the
                        // other fields.
                        var ch = existEmployee.First();
                        ch.Number = emp.Number;
                        ch.ChangeSrc = storeNumber;
                        ch.CreationDBTimeStamp = emp.CreationDBTimeStamp;
                        ch.Active = emp.Active;
                        ch.AccountIdentifier = emp.AccountIdentifier;
                        ch.LastUpdated = emp.LastUpdated;
                    }
                    // Per-entry commit: entries before a failure stay saved.
                    _dataContext.SubmitChanges(ConflictMode.ContinueOnConflict);
                }
                return true;
            }
            catch (Exception e)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    LogHelper.Instance.GetSmartSession("HqController").LogException("PostAllHqFranchiseEmployeeList", e);
                throw;
            }
        }

        /// <summary>
        /// Runs the Pos.Item.Create role check and returns true when it passes.
        /// </summary>
        [HttpPost]
        [DynamicFilter]
        [HqFilter]
        [SwaggerOperation(Tags = new[] { "Hq / Client" })]
        [Route("RemoveDuplicateFranchiseItemList/{storeNumber}")]
        public bool RemoveDuplicateFranchiseItemList(int storeNumber, HttpRequestMessage request)
        {
            try
            {
                //Authorize
                if (!User.IsInRole("Pos.Item.Create"))
                {
                    // A caller without the role gets this exception, which is logged if the
                    // setting is on and then rethrown to the caller.
                    throw new UnauthorizedAccessException("#Pos.Item.Create#\r\nاگر به تازگی تغییر داده اید مجددا وارد شوید");
                }
                return true;
            }
            catch (Exception e)
            {
                if (SettingHelper.SettingModel.ShowClientRequestLogOnServer)
                    LogHelper.Instance.GetSmartSession("HqController").LogException("RemoveDuplicateFranchiseItemList", e);
                throw;
            }
        }

        #endregion
    }
}
