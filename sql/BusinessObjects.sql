-- The kiosk's order database (SQLite), created by Velneto.RetailPlatform.BusinessObjects in a new
-- database file. A business object "X" is one row of table X, "XCollection" the rows of X; a child
-- collection "YCollection" of a row of X holds the rows of Y whose column Xid is that row's id.

CREATE TABLE IF NOT EXISTS [Order] (
    id INTEGER PRIMARY KEY,
    status INT,
    completiontime DATETIME,
    customerid INT
);

CREATE TABLE IF NOT EXISTS Customer (
    id INTEGER PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS Product (
    id INTEGER PRIMARY KEY,
    orderid INT
);

CREATE TABLE IF NOT EXISTS CategoryItemXRef (
    id INTEGER PRIMARY KEY,
    CategoryName TEXT,
    itemname TEXT
);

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
