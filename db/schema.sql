-- IxneNia database for MariaDB: tables and stored procedures.
-- Loadable again over itself: tables are created only when missing, procedures are replaced, seeds are inserted once.
-- Every procedure takes the caller's flag first (p_flag) and one parameter for each value the DAL passes.
-- Fiscal years start in April: FiscalYearOf gives the year they start in (2024 for 2024-04-01..2025-03-31),
-- FiscalQuarterOf gives 'Q1' (April-June) .. 'Q4' (January-March).

DELIMITER $$

CREATE OR REPLACE FUNCTION FiscalYearOf(d DATE) RETURNS INT DETERMINISTIC
RETURN IF(MONTH(d) >= 4, YEAR(d), YEAR(d) - 1)$$

CREATE OR REPLACE FUNCTION FiscalQuarterOf(d DATE) RETURNS VARCHAR(2) DETERMINISTIC
RETURN CONCAT('Q', ((MONTH(d) + 8) MOD 12) DIV 3 + 1)$$

DELIMITER ;

-- ===== Shared tables: partners, their contacts and documents, bookings =====

CREATE TABLE IF NOT EXISTS Empanelment (
  EmplID INT AUTO_INCREMENT PRIMARY KEY,
  Pan_No VARCHAR(20), Email VARCHAR(150), FirstName VARCHAR(100), LastName VARCHAR(100), Mobile VARCHAR(20),
  Company_Name VARCHAR(200), entity_type VARCHAR(50), pancerti VARCHAR(255), status CHAR(1),
  Communication_Street VARCHAR(255), Communication_City VARCHAR(100), Communication_State VARCHAR(100),
  Communication_Zip VARCHAR(20), Communication_Country VARCHAR(100),
  Registered_Street VARCHAR(255), Registered_City VARCHAR(100), Registered_State VARCHAR(100),
  Registered_Zip VARCHAR(20), Registered_Country VARCHAR(100), AddressProof VARCHAR(255),
  Billing_Street VARCHAR(255), Billing_City VARCHAR(100), Billing_State VARCHAR(100),
  Billing_Zip VARCHAR(20), Billing_Country VARCHAR(100),
  CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS EmpanelmentContact (
  EmplContID INT AUTO_INCREMENT PRIMARY KEY,
  EmpanelmentID INT, Name VARCHAR(200), Mobile VARCHAR(20), Email VARCHAR(150),
  Service_Tax_No VARCHAR(50), TIN_No VARCHAR(50), Enterprise_Membership_ID VARCHAR(50), Region VARCHAR(100),
  BrokerID VARCHAR(50), SAP_Vendor_Code VARCHAR(50), username VARCHAR(100), password VARCHAR(255), LPIN INT,
  createddate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, Request_Pwd VARCHAR(10), Deviceid VARCHAR(255),
  platform VARCHAR(20), mailsend VARCHAR(10), pwdsend VARCHAR(10), ProfilePic VARCHAR(255),
  BrokerAccountID VARCHAR(50), BrokerContactID VARCHAR(50), Status VARCHAR(20), isSentOTP VARCHAR(10)
);

CREATE TABLE IF NOT EXISTS EmplReraDocs (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  EmplID INT, State VARCHAR(100), ReraNo VARCHAR(100), ReraCerti VARCHAR(255), ReraExpiryDate DATE NULL
);

CREATE TABLE IF NOT EXISTS EmplGstDocs (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  EmplID INT, State VARCHAR(100), GstNo VARCHAR(50), GstCerti VARCHAR(255)
);

CREATE TABLE IF NOT EXISTS EmplCompDocs (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  EmplID INT, State VARCHAR(100), EnrollmentNo VARCHAR(100), CompetencyCertificate VARCHAR(255),
  CompetencyIssueDate DATE NOT NULL, CompetencyExpiryDate DATE NOT NULL, Status VARCHAR(10),
  Comment VARCHAR(500), SFDCRegistered VARCHAR(10)
);

-- One row per partner booking; cancelled bookings keep their row with IsCancelled 'Y'.
CREATE TABLE IF NOT EXISTS BrokerBooking (
  BrokerBookingID INT AUTO_INCREMENT PRIMARY KEY,
  EmplID VARCHAR(50), EmplContID VARCHAR(50), SFDC_Name VARCHAR(100),
  SFDC_PropStrengthProjectC VARCHAR(50), title VARCHAR(200), SFDC_Region VARCHAR(100),
  SFDC_PropStrengthBookingDateC DATE, SFDC_Amount DECIMAL(18,2),
  IsCancelled CHAR(1) NOT NULL DEFAULT 'N', CancelDate DATE NULL
);

-- ===== Mail templates (MailTemplateDAL) =====

CREATE TABLE IF NOT EXISTS MailTemplate (
  MailTemplateID INT AUTO_INCREMENT PRIMARY KEY,
  MailTempleteCode VARCHAR(50) NOT NULL UNIQUE,
  Subject VARCHAR(255), Body TEXT, Active CHAR(1) NOT NULL DEFAULT 'Y'
);

DELIMITER $$

-- A all, B by MailTemplateID, E by MailTempleteCode, I add (gives the new MailTemplateID), U update by MailTemplateID.
CREATE OR REPLACE PROCEDURE Call_SP_MailTemplate(p_flag VARCHAR(10), p_MailTemplateID VARCHAR(20), p_MailTempleteCode VARCHAR(50),
  p_Subject VARCHAR(255), p_Body TEXT, p_Active CHAR(1))
BEGIN
  IF p_flag = 'A' THEN
    SELECT MailTemplateID, MailTempleteCode, Subject, Body, Active FROM MailTemplate ORDER BY MailTemplateID;
  ELSEIF p_flag = 'B' THEN
    SELECT MailTemplateID, MailTempleteCode, Subject, Body, Active FROM MailTemplate WHERE MailTemplateID = p_MailTemplateID;
  ELSEIF p_flag = 'E' THEN
    SELECT MailTemplateID, MailTempleteCode, Subject, Body, Active FROM MailTemplate WHERE MailTempleteCode = p_MailTempleteCode;
  ELSEIF p_flag = 'I' THEN
    INSERT INTO MailTemplate (MailTempleteCode, Subject, Body, Active)
      VALUES (p_MailTempleteCode, p_Subject, p_Body, IFNULL(p_Active, 'Y'));
    SELECT LAST_INSERT_ID() AS MailTemplateID;
  ELSEIF p_flag = 'U' THEN
    UPDATE MailTemplate SET MailTempleteCode = IFNULL(p_MailTempleteCode, MailTempleteCode), Subject = IFNULL(p_Subject, Subject),
      Body = IFNULL(p_Body, Body), Active = IFNULL(p_Active, Active)
      WHERE MailTemplateID = p_MailTemplateID;
    SELECT p_MailTemplateID AS MailTemplateID;
  END IF;
END$$

DELIMITER ;

-- ===== One-time codes (OTPDAL, EOIDAL, ProfileDataDAL codes) =====

-- ===== end one-time codes =====

-- ===== Empanelment (EmpanelmentDAL) =====

-- ===== end Empanelment =====

-- ===== Notifications and devices =====

-- ===== end notifications =====

-- ===== Queries and tickets (QueryDAL) =====

-- ===== end queries =====

-- ===== Invoices, bookings and enquiries (InvoiceDAL, BrokerSFDCDataDAL) =====

CREATE TABLE IF NOT EXISTS BrokerEnquiry (
  BrokerEnquiryID INT AUTO_INCREMENT PRIMARY KEY, EmplID VARCHAR(50), EmplContID VARCHAR(50),
  SFDC_Name VARCHAR(100), title VARCHAR(200), SFDC_Region VARCHAR(100), SFDC_DateOfSiteVisitC DATE
);

CREATE TABLE IF NOT EXISTS BrokerInvoice (
  InvoiceID VARCHAR(50) PRIMARY KEY, EmplContID VARCHAR(50), InvoiceDate DATE, ProjectId VARCHAR(50),
  ProjectName VARCHAR(200), Region VARCHAR(100), Amount DECIMAL(18,2), Attachment VARCHAR(255)
);

DELIMITER $$

-- d lies in fiscal year fy and quarter q ('Q1'..'Q4'); NULL matches any.
CREATE OR REPLACE FUNCTION InFiscalPeriod(d DATE, fy VARCHAR(10), q VARCHAR(2)) RETURNS BOOL DETERMINISTIC
RETURN FiscalYearOf(d) = IFNULL(fy, FiscalYearOf(d)) AND FiscalQuarterOf(d) = IFNULL(q, FiscalQuarterOf(d))$$

-- d lies in quarter q of the current fiscal year.
CREATE OR REPLACE FUNCTION InQuarter(d DATE, q VARCHAR(2)) RETURNS BOOL
RETURN InFiscalPeriod(d, FiscalYearOf(CURDATE()), q)$$

-- A delete the contact's rows, B add, C quarters of year EmplID, D rows of project title, E quarter by region,
-- F region by project, G fiscal years, H rows of year EmplID.
CREATE OR REPLACE PROCEDURE BrokerBookingData(p_flag VARCHAR(10), p_EmplContID VARCHAR(50), p_EmplID VARCHAR(50),
  p_SFDC_Name VARCHAR(100), p_SFDC_PropStrengthBookingDateC VARCHAR(20), p_SFDC_PropStrengthProjectC VARCHAR(50),
  p_SFDC_Region VARCHAR(100), p_title VARCHAR(200), p_SFDC_Amount DECIMAL(18,2))
BEGIN
  IF p_flag = 'A' THEN
    DELETE FROM BrokerBooking WHERE EmplID = p_EmplID AND EmplContID = p_EmplContID;
  ELSEIF p_flag = 'B' THEN
    INSERT INTO BrokerBooking (EmplID, EmplContID, SFDC_Name, SFDC_PropStrengthProjectC, title, SFDC_Region,
      SFDC_PropStrengthBookingDateC, SFDC_Amount) VALUES (p_EmplID, p_EmplContID, p_SFDC_Name,
      p_SFDC_PropStrengthProjectC, p_title, p_SFDC_Region, p_SFDC_PropStrengthBookingDateC, p_SFDC_Amount);
  ELSEIF p_flag = 'C' THEN
    SELECT DISTINCT FiscalQuarterOf(SFDC_PropStrengthBookingDateC) AS Quarter FROM BrokerBooking WHERE EmplContID = p_EmplContID
      AND IsCancelled = 'N' AND FiscalYearOf(SFDC_PropStrengthBookingDateC) = p_EmplID ORDER BY Quarter;
  ELSEIF p_flag = 'D' THEN
    SELECT * FROM BrokerBooking WHERE EmplContID = p_EmplContID AND IsCancelled = 'N' AND title = p_title
      AND InQuarter(SFDC_PropStrengthBookingDateC, p_SFDC_PropStrengthBookingDateC) ORDER BY SFDC_PropStrengthBookingDateC;
  ELSEIF p_flag = 'E' THEN
    SELECT SFDC_Region, COUNT(*) AS Bookings, SUM(SFDC_Amount) AS Amount FROM BrokerBooking WHERE EmplContID = p_EmplContID
      AND IsCancelled = 'N' AND InQuarter(SFDC_PropStrengthBookingDateC, p_SFDC_PropStrengthBookingDateC)
      GROUP BY SFDC_Region;
  ELSEIF p_flag = 'F' THEN
    SELECT SFDC_PropStrengthProjectC, title, COUNT(*) AS Bookings, SUM(SFDC_Amount) AS Amount FROM BrokerBooking
      WHERE EmplContID = p_EmplContID AND IsCancelled = 'N' AND SFDC_Region = p_SFDC_Region
      AND InQuarter(SFDC_PropStrengthBookingDateC, p_SFDC_PropStrengthBookingDateC)
      GROUP BY SFDC_PropStrengthProjectC, title;
  ELSEIF p_flag = 'G' THEN
    SELECT DISTINCT FiscalYearOf(SFDC_PropStrengthBookingDateC) AS FiscalYearID FROM BrokerBooking
      WHERE EmplContID = p_EmplContID AND IsCancelled = 'N' ORDER BY FiscalYearID DESC;
  ELSEIF p_flag = 'H' THEN
    SELECT * FROM BrokerBooking WHERE EmplContID = p_EmplContID AND IsCancelled = 'N'
      AND FiscalYearOf(SFDC_PropStrengthBookingDateC) = p_EmplID ORDER BY SFDC_PropStrengthBookingDateC;
  END IF;
END$$

-- Cancelled bookings by CancelDate: GET quarter by region, DETAILS region by project, LINE rows of project id, EXCEL rows of year EmplID.
CREATE OR REPLACE PROCEDURE BrokerBookingCancelData(p_flag VARCHAR(10), p_EmplContID VARCHAR(50), p_EmplID VARCHAR(50),
  p_SFDC_Name VARCHAR(100), p_SFDC_PropStrengthBookingDateC VARCHAR(20), p_SFDC_PropStrengthProjectC VARCHAR(50),
  p_SFDC_Region VARCHAR(100), p_title VARCHAR(200), p_SFDC_Amount DECIMAL(18,2))
BEGIN
  IF p_flag = 'GET' THEN
    SELECT SFDC_Region, COUNT(*) AS Cancellations, SUM(SFDC_Amount) AS Amount FROM BrokerBooking WHERE EmplContID = p_EmplContID
      AND IsCancelled = 'Y' AND InQuarter(CancelDate, p_SFDC_PropStrengthBookingDateC) GROUP BY SFDC_Region;
  ELSEIF p_flag = 'DETAILS' THEN
    SELECT SFDC_PropStrengthProjectC, title, COUNT(*) AS Cancellations, SUM(SFDC_Amount) AS Amount FROM BrokerBooking
      WHERE EmplContID = p_EmplContID AND IsCancelled = 'Y' AND SFDC_Region = p_SFDC_Region
      AND InQuarter(CancelDate, p_SFDC_PropStrengthBookingDateC) GROUP BY SFDC_PropStrengthProjectC, title;
  ELSEIF p_flag = 'LINE' THEN
    SELECT * FROM BrokerBooking WHERE EmplContID = p_EmplContID AND IsCancelled = 'Y' AND SFDC_PropStrengthProjectC = p_SFDC_PropStrengthProjectC
      AND InQuarter(CancelDate, p_SFDC_PropStrengthBookingDateC) ORDER BY CancelDate;
  ELSEIF p_flag = 'EXCEL' THEN
    SELECT * FROM BrokerBooking WHERE EmplContID = p_EmplContID AND IsCancelled = 'Y' AND FiscalYearOf(CancelDate) = p_EmplID
      ORDER BY CancelDate;
  END IF;
END$$

-- The same A-H as BrokerBookingData, on enquiries by site-visit date.
CREATE OR REPLACE PROCEDURE BrokerEnquiryData(p_flag VARCHAR(10), p_EmplContID VARCHAR(50), p_EmplID VARCHAR(50),
  p_SFDC_Name VARCHAR(100), p_SFDC_DateOfSiteVisitC VARCHAR(20), p_SFDC_Region VARCHAR(100), p_title VARCHAR(200))
BEGIN
  IF p_flag = 'A' THEN
    DELETE FROM BrokerEnquiry WHERE EmplID = p_EmplID AND EmplContID = p_EmplContID;
  ELSEIF p_flag = 'B' THEN
    INSERT INTO BrokerEnquiry (EmplID, EmplContID, SFDC_Name, title, SFDC_Region, SFDC_DateOfSiteVisitC)
      VALUES (p_EmplID, p_EmplContID, p_SFDC_Name, p_title, p_SFDC_Region, p_SFDC_DateOfSiteVisitC);
  ELSEIF p_flag = 'C' THEN
    SELECT DISTINCT FiscalQuarterOf(SFDC_DateOfSiteVisitC) AS Quarter FROM BrokerEnquiry
      WHERE EmplContID = p_EmplContID AND FiscalYearOf(SFDC_DateOfSiteVisitC) = p_EmplID ORDER BY Quarter;
  ELSEIF p_flag = 'D' THEN
    SELECT * FROM BrokerEnquiry WHERE EmplContID = p_EmplContID AND title = p_title
      AND InQuarter(SFDC_DateOfSiteVisitC, p_SFDC_DateOfSiteVisitC) ORDER BY SFDC_DateOfSiteVisitC;
  ELSEIF p_flag = 'E' THEN
    SELECT SFDC_Region, COUNT(*) AS Enquiries FROM BrokerEnquiry WHERE EmplContID = p_EmplContID
      AND InQuarter(SFDC_DateOfSiteVisitC, p_SFDC_DateOfSiteVisitC) GROUP BY SFDC_Region;
  ELSEIF p_flag = 'F' THEN
    SELECT title, COUNT(*) AS Enquiries FROM BrokerEnquiry WHERE EmplContID = p_EmplContID AND SFDC_Region = p_SFDC_Region
      AND InQuarter(SFDC_DateOfSiteVisitC, p_SFDC_DateOfSiteVisitC) GROUP BY title;
  ELSEIF p_flag = 'G' THEN
    SELECT DISTINCT FiscalYearOf(SFDC_DateOfSiteVisitC) AS FiscalYearID FROM BrokerEnquiry
      WHERE EmplContID = p_EmplContID ORDER BY FiscalYearID DESC;
  ELSEIF p_flag = 'H' THEN
    SELECT * FROM BrokerEnquiry WHERE EmplContID = p_EmplContID
      AND FiscalYearOf(SFDC_DateOfSiteVisitC) = p_EmplID ORDER BY SFDC_DateOfSiteVisitC;
  END IF;
END$$

-- Invoices of contact EmplId (NULL filters match any): REG_LST regions, PROJ_LST projects, GET_YR fiscal years, GET_QRTR
-- quarters, PROJ_INV by project, PROJ_INV_LL invoices, PROJ_INV_SIN_DWD and INV_ID one invoice or its attachment.
CREATE OR REPLACE PROCEDURE GetInvoiceSummary(p_flag VARCHAR(20), p_EmplId VARCHAR(50), p_FiscalYearID VARCHAR(10),
  p_Quarter VARCHAR(2), p_Region VARCHAR(100), p_ProjectId VARCHAR(50), p_InvoiceID VARCHAR(50))
BEGIN
  IF p_flag = 'REG_LST' THEN
    SELECT DISTINCT Region FROM BrokerInvoice WHERE EmplContID = p_EmplId ORDER BY Region;
  ELSEIF p_flag = 'PROJ_LST' THEN
    SELECT DISTINCT ProjectId, ProjectName FROM BrokerInvoice WHERE EmplContID = p_EmplId
      AND Region = IFNULL(p_Region, Region) ORDER BY ProjectName;
  ELSEIF p_flag = 'GET_YR' THEN
    SELECT DISTINCT FiscalYearOf(InvoiceDate) AS FiscalYearID FROM BrokerInvoice WHERE EmplContID = p_EmplId ORDER BY FiscalYearID DESC;
  ELSEIF p_flag = 'GET_QRTR' THEN
    SELECT DISTINCT FiscalQuarterOf(InvoiceDate) AS Quarter FROM BrokerInvoice WHERE EmplContID = p_EmplId
      AND FiscalYearOf(InvoiceDate) = p_FiscalYearID ORDER BY Quarter;
  ELSEIF p_flag = 'PROJ_INV' THEN
    SELECT ProjectId, ProjectName, COUNT(*) AS Invoices, SUM(Amount) AS Amount FROM BrokerInvoice WHERE EmplContID = p_EmplId
      AND Region = IFNULL(p_Region, Region) AND InFiscalPeriod(InvoiceDate, p_FiscalYearID, p_Quarter)
      GROUP BY ProjectId, ProjectName;
  ELSEIF p_flag = 'PROJ_INV_SIN_DWD' THEN
    SELECT * FROM BrokerInvoice WHERE EmplContID = p_EmplId AND InvoiceID = p_InvoiceID;
  ELSEIF p_flag = 'INV_ID' THEN
    SELECT InvoiceID, Attachment FROM BrokerInvoice WHERE EmplContID = p_EmplId AND InvoiceID = p_InvoiceID;
  ELSEIF p_flag = 'PROJ_INV_LL' THEN
    SELECT * FROM BrokerInvoice WHERE EmplContID = p_EmplId AND ProjectId = IFNULL(p_ProjectId, ProjectId)
      AND InFiscalPeriod(InvoiceDate, p_FiscalYearID, p_Quarter) ORDER BY InvoiceDate;
  END IF;
END$$

-- S2C invoices of quarter Quarters in fiscal year Year (ProjectId narrows).
CREATE OR REPLACE PROCEDURE InvoiceData(p_flag VARCHAR(10), p_EmplId VARCHAR(50), p_Quarters VARCHAR(2), p_ProjectId VARCHAR(50),
  p_Year VARCHAR(10), p_Location VARCHAR(100), p_FiscalYearID VARCHAR(10))
BEGIN
  IF p_flag = 'S2C' THEN
    SELECT * FROM BrokerInvoice WHERE EmplContID = p_EmplId
      AND ProjectId = IFNULL(p_ProjectId, ProjectId) AND InFiscalPeriod(InvoiceDate, p_Year, p_Quarters) ORDER BY InvoiceDate;
  END IF;
END$$

-- Quarter Quarters of fiscal year Year: S1L by location, S1P location Location by project.
CREATE OR REPLACE PROCEDURE InvoiceSummaryData(p_flag VARCHAR(10), p_EmplId VARCHAR(50), p_Quarters VARCHAR(2),
  p_ProjectId VARCHAR(50), p_Year VARCHAR(10), p_Location VARCHAR(100), p_FiscalYearID VARCHAR(10))
BEGIN
  IF p_flag = 'S1L' THEN
    SELECT Region AS Location, COUNT(*) AS Invoices, SUM(Amount) AS Amount FROM BrokerInvoice WHERE EmplContID = p_EmplId
      AND InFiscalPeriod(InvoiceDate, p_Year, p_Quarters) GROUP BY Region;
  ELSEIF p_flag = 'S1P' THEN
    SELECT ProjectId, ProjectName, COUNT(*) AS Invoices, SUM(Amount) AS Amount FROM BrokerInvoice WHERE EmplContID = p_EmplId
      AND Region = p_Location AND InFiscalPeriod(InvoiceDate, p_Year, p_Quarters) GROUP BY ProjectId, ProjectName;
  END IF;
END$$

-- EXCEL invoices of fiscal year FiscalYearID.
CREATE OR REPLACE PROCEDURE InvoiceExcelExport(p_flag VARCHAR(10), p_EmplId VARCHAR(50), p_Quarters VARCHAR(2),
  p_ProjectId VARCHAR(50), p_Year VARCHAR(10), p_Location VARCHAR(100), p_FiscalYearID VARCHAR(10))
BEGIN
  IF p_flag = 'EXCEL' THEN
    SELECT * FROM BrokerInvoice WHERE EmplContID = p_EmplId AND FiscalYearOf(InvoiceDate) = p_FiscalYearID ORDER BY InvoiceDate;
  END IF;
END$$

DELIMITER ;

-- ===== end invoices =====

-- ===== Partner profiles (CPProfileDAL, ProfileDataDAL) =====

-- ===== end profiles =====
