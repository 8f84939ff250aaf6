-- The orders that the hosted-classes example hands to the classes.
INSERT INTO Customer (customerid, firstName, lastName, email) VALUES ('C9', 'Ann', 'Lee', 'ann@example.com');
INSERT INTO [Order] (orderid, customerid, ordernumber, currency, revenue) VALUES (7, 'C9', '123456', 'USD', 2499), (8, 'C9', '123457', 'USD', 0);
INSERT INTO PriceLine (orderid, linetype, displaytext, sku, repetitions, unitprice, subtotal) VALUES
    (7, 'OrderValue', 'Video photobook', '012345678905', 1, 24.99, 24.99), (7, 'OrderTax', 'GST', '0', 1, 0.05, 1.25);
INSERT INTO ProductDestinationProperty (Destination, PropertyName, PropertyValue) VALUES ('VideoPhotobook', 'CLSID', '551B6E9F-0144-4D54-ACA0-3394FC489331');
INSERT INTO Product (productid, orderid, fulfilledproductidentifier, factoryid, numberofcopies, MultiPageGroupNumber, revenue) VALUES (3, 7, 'VPB', 'VideoPhotobook', 1, -1, 2499);
INSERT INTO ProductAttribute (productid, attributeName, attributeValue) VALUES (3, 'Purchased', 'G1'), (3, 'VideoPhotoBookTemplateID', 'T42'), (3, 'VideoPhotoBookFormats', 'hd,mobile');
INSERT INTO ImageNode (productid) VALUES (3), (3);
INSERT INTO ProductInfo (ProductIdentifier, Name, BOFactoryID, PageWidth, PageHeight, ExportFileFormat) VALUES ('VPB', 'Video photobook', 'ExportSpec', 8, 6, 'JPEG');
INSERT INTO ProductInfo (ProductIdentifier, Name, BOFactoryID) VALUES ('TRIPTYCH', 'Triptych', 'BundleSpec');
INSERT INTO ProductInfo (ProductIdentifier, Name, Price, MinResolution, PageWidth, PageHeight) VALUES ('PANEL', 'Panel 10x20', 19.99, 90, 10.25, 20.25);
INSERT INTO ProductBundle (BundleName, Destination, ProductIdentifier, BundleGroupId) VALUES ('TRIPTYCH', 'Kiosk', 'TRIPTYCH', 5);
INSERT INTO MultiPanelLayout (MultiPanelProductIdentifier, LayoutName, PanelProductIdentifier, PanelPrintWidth, PanelPrintHeight, TrimAmount, PanelXOffset, PanelYOffset) VALUES
    ('TRIPTYCH', 'Row', 'PANEL', 10.25, 20.25, 0.125, 0.125, 0.125), ('TRIPTYCH', 'Row', 'PANEL', 10.25, 20.25, 0.125, 10.375, 0.125),
    ('TRIPTYCH', 'Row', 'PANEL', 10.25, 20.25, 0.125, 20.625, 0.125);
