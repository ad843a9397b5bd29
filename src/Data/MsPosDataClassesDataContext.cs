/*
 * Gives the rest of the service one LINQ to SQL context over the head-office database, reached
 * through the interface that HqHelper and HqRequestHelper take as a parameter. Create builds the
 * connection from the loaded settings. Each table property hands back the context's table for one
 * entity type, and two SQL scalar functions are exposed as methods. Inserts and updates queued on
 * any table stay pending in that context until SubmitChanges sends them together, so one unit of
 * work must use one context.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Reflection;
using Dallerel.Helper.Setting;

namespace MSPOSL2S
{
    /// <summary>The data context the controller and the helpers work on.</summary>
    public interface IMsPosDataClassesDataContext
    {
        /// <summary>
        /// All of these tables share the implementing context's change tracking, so rows queued
        /// through different tables are written by the same SubmitChanges call.
        /// </summary>
        Table<TelegramRequest> TelegramRequest { get; }
        Table<TelegramToken> TelegramToken { get; }
        Table<Item> Item { get; }
        Table<ItemAdditional> ItemAdditional { get; }
        Table<ItemChart> ItemChart { get; }
        Table<ItemChartItems> ItemChartItems { get; }
        Table<HqItem> HqItem { get; }
        Table<HQExternalLocation> HQExternalLocation { get; }
        Table<HQExternalLocationItem> HQExternalLocationItem { get; }
        Table<Customer> Customer { get; }
        Table<HqRegister> HqRegister { get; }
        Table<HqFranchiseRegister> HqFranchiseRegister { get; }
        Table<HqEmployee> HqEmployee { get; }
        Table<HqFranchiseEmployee> HqFranchiseEmployee { get; }
        Table<ItemReceipt> ItemReceipt { get; }
        Table<ItemReceiptEntry> ItemReceiptEntry { get; }
        Table<HqItemReceiptSync> HqItemReceiptSync { get; }
        Table<ItemRefund> ItemRefund { get; }
        Table<ItemRefundEntry> ItemRefundEntry { get; }
        Table<HqItemRefundSync> HqItemRefundSync { get; }
        Table<Store> Store { get; }
        Table<Supplier> Supplier { get; }
        Table<HqFranchiseDepartment> HqFranchiseDepartment { get; }
        Table<HqFranchiseCategory> HqFranchiseCategory { get; }
        Table<HqFranchiseItem> HqFranchiseItem { get; }
        Table<HqBatch> HqBatch { get; }
        Table<HqTransaction> HqTransaction { get; }
        Table<HqTenderEntry> HqTenderEntry { get; }
        Table<HqFranchiseBatch> HqFranchiseBatch { get; }
        Table<HqFranchiseTransaction> HqFranchiseTransaction { get; }
        Table<HqFranchiseTenderEntry> HqFranchiseTenderEntry { get; }

        /// <summary>
        /// These four members match public members of DataContext itself, so the concrete class
        /// satisfies them through its base class with no code of its own.
        /// </summary>
        int ExecuteCommand(string command, params object[] parameters);
        IEnumerable ExecuteQuery(Type elementType, string query, params object[] parameters);
        void SubmitChanges(ConflictMode failureMode);
        int CommandTimeout { get; set; }
        /// <summary>
        /// Program calls this once at start-up and keeps the result in SharedObjects.StoreNumber,
        /// which HqRequestHelper writes as FromStoreId on every request it queues.
        /// </summary>
        int FnGetStoreID();
        long? UfnGetNextDBTS();
    }

    /// <summary>LINQ to SQL context over the HQ database (entities in Entities.cs).</summary>
    public partial class MsPosDataClassesDataContext : DataContext, IMsPosDataClassesDataContext
    {
        /// <summary>
        /// The connection passed in is not opened here; LINQ to SQL opens it when the first query
        /// or submit runs, and maps the tables from the attributes on the entity classes.
        /// </summary>
        public MsPosDataClassesDataContext(IDbConnection connection) : base(connection)
        {
        }

        /// <summary>A context on a new connection made from the settings' ProviderName and ConnectionString.</summary>
        public static MsPosDataClassesDataContext Create()
        {
            // GetFactory throws when the configured ProviderName is not a registered ADO.NET
            // provider, so a wrong setting fails here before any query is run.
            var connection = DbProviderFactories.GetFactory(SettingHelper.SettingModel.ProviderName).CreateConnection();
            connection.ConnectionString = SettingHelper.SettingModel.ConnectionString;
            // The caller owns the returned context and disposes it, as Program.Main and
            // HqRequestHelper.UpdateItemPictures do with using blocks.
            return new MsPosDataClassesDataContext(connection);
        }

        /// <summary>
        /// Every read calls GetTable for that entity type; this runs no query, and nothing reaches
        /// the database until the table is enumerated or changes are submitted.
        /// </summary>
        public Table<TelegramRequest> TelegramRequest => GetTable<TelegramRequest>();
        public Table<TelegramToken> TelegramToken => GetTable<TelegramToken>();
        public Table<Item> Item => GetTable<Item>();
        public Table<ItemAdditional> ItemAdditional => GetTable<ItemAdditional>();
        public Table<ItemChart> ItemChart => GetTable<ItemChart>();
        public Table<ItemChartItems> ItemChartItems => GetTable<ItemChartItems>();
        public Table<HqItem> HqItem => GetTable<HqItem>();
        public Table<HQExternalLocation> HQExternalLocation => GetTable<HQExternalLocation>();
        public Table<HQExternalLocationItem> HQExternalLocationItem => GetTable<HQExternalLocationItem>();
        public Table<Customer> Customer => GetTable<Customer>();
        public Table<HqRegister> HqRegister => GetTable<HqRegister>();
        public Table<HqFranchiseRegister> HqFranchiseRegister => GetTable<HqFranchiseRegister>();
        public Table<HqEmployee> HqEmployee => GetTable<HqEmployee>();
        public Table<HqFranchiseEmployee> HqFranchiseEmployee => GetTable<HqFranchiseEmployee>();
        public Table<ItemReceipt> ItemReceipt => GetTable<ItemReceipt>();
        public Table<ItemReceiptEntry> ItemReceiptEntry => GetTable<ItemReceiptEntry>();
        public Table<HqItemReceiptSync> HqItemReceiptSync => GetTable<HqItemReceiptSync>();
        public Table<ItemRefund> ItemRefund => GetTable<ItemRefund>();
        public Table<ItemRefundEntry> ItemRefundEntry => GetTable<ItemRefundEntry>();
        public Table<HqItemRefundSync> HqItemRefundSync => GetTable<HqItemRefundSync>();
        public Table<Store> Store => GetTable<Store>();
        public Table<Supplier> Supplier => GetTable<Supplier>();
        public Table<HqFranchiseDepartment> HqFranchiseDepartment => GetTable<HqFranchiseDepartment>();
        public Table<HqFranchiseCategory> HqFranchiseCategory => GetTable<HqFranchiseCategory>();
        public Table<HqFranchiseItem> HqFranchiseItem => GetTable<HqFranchiseItem>();
        public Table<HqBatch> HqBatch => GetTable<HqBatch>();
        public Table<HqTransaction> HqTransaction => GetTable<HqTransaction>();
        public Table<HqTenderEntry> HqTenderEntry => GetTable<HqTenderEntry>();
        public Table<HqFranchiseBatch> HqFranchiseBatch => GetTable<HqFranchiseBatch>();
        public Table<HqFranchiseTransaction> HqFranchiseTransaction => GetTable<HqFranchiseTransaction>();
        public Table<HqFranchiseTenderEntry> HqFranchiseTenderEntry => GetTable<HqFranchiseTenderEntry>();

        /// <summary>The StoreNumber of the Store row with IsLocalStore = 1 (this HQ).</summary>
        [Function(Name = "dbo.FnGetStoreID", IsComposable = true)]
        [return: Parameter(DbType = "Int")]
        public int FnGetStoreID()
        {
            // ExecuteMethodCall reads the Function attribute of the current method to call
            // dbo.FnGetStoreID; the cast to int throws if the function returns NULL.
            return (int)ExecuteMethodCall(this, (MethodInfo)MethodBase.GetCurrentMethod()).ReturnValue;
        }

        /// <summary>The next database timestamp (a bigint that only grows).</summary>
        [Function(Name = "dbo.UfnGetNextDBTS", IsComposable = true)]
        [return: Parameter(DbType = "BigInt")]
        public long? UfnGetNextDBTS()
        {
            // Same call path as FnGetStoreID, but the result is cast to long?, so a NULL from the
            // function comes back as null instead of throwing.
            return (long?)ExecuteMethodCall(this, (MethodInfo)MethodBase.GetCurrentMethod()).ReturnValue;
        }
    }
}
