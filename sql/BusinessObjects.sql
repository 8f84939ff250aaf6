-- The kiosk's order database (SQLite), created by Velneto.RetailPlatform.BusinessObjects in a new
-- database file. A business object "X" is one row of table X (its key column is Xid),
-- "XCollection" the rows of X; a child collection "YCollection" of a row of table X holds the
-- rows of Y whose column Xid is that row's key.

CREATE TABLE IF NOT EXISTS [Order] (
    orderid INTEGER PRIMARY KEY,
    status INT,
    completiontime DATETIME,
    customerid TEXT,
    revenue DECIMAL,
    ordernumber TEXT, created DATETIME, time1 DATETIME, currency TEXT, invoicecomments TEXT,
    PaymentMethod TEXT, inputsource INT, picturepackageid INT, prioritylevel INT, originatingclient TEXT,
    ExternalOrderNumber TEXT, NetBrand TEXT, NetPartnerParentOrderID TEXT, NetReprint BIT, Net2Retail BIT
);

-- An order's price lines (linetype: OrderValue, MediaAdjust, MediaTax or OrderTax; for a tax
-- line unitprice is the rate), in the order they print.
CREATE TABLE IF NOT EXISTS PriceLine (
    pricelineid INTEGER PRIMARY KEY, orderid INT, linetype TEXT, displayname TEXT, displaytext TEXT, sku TEXT,
    repetitions INT, unitprice DECIMAL, unitamount DECIMAL, subtotal DECIMAL
);

CREATE TABLE IF NOT EXISTS Customer (
    customerid TEXT PRIMARY KEY,
    firstName TEXT, lastName TEXT, phone1 TEXT, phone2 TEXT, email TEXT,
    address1 TEXT, address2 TEXT, city TEXT, stateProvince TEXT, postalCode TEXT
);

-- Money (revenue) is kept in cents.
CREATE TABLE IF NOT EXISTS Product (
    productid INTEGER PRIMARY KEY,
    orderid INT,
    fulfilledproductidentifier TEXT,
    factoryid TEXT,
    numberofcopies INT,
    MultiPageGroupNumber INT,
    revenue INT,
    hasBorder BIT,
    mediasurface INT,
    BundleGroupId INT
);

CREATE TABLE IF NOT EXISTS ProductAttribute (
    productattributeid INTEGER PRIMARY KEY, productid INT, attributeName TEXT, attributeValue TEXT
);

CREATE TABLE IF NOT EXISTS Modifier (
    modifierid INTEGER PRIMARY KEY, productid INT, modifieritemname TEXT
);

CREATE TABLE IF NOT EXISTS BackPrintLine (
    backprintlineid INTEGER PRIMARY KEY, productid INT, Line TEXT
);

CREATE TABLE IF NOT EXISTS FinishingInstructions (
    finishinginstructionsid INTEGER PRIMARY KEY, productid INT, localizedname TEXT, localizedvalue TEXT
);

CREATE TABLE IF NOT EXISTS ImageNode (
    imagenodeid INTEGER PRIMARY KEY, productid INT, filename TEXT,
    roix DOUBLE, roiy DOUBLE, roiwidth DOUBLE, roiheight DOUBLE
);

-- The products the kiosk offers; page sizes in inches, Price per copy, MinResolution the
-- fewest image pixels per inch a print needs. A bundle's BOFactoryID is BundleSpec.
CREATE TABLE IF NOT EXISTS ProductInfo (
    productinfoid INTEGER PRIMARY KEY,
    ProductIdentifier TEXT, Name TEXT, UPC TEXT, Price DECIMAL, MinResolution INT,
    PageWidth DOUBLE, PageHeight DOUBLE, BOFactoryID TEXT, ExportFileFormat TEXT
);

CREATE TABLE IF NOT EXISTS ProductBundle (
    productbundleid INTEGER PRIMARY KEY, BundleName TEXT, Destination TEXT, ProductIdentifier TEXT, BundleGroupId INT
);

-- The panels of each layout of a multi-panel product (inches).
CREATE TABLE IF NOT EXISTS MultiPanelLayout (
    multipanellayoutid INTEGER PRIMARY KEY, MultiPanelProductIdentifier TEXT, LayoutName TEXT, PanelProductIdentifier TEXT,
    PanelPrintWidth DOUBLE, PanelPrintHeight DOUBLE, TrimAmount DOUBLE, PanelXOffset DOUBLE, PanelYOffset DOUBLE
);

CREATE TABLE IF NOT EXISTS ProductDestinationProperty (
    productdestinationpropertyid INTEGER PRIMARY KEY, Destination TEXT, PropertyName TEXT, PropertyValue TEXT
);

CREATE TABLE IF NOT EXISTS OutgoingProductMap (
    outgoingproductmapid INTEGER PRIMARY KEY, Destination TEXT, ProductIdentifier TEXT, ExternalProductName TEXT, tier TEXT
);

CREATE TABLE IF NOT EXISTS CategoryItemXRef (
    id INTEGER PRIMARY KEY,
    CategoryName TEXT,
    itemname TEXT
);

-- The input and edit types that the activity report lists per category.
INSERT OR IGNORE INTO CategoryItemXRef (id, CategoryName, itemname) VALUES
    (1, 'RPT_CDINPUTTYPE', 'PictureCD'), (2, 'RPT_CDINPUTTYPE', 'DataCD'),
    (3, 'RPT_DIGITALCAMERACARDINPUTTYPE', 'CompactFlash'), (4, 'RPT_DIGITALCAMERACARDINPUTTYPE', 'SecureDigital'),
    (5, 'RPT_PHOTOINPUTTYPE', 'Print'), (6, 'RPT_FILMSCANNERINPUTDEVICE', 'Film35mm'),
    (7, 'RPT_APEX_EDITOP', 'Crop'), (8, 'RPT_APEX_EDITOP', 'RedEye');

-- Activity report counters (BRALAREN_*), one row per key.
CREATE TABLE IF NOT EXISTS BRALAREN_SheetCount (
    thermalTypeValue TEXT, maxPageWidth INT, maxPageHeight INT, minPageWidth INT, minPageHeight INT,
    sheetCount INT
);

CREATE TABLE IF NOT EXISTS BRALAREN_OutputTotals (
    mediaTypeValue TEXT, outputTotal INT
);

CREATE TABLE IF NOT EXISTS BRALAREN_InputTotals (
    inputSourceDeviceCategory TEXT, inputTotal INT
);

CREATE TABLE IF NOT EXISTS BRALAREN_ScanInputTypeBW (
    inputSourceDeviceCategory TEXT, colorSpace INT, numberOfInputs INT
);

CREATE TABLE IF NOT EXISTS BRALAREN_ScanInputTypeColor (
    inputSourceDeviceCategory TEXT, colorSpace INT, numberOfInputs INT
);

CREATE TABLE IF NOT EXISTS BRALAREN_InputTypeTotal (
    inputSourceTypeDeviceCategory TEXT, inputSourceTypeDevice TEXT, inputTypeTotal INT
);

CREATE TABLE IF NOT EXISTS BRALAREN_EditTotal (
    editType TEXT, editTotal INT
);

CREATE TABLE IF NOT EXISTS BRALAREN_InputEditTotal (
    inputSourceDeviceCategory TEXT, editType TEXT, inputEditTotal INT
);

CREATE TABLE IF NOT EXISTS BRALAREN_OutputByBarcode (
    label TEXT, altlabel TEXT, copies INT, upc TEXT, bundleDesc TEXT
);

CREATE TABLE IF NOT EXISTS BRALAREN_DeletedProducts (
    label TEXT
);
