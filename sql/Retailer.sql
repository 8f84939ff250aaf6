-- SQL Server schema of the Retailer database that 019's LINQ to SQL model maps.
CREATE TABLE dbo.Retailer (Id NVARCHAR(255) PRIMARY KEY, Name NVARCHAR(255), LgGlyphURL NVARCHAR(255),
    SmGlyphURL NVARCHAR(255), RequiredCustomerInfo NVARCHAR(255), Destination NVARCHAR(255), Country NVARCHAR(2),
    Currency NVARCHAR(80), ShipToHome BIT NULL, PayOnline BIT NULL, CartLimit DECIMAL(18,0) NULL,
    CartMinimum DECIMAL(18,0) NULL, PricesIncludeTax BIT NOT NULL, NoLocaleDefault BIT NOT NULL, InStore BIT NOT NULL,
    Locale NVARCHAR(50), CLOLite NVARCHAR(64));
CREATE TABLE dbo.Application (RecordId INT IDENTITY PRIMARY KEY, ApplicationId NVARCHAR(128) NOT NULL,
    MSRPCatalog NVARCHAR(128), MSRPCurrency NVARCHAR(80), PricesIncludeTax BIT NOT NULL, NoLocaleDefault BIT NOT NULL,
    Locale NVARCHAR(50), KdfsRetailer NVARCHAR(128), KdfsPartner NVARCHAR(128));
CREATE TABLE dbo.ApplicationCountry (ApplicationId NVARCHAR(128) PRIMARY KEY, Countries NVARCHAR(MAX));
CREATE TABLE dbo.ApplicationRetailerXref (ApplicationRetailerXrefId INT IDENTITY PRIMARY KEY,
    ApplicationId NVARCHAR(128), RetailerId NVARCHAR(128), KdfsAppName NVARCHAR(128), KdfsAppVer NVARCHAR(128),
    KdfsRetailer NVARCHAR(128), KdfsPartner NVARCHAR(128), Branding NVARCHAR(64), CreatorId NVARCHAR(255),
    InvoiceComments NTEXT);
CREATE TABLE dbo.ClientApplication (RecordId INT IDENTITY PRIMARY KEY, ClientApplicationId NVARCHAR(128),
    InfoURL NVARCHAR(255));
CREATE TABLE dbo.ClientApplicationVersion (VersionId INT IDENTITY PRIMARY KEY, VersionString NVARCHAR(50),
    Enabled BIT NOT NULL, ClientApplicationRecordId INT NOT NULL
        REFERENCES dbo.ClientApplication(RecordId) ON DELETE CASCADE);
CREATE TABLE dbo.CountryLocale (CountryCode NVARCHAR(50) PRIMARY KEY, Locale NVARCHAR(50));
CREATE TABLE dbo.CountryProperty (RecordId INT IDENTITY PRIMARY KEY, CountryCode NVARCHAR(50),
    PropertyName NVARCHAR(255), PropertyValue NVARCHAR(255), ApplicationId NVARCHAR(128));
CREATE TABLE dbo.CountrySubregion (RecordId INT IDENTITY PRIMARY KEY, CountryCode NVARCHAR(50),
    Abbreviation NVARCHAR(50), Name NVARCHAR(255));
CREATE TABLE dbo.Currency (Id NVARCHAR(80) PRIMARY KEY, Name NVARCHAR(255), Symbol NVARCHAR(10), DecimalPlaces INT,
    DecimalSeparator NVARCHAR(1), GroupSeparator NVARCHAR(1), Format NVARCHAR(255));
CREATE TABLE dbo.Mineable (RecordId INT IDENTITY PRIMARY KEY, EntityId NVARCHAR(128), EntityType NCHAR(1));
CREATE TABLE dbo.CatalogEditor (RecordId INT IDENTITY PRIMARY KEY, EditorId NVARCHAR(255), CatalogId NVARCHAR(255),
    CatalogName NVARCHAR(255));
CREATE TABLE dbo.PayPalAccountInfo (Id NVARCHAR(64) PRIMARY KEY, PayPalBusinessAccount NVARCHAR(64),
    PayPalPdtIdentityToken NVARCHAR(255), PayPalBusinessEmail NVARCHAR(255), AllowPending BIT NOT NULL);
CREATE TABLE dbo.Version ([object] NVARCHAR(120) PRIMARY KEY, [version] NVARCHAR(50));
