-- HQ database: tables of the LINQ to SQL entities (src/Data/Entities.cs) and their seed.
-- On SQL Server the Common schema must exist first (CREATE SCHEMA Common).

CREATE TABLE dbo.TelegramRequest (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    FromChatId bigint NULL,
    ToChatId bigint NULL,
    FromStoreId int NOT NULL DEFAULT 0,
    ToStoreId int NOT NULL DEFAULT 0,
    RequestCode nvarchar(50) NULL,
    ResponseCode nvarchar(50) NULL,
    Response nvarchar(max) NULL,
    Error nvarchar(max) NULL,
    ErrorCode nvarchar(50) NULL,
    ExecuteDate datetime NULL,
    RepMinute int NOT NULL DEFAULT 0,
    IsDeleted bit NOT NULL DEFAULT 0,
    Parameters nvarchar(max) NULL
);

CREATE TABLE dbo.TelegramToken (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    BatchId int NOT NULL DEFAULT 0,
    CreationDate datetime NOT NULL,
    EmployeeId int NOT NULL DEFAULT 0,
    ExpireDate datetime NOT NULL,
    IsAdminToken bit NOT NULL DEFAULT 0,
    TokenKey nvarchar(50) NULL
);

CREATE TABLE dbo.Item (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    BinLocation nvarchar(50) NULL,
    BuydownPrice decimal(19,4) NOT NULL DEFAULT 0,
    BuydownQuantity float NOT NULL DEFAULT 0,
    CommissionAmount decimal(19,4) NOT NULL DEFAULT 0,
    CommissionMaximum decimal(19,4) NOT NULL DEFAULT 0,
    CommissionMode int NOT NULL DEFAULT 0,
    CommissionPercentProfit float NOT NULL DEFAULT 0,
    CommissionPercentSale float NOT NULL DEFAULT 0,
    Description nvarchar(255) NULL,
    FoodStampable bit NOT NULL DEFAULT 0,
    Hqid int NOT NULL DEFAULT 0,
    ItemNotDiscountable bit NOT NULL DEFAULT 0,
    LastReceived datetime NULL,
    LastUpdated datetime NOT NULL,
    Notes nvarchar(max) NULL,
    QuantityCommitted float NOT NULL DEFAULT 0,
    SerialNumberCount int NOT NULL DEFAULT 0,
    TareWeightPercent float NOT NULL DEFAULT 0,
    ItemLookupCode nvarchar(50) NULL,
    BarcodeNumber nvarchar(50) NULL,
    DepartmentID int NOT NULL DEFAULT 0,
    CategoryID int NOT NULL DEFAULT 0,
    MessageID int NOT NULL DEFAULT 0,
    Price decimal(19,4) NOT NULL DEFAULT 0,
    PriceA decimal(19,4) NOT NULL DEFAULT 0,
    PriceB decimal(19,4) NOT NULL DEFAULT 0,
    PriceC decimal(19,4) NOT NULL DEFAULT 0,
    SalePrice decimal(19,4) NOT NULL DEFAULT 0,
    SaleStartDate datetime NULL,
    SaleEndDate datetime NULL,
    QuantityDiscountID int NOT NULL DEFAULT 0,
    TaxID int NOT NULL DEFAULT 0,
    ItemType smallint NOT NULL DEFAULT 0,
    Cost decimal(19,4) NOT NULL DEFAULT 0,
    Quantity float NOT NULL DEFAULT 0,
    ReorderPoint float NOT NULL DEFAULT 0,
    RestockLevel float NOT NULL DEFAULT 0,
    TareWeight float NOT NULL DEFAULT 0,
    SupplierID int NOT NULL DEFAULT 0,
    TagAlongItem int NOT NULL DEFAULT 0,
    TagAlongQuantity float NOT NULL DEFAULT 0,
    ParentItem int NOT NULL DEFAULT 0,
    ParentQuantity float NOT NULL DEFAULT 0,
    BarcodeFormat int NOT NULL DEFAULT 0,
    PriceLowerBound decimal(19,4) NOT NULL DEFAULT 0,
    PriceUpperBound decimal(19,4) NOT NULL DEFAULT 0,
    PictureName nvarchar(255) NULL,
    LastSold datetime NULL,
    ExtendedDescription nvarchar(max) NULL,
    SubDescription1 nvarchar(255) NULL,
    SubDescription2 nvarchar(255) NULL,
    SubDescription3 nvarchar(255) NULL,
    UnitOfMeasure nvarchar(50) NULL,
    SubCategoryID int NOT NULL DEFAULT 0,
    QuantityEntryNotAllowed bit NOT NULL DEFAULT 0,
    PriceMustBeEntered bit NOT NULL DEFAULT 0,
    BlockSalesReason nvarchar(255) NULL,
    BlockSalesAfterDate datetime NULL,
    Weight float NOT NULL DEFAULT 0,
    Taxable bit NOT NULL DEFAULT 0,
    DBTimeStamp bigint NULL,
    BlockSalesBeforeDate datetime NULL,
    LastCost decimal(19,4) NOT NULL DEFAULT 0,
    ReplacementCost decimal(19,4) NOT NULL DEFAULT 0,
    WebItem bit NOT NULL DEFAULT 0,
    BlockSalesType int NOT NULL DEFAULT 0,
    BlockSalesScheduleID int NOT NULL DEFAULT 0,
    SaleType int NOT NULL DEFAULT 0,
    SaleScheduleID int NOT NULL DEFAULT 0,
    Consignment bit NOT NULL DEFAULT 0,
    LastCounted datetime NULL,
    DoNotOrder bit NOT NULL DEFAULT 0,
    Msrp decimal(19,4) NOT NULL DEFAULT 0,
    DateCreated datetime NOT NULL,
    Content nvarchar(max) NULL,
    UsuallyShip nvarchar(255) NULL,
    PhotoID int NOT NULL DEFAULT 0,
    AllowThreePriceDigits bit NOT NULL DEFAULT 0,
    Weighed bit NOT NULL DEFAULT 0,
    Active bit NOT NULL DEFAULT 0,
    UseKitComponentCost bit NOT NULL DEFAULT 0,
    UseKitComponentPrice bit NOT NULL DEFAULT 0,
    BarcodeType int NOT NULL DEFAULT 0,
    BarcodePriceEmbeddedFormat nvarchar(50) NULL,
    ChangeSrc int NOT NULL DEFAULT 0,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.ItemAdditional (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ItemId int NOT NULL DEFAULT 0,
    CustomDate1 datetime NULL,
    CustomDate2 datetime NULL,
    CustomDate3 datetime NULL,
    CustomDate4 datetime NULL,
    CustomDate5 datetime NULL,
    CustomNumber1 float NOT NULL DEFAULT 0,
    CustomNumber2 float NOT NULL DEFAULT 0,
    CustomNumber3 float NOT NULL DEFAULT 0,
    CustomNumber4 float NOT NULL DEFAULT 0,
    CustomNumber5 float NOT NULL DEFAULT 0,
    CustomNumber6 float NOT NULL DEFAULT 0,
    CustomNumber7 float NOT NULL DEFAULT 0,
    CustomNumber8 float NOT NULL DEFAULT 0,
    CustomNumber9 float NOT NULL DEFAULT 0,
    CustomNumber10 float NOT NULL DEFAULT 0,
    CustomText1 nvarchar(255) NULL,
    CustomText2 nvarchar(255) NULL,
    CustomText3 nvarchar(255) NULL,
    CustomText4 nvarchar(255) NULL,
    CustomText5 nvarchar(255) NULL,
    CustomText6 nvarchar(255) NULL,
    CustomText7 nvarchar(255) NULL,
    CustomText8 nvarchar(255) NULL,
    CustomText9 nvarchar(255) NULL,
    CustomText10 nvarchar(255) NULL,
    WeightType int NOT NULL DEFAULT 0,
    PriceType int NOT NULL DEFAULT 0,
    ImageFile int NOT NULL DEFAULT 0
);

CREATE TABLE dbo.ItemChart (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Code nvarchar(50) NULL,
    CreationDBTimeStamp bigint NULL,
    SyncGUID uniqueidentifier NOT NULL,
    ImageFile int NOT NULL DEFAULT 0,
    ItemDescription nvarchar(255) NULL,
    ParentId int NULL,
    RelatedCatId int NULL,
    RelatedDepId int NULL
);

CREATE TABLE dbo.ItemChartItems (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CreationDBTimeStamp bigint NULL,
    ItemId int NOT NULL DEFAULT 0,
    SyncGUID uniqueidentifier NOT NULL,
    ChartId int NOT NULL DEFAULT 0
);

CREATE TABLE dbo.HqItem (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    StoreNumber int NOT NULL DEFAULT 0,
    ItemLookupCode nvarchar(50) NULL,
    ItemDescription nvarchar(255) NULL,
    ExtendedDescription nvarchar(max) NULL,
    Price decimal(19,4) NOT NULL DEFAULT 0,
    PriceA decimal(19,4) NOT NULL DEFAULT 0,
    PriceB decimal(19,4) NOT NULL DEFAULT 0,
    PriceC decimal(19,4) NOT NULL DEFAULT 0,
    ItemType smallint NOT NULL DEFAULT 0,
    Quantity float NOT NULL DEFAULT 0,
    Msrp decimal(19,4) NOT NULL DEFAULT 0,
    BarcodeNumber nvarchar(50) NULL,
    Active bit NOT NULL DEFAULT 0,
    SubDescription3 nvarchar(255) NULL,
    LastUpdate datetime NOT NULL,
    LocationCode nvarchar(50) NULL,
    LocationDescription nvarchar(255) NULL,
    OnSale bit NOT NULL DEFAULT 0,
    ReorderPoint float NOT NULL DEFAULT 0,
    RestockPoint float NOT NULL DEFAULT 0,
    SalesEndDate datetime NULL,
    SalesPrice decimal(19,4) NOT NULL DEFAULT 0,
    SalesStartDate datetime NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.HQExternalLocation (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    LocalId int NOT NULL DEFAULT 0,
    ChangeSrc int NOT NULL DEFAULT 0,
    Code nvarchar(50) NULL,
    Name nvarchar(255) NULL,
    Description nvarchar(255) NULL,
    Active bit NOT NULL DEFAULT 0,
    IncludeForReorder bit NOT NULL DEFAULT 0,
    IsLocalAvailable bit NOT NULL DEFAULT 0,
    LastCounted datetime NULL,
    LastReceived datetime NULL,
    LastSold datetime NULL,
    LastSync datetime NOT NULL,
    LastUpdated datetime NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.HQExternalLocationItem (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    ExternalLocationID int NOT NULL DEFAULT 0,
    HQItemID int NOT NULL DEFAULT 0,
    Quantity float NOT NULL DEFAULT 0,
    Cost decimal(19,4) NOT NULL DEFAULT 0,
    Price decimal(19,4) NOT NULL DEFAULT 0,
    LastCounted datetime NULL,
    LastReceived datetime NULL,
    LastSold datetime NULL,
    LastUpdated datetime NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.Customer (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Hqid int NOT NULL DEFAULT 0,
    ChangeSrc int NOT NULL DEFAULT 0,
    AccountNumber nvarchar(50) NULL,
    AccountTypeID int NOT NULL DEFAULT 0,
    AccountBalance decimal(19,4) NOT NULL DEFAULT 0,
    AccountOpened datetime NULL,
    Active bit NOT NULL DEFAULT 0,
    Address nvarchar(255) NULL,
    Address2 nvarchar(255) NULL,
    AllowPurchaseOnAccount bit NOT NULL DEFAULT 0,
    AssessFinanceCharges bit NOT NULL DEFAULT 0,
    CashierID int NOT NULL DEFAULT 0,
    City nvarchar(100) NULL,
    Company nvarchar(255) NULL,
    Country nvarchar(100) NULL,
    County nvarchar(100) NULL,
    CreditLimit decimal(19,4) NOT NULL DEFAULT 0,
    CurrentDiscount float NOT NULL DEFAULT 0,
    CustomDate1 datetime NULL,
    CustomDate2 datetime NULL,
    CustomDate3 datetime NULL,
    CustomDate4 datetime NULL,
    CustomDate5 datetime NULL,
    CustomNumber1 float NOT NULL DEFAULT 0,
    CustomNumber2 float NOT NULL DEFAULT 0,
    CustomNumber3 float NOT NULL DEFAULT 0,
    CustomNumber4 float NOT NULL DEFAULT 0,
    CustomNumber5 float NOT NULL DEFAULT 0,
    CustomText1 nvarchar(255) NULL,
    CustomText2 nvarchar(255) NULL,
    CustomText3 nvarchar(255) NULL,
    CustomText4 nvarchar(255) NULL,
    CustomText5 nvarchar(255) NULL,
    DefaultShippingServiceID int NOT NULL DEFAULT 0,
    Employee bit NOT NULL DEFAULT 0,
    EmailAddress nvarchar(255) NULL,
    GlobalCustomer bit NOT NULL DEFAULT 0,
    FaxNumber nvarchar(50) NULL,
    FirstName nvarchar(100) NULL,
    LastName nvarchar(100) NULL,
    LastClosingBalance decimal(19,4) NOT NULL DEFAULT 0,
    LastClosingDate datetime NULL,
    LastStartingDate datetime NULL,
    LastUpdated datetime NULL,
    LastVisit datetime NULL,
    LayawayCustomer bit NOT NULL DEFAULT 0,
    LimitPurchase bit NOT NULL DEFAULT 0,
    Notes nvarchar(max) NULL,
    PhoneNumber nvarchar(50) NULL,
    PriceLevel int NOT NULL DEFAULT 0,
    PictureName nvarchar(255) NULL,
    PhotoID int NOT NULL DEFAULT 0,
    SalesRepID int NOT NULL DEFAULT 0,
    PrimaryShipToID int NOT NULL DEFAULT 0,
    State nvarchar(100) NULL,
    TaxExempt bit NOT NULL DEFAULT 0,
    TaxNumber nvarchar(50) NULL,
    TotalSales decimal(19,4) NOT NULL DEFAULT 0,
    TotalSavings decimal(19,4) NOT NULL DEFAULT 0,
    TotalVisits int NOT NULL DEFAULT 0,
    Title nvarchar(50) NULL,
    Zip nvarchar(50) NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.HqRegister (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    Number int NOT NULL DEFAULT 0,
    LocalRegisterId int NOT NULL DEFAULT 0,
    Description nvarchar(255) NULL,
    ComputerName nvarchar(255) NULL,
    AudioLevel int NOT NULL DEFAULT 0,
    ChannelID int NOT NULL DEFAULT 0,
    CurrentBatchNumber int NOT NULL DEFAULT 0,
    ZZBatchNumber int NOT NULL DEFAULT 0,
    DefaultPriceLevel int NOT NULL DEFAULT 0,
    DefaultServiceID int NOT NULL DEFAULT 0,
    Devices nvarchar(max) NULL,
    PosDisplaySettings nvarchar(max) NULL,
    NetDisplayEnabled bit NOT NULL DEFAULT 0,
    OfflineEnabled bit NOT NULL DEFAULT 0,
    TouchScreenEnabled bit NOT NULL DEFAULT 0,
    LastSuccessTime datetime NOT NULL,
    LastSyncStatus int NOT NULL DEFAULT 0,
    LastSyncTime datetime NOT NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.HqFranchiseRegister (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    Number int NOT NULL DEFAULT 0,
    LocalRegisterId int NOT NULL DEFAULT 0,
    Description nvarchar(255) NULL,
    ComputerName nvarchar(255) NULL,
    AudioLevel int NOT NULL DEFAULT 0,
    ChannelID int NOT NULL DEFAULT 0,
    CurrentBatchNumber int NOT NULL DEFAULT 0,
    ZZBatchNumber int NOT NULL DEFAULT 0,
    DefaultPriceLevel int NOT NULL DEFAULT 0,
    DefaultServiceID int NOT NULL DEFAULT 0,
    Devices nvarchar(max) NULL,
    PosDisplaySettings nvarchar(max) NULL,
    NetDisplayEnabled bit NOT NULL DEFAULT 0,
    OfflineEnabled bit NOT NULL DEFAULT 0,
    TouchScreenEnabled bit NOT NULL DEFAULT 0,
    LastSuccessTime datetime NOT NULL,
    LastSyncStatus int NOT NULL DEFAULT 0,
    LastSyncTime datetime NOT NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.HqEmployee (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    Number nvarchar(50) NULL,
    AccountIdentifier nvarchar(255) NULL,
    Active bit NOT NULL DEFAULT 0,
    LastUpdated datetime NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.HqFranchiseEmployee (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    Number nvarchar(50) NULL,
    AccountIdentifier nvarchar(255) NULL,
    Active bit NOT NULL DEFAULT 0,
    LastUpdated datetime NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.ItemReceipt (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    Number nvarchar(50) NULL,
    AccountingPONumber nvarchar(50) NULL,
    BatchID int NOT NULL DEFAULT 0,
    SupplierID int NOT NULL DEFAULT 0,
    PurchaseOrderID int NOT NULL DEFAULT 0,
    CurrencyID int NOT NULL DEFAULT 0,
    ExchangeRate float NOT NULL DEFAULT 0,
    Committed bit NOT NULL DEFAULT 0,
    Created datetime NULL,
    DateDelivered datetime NULL,
    LastUpdated datetime NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.ItemReceiptEntry (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ItemReceiptID int NOT NULL DEFAULT 0,
    ChangeSrc int NOT NULL DEFAULT 0,
    ItemID int NOT NULL DEFAULT 0,
    ItemDescription nvarchar(255) NULL,
    Quantity float NOT NULL DEFAULT 0,
    ItemReceiptCost decimal(19,4) NOT NULL DEFAULT 0,
    ItemNewPrice decimal(19,4) NOT NULL DEFAULT 0,
    PurchaseOrderEntryID int NOT NULL DEFAULT 0,
    SupplierListID int NOT NULL DEFAULT 0,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.HqItemReceiptSync (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    ItemReceiptId int NOT NULL DEFAULT 0,
    ItemReceiptHqId int NOT NULL DEFAULT 0,
    EmployeeId int NOT NULL DEFAULT 0,
    InsertDt datetime NOT NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.ItemRefund (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    Number nvarchar(50) NULL,
    AccountingPONumber nvarchar(50) NULL,
    BatchID int NOT NULL DEFAULT 0,
    SupplierID int NOT NULL DEFAULT 0,
    PurchaseOrderID int NOT NULL DEFAULT 0,
    CurrencyID int NOT NULL DEFAULT 0,
    ExchangeRate float NOT NULL DEFAULT 0,
    Committed bit NOT NULL DEFAULT 0,
    Created datetime NULL,
    DateDepartured datetime NULL,
    LastUpdated datetime NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.ItemRefundEntry (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ItemRefundID int NOT NULL DEFAULT 0,
    ChangeSrc int NOT NULL DEFAULT 0,
    ItemID int NOT NULL DEFAULT 0,
    ItemDescription nvarchar(255) NULL,
    Quantity float NOT NULL DEFAULT 0,
    ItemRefundCost decimal(19,4) NOT NULL DEFAULT 0,
    PurchaseOrderEntryID int NOT NULL DEFAULT 0,
    SupplierListID int NOT NULL DEFAULT 0,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.HqItemRefundSync (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    ItemRefundId int NOT NULL DEFAULT 0,
    ItemRefundHqId int NOT NULL DEFAULT 0,
    EmployeeId int NOT NULL DEFAULT 0,
    InsertDt datetime NOT NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.Store (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    StoreNumber int NOT NULL DEFAULT 0,
    Name nvarchar(255) NULL,
    IsLocalStore bit NOT NULL DEFAULT 0,
    ChangeSrc int NOT NULL DEFAULT 0,
    SyncGUID uniqueidentifier NOT NULL
);

CREATE TABLE dbo.Supplier (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SupplierName nvarchar(255) NULL
);

CREATE TABLE dbo.HqFranchiseDepartment (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    Code nvarchar(50) NULL,
    Name nvarchar(255) NULL,
    Active bit NOT NULL DEFAULT 0,
    LastUpdated datetime NOT NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.HqFranchiseCategory (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    Code nvarchar(50) NULL,
    Name nvarchar(255) NULL,
    DepartmentID int NOT NULL DEFAULT 0,
    Active bit NOT NULL DEFAULT 0,
    LastUpdated datetime NOT NULL,
    SyncGUID uniqueidentifier NOT NULL,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.HqFranchiseItem (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    BinLocation nvarchar(50) NULL,
    BuydownPrice decimal(19,4) NOT NULL DEFAULT 0,
    BuydownQuantity float NOT NULL DEFAULT 0,
    CommissionAmount decimal(19,4) NOT NULL DEFAULT 0,
    CommissionMaximum decimal(19,4) NOT NULL DEFAULT 0,
    CommissionMode int NOT NULL DEFAULT 0,
    CommissionPercentProfit float NOT NULL DEFAULT 0,
    CommissionPercentSale float NOT NULL DEFAULT 0,
    Description nvarchar(255) NULL,
    FoodStampable bit NOT NULL DEFAULT 0,
    Hqid int NOT NULL DEFAULT 0,
    LastUpdated datetime NOT NULL,
    Notes nvarchar(max) NULL,
    QuantityCommitted float NOT NULL DEFAULT 0,
    SerialNumberCount int NOT NULL DEFAULT 0,
    TareWeightPercent float NOT NULL DEFAULT 0,
    ItemLookupCode nvarchar(50) NULL,
    BarcodeNumber nvarchar(50) NULL,
    DepartmentID int NOT NULL DEFAULT 0,
    CategoryID int NOT NULL DEFAULT 0,
    MessageID int NOT NULL DEFAULT 0,
    Price decimal(19,4) NOT NULL DEFAULT 0,
    PriceA decimal(19,4) NOT NULL DEFAULT 0,
    PriceB decimal(19,4) NOT NULL DEFAULT 0,
    PriceC decimal(19,4) NOT NULL DEFAULT 0,
    SalePrice decimal(19,4) NOT NULL DEFAULT 0,
    QuantityDiscountID int NOT NULL DEFAULT 0,
    TaxID int NOT NULL DEFAULT 0,
    ItemType smallint NOT NULL DEFAULT 0,
    Cost decimal(19,4) NOT NULL DEFAULT 0,
    Quantity float NOT NULL DEFAULT 0,
    ReorderPoint float NOT NULL DEFAULT 0,
    RestockLevel float NOT NULL DEFAULT 0,
    TareWeight float NOT NULL DEFAULT 0,
    SupplierID int NOT NULL DEFAULT 0,
    TagAlongItem int NOT NULL DEFAULT 0,
    TagAlongQuantity float NOT NULL DEFAULT 0,
    ParentItem int NOT NULL DEFAULT 0,
    ParentQuantity float NOT NULL DEFAULT 0,
    BarcodeFormat int NOT NULL DEFAULT 0,
    PriceLowerBound decimal(19,4) NOT NULL DEFAULT 0,
    PriceUpperBound decimal(19,4) NOT NULL DEFAULT 0,
    PictureName nvarchar(255) NULL,
    ExtendedDescription nvarchar(max) NULL,
    SubDescription1 nvarchar(255) NULL,
    SubDescription2 nvarchar(255) NULL,
    SubDescription3 nvarchar(255) NULL,
    UnitOfMeasure nvarchar(50) NULL,
    SubCategoryID int NOT NULL DEFAULT 0,
    QuantityEntryNotAllowed bit NOT NULL DEFAULT 0,
    PriceMustBeEntered bit NOT NULL DEFAULT 0,
    BlockSalesReason nvarchar(255) NULL,
    Weight float NOT NULL DEFAULT 0,
    Taxable bit NOT NULL DEFAULT 0,
    LastCost decimal(19,4) NOT NULL DEFAULT 0,
    ReplacementCost decimal(19,4) NOT NULL DEFAULT 0,
    WebItem bit NOT NULL DEFAULT 0,
    BlockSalesType int NOT NULL DEFAULT 0,
    BlockSalesScheduleID int NOT NULL DEFAULT 0,
    SaleType int NOT NULL DEFAULT 0,
    SaleScheduleID int NOT NULL DEFAULT 0,
    Consignment bit NOT NULL DEFAULT 0,
    DoNotOrder bit NOT NULL DEFAULT 0,
    Msrp decimal(19,4) NOT NULL DEFAULT 0,
    DateCreated datetime NOT NULL,
    Content nvarchar(max) NULL,
    UsuallyShip nvarchar(255) NULL,
    PhotoID int NOT NULL DEFAULT 0,
    AllowThreePriceDigits bit NOT NULL DEFAULT 0,
    Weighed bit NOT NULL DEFAULT 0,
    Active bit NOT NULL DEFAULT 0,
    UseKitComponentCost bit NOT NULL DEFAULT 0,
    UseKitComponentPrice bit NOT NULL DEFAULT 0,
    BarcodeType int NOT NULL DEFAULT 0,
    BarcodePriceEmbeddedFormat nvarchar(50) NULL,
    ChangeSrc int NOT NULL DEFAULT 0,
    CreationDBTimeStamp bigint NULL
);

CREATE TABLE dbo.HqBatch (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    LocalBatchNumber int NOT NULL DEFAULT 0,
    DataApproved bit NULL
);

CREATE TABLE dbo.HqTransaction (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    LocalId int NOT NULL DEFAULT 0
);

CREATE TABLE dbo.HqTenderEntry (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    LocalId int NOT NULL DEFAULT 0
);

CREATE TABLE dbo.HqFranchiseBatch (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    LocalBatchNumber int NOT NULL DEFAULT 0,
    DataApproved bit NULL
);

CREATE TABLE dbo.HqFranchiseTransaction (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    LocalId int NOT NULL DEFAULT 0
);

CREATE TABLE dbo.HqFranchiseTenderEntry (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ChangeSrc int NOT NULL DEFAULT 0,
    LocalId int NOT NULL DEFAULT 0
);

CREATE TABLE dbo.Alias (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ItemID int NOT NULL,
    Alias nvarchar(50) NOT NULL
);

CREATE TABLE Common.Lookup (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Owner nvarchar(50) NULL,
    Category nvarchar(50) NULL,
    Code int NULL,
    Title nvarchar(100) NULL
);

-- Seed: this HQ's own store (FnGetStoreID reads it) and the titles of the request codes.
INSERT INTO dbo.Store (StoreNumber, Name, IsLocalStore, ChangeSrc, SyncGUID) VALUES (1, N'Head office', 1, 1, '6A0D3C52-4B7E-4E4F-9F1A-2C5B7D8E9F01');

INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 101, N'Excel item receipt');
INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 102, N'Excel item purchase');
INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 103, N'Excel suppliers');
INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 201, N'Send items to branches');
INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 202, N'Send all items to branches');
INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 203, N'Update item pictures');
INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 204, N'Send item tree to branches');
INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 270, N'Send suppliers');
INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 308, N'Item receipt change request');
INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 309, N'Item refund change request');
INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 401, N'Full item counts');
INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 701, N'Store transfer');
INSERT INTO Common.Lookup (Owner, Category, Code, Title) VALUES (N'HeadQuarter', N'WorkSheetRequest', 901, N'Execute query');
