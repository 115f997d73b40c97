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

CREATE TABLE IF NOT EXISTS EmplSetting (Name VARCHAR(20) PRIMARY KEY, State VARCHAR(20), UpdatedBy VARCHAR(50));

CREATE TABLE IF NOT EXISTS EOIProject (
  Kind CHAR(1), ProjectId VARCHAR(20), ProjectName VARCHAR(200), InsertedBy VARCHAR(50), PRIMARY KEY (Kind, ProjectId)
);

CREATE TABLE IF NOT EXISTS GuestEmpanelment (
  Id INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(200), Mobile VARCHAR(20), Email VARCHAR(150), State VARCHAR(100),
  ProjectId VARCHAR(20), CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS EmplLogoutLog (
  Id INT AUTO_INCREMENT PRIMARY KEY, EmplContID VARCHAR(20), DeviceToken VARCHAR(255),
  LogoutDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS AppVersion (
  Id INT AUTO_INCREMENT PRIMARY KEY, AppName VARCHAR(100), BuildType VARCHAR(50), DeviceType VARCHAR(20),
  AppVersion VARCHAR(50), Message VARCHAR(500), IsForceCheck TINYINT NOT NULL DEFAULT 0, IsActive TINYINT NOT NULL DEFAULT 1
);

INSERT IGNORE INTO MailTemplate (MailTempleteCode, Subject, Body) VALUES
('THANK', 'Thank you for registering', 'Dear #EmpanelmentName#,<br>thank you for registering as our channel partner.'),
('ADMIN', 'New empanelment request', 'Name: #user_name#<br>Mobile: #user_mobile#<br>E-mail: #user_email#<br>Company: #user_company# (#user_entitytype#)<br>
Addresses: #user_commaddress# / #user_regaddress#<br>PAN: #user_pan#<br>RERA: #user_rera_state# #user_rera_no#<br>GST: #user_gst_state# #user_gst_no#');

DELIMITER $$

-- Sort key of a dotted version (4 zero-padded parts): 1.10 > 1.9, 1.2 = 1.2.0.
CREATE OR REPLACE FUNCTION AppVersionKey(v VARCHAR(50)) RETURNS VARCHAR(40) DETERMINISTIC
BEGIN
  DECLARE k VARCHAR(40) DEFAULT '';
  DECLARE i INT DEFAULT 1;
  WHILE i <= 4 DO
    SET k = CONCAT(k, LPAD(REGEXP_SUBSTR(SUBSTRING_INDEX(SUBSTRING_INDEX(CONCAT(v, '.0.0.0.0'), '.', i), '.', -1), '^[0-9]*'), 10, '0'));
    SET i = i + 1;
  END WHILE;
  RETURN k;
END$$

-- A add, B update (Status, EmplID); C by EmplID, D by PAN, E by e-mail but not EmplID, F approved.
CREATE OR REPLACE PROCEDURE EmpanelmentData(p_flag VARCHAR(10), p_EmplID TEXT, p_Pan_No TEXT, p_Email TEXT, p_FirstName TEXT,
  p_LastName TEXT, p_Mobile TEXT, p_Company_Name TEXT, p_entity_type TEXT, p_pancerti TEXT, p_status TEXT,
  p_Communication_Street TEXT, p_Communication_City TEXT, p_Communication_State TEXT, p_Communication_Zip TEXT,
  p_Communication_Country TEXT, p_Registered_Street TEXT, p_Registered_City TEXT, p_Registered_State TEXT,
  p_Registered_Zip TEXT, p_Registered_Country TEXT, p_Billing_Street TEXT, p_Billing_City TEXT, p_Billing_State TEXT,
  p_Billing_Zip TEXT, p_Billing_Country TEXT)
BEGIN
  IF p_flag = 'A' THEN
    INSERT INTO Empanelment (Pan_No, Email, FirstName, LastName, Mobile, Company_Name, entity_type, pancerti, status,
      Communication_Street, Communication_City, Communication_State, Communication_Zip, Communication_Country,
      Registered_Street, Registered_City, Registered_State, Registered_Zip, Registered_Country,
      Billing_Street, Billing_City, Billing_State, Billing_Zip, Billing_Country)
    VALUES (p_Pan_No, p_Email, p_FirstName, p_LastName, p_Mobile, p_Company_Name, p_entity_type, p_pancerti, p_status,
      p_Communication_Street, p_Communication_City, p_Communication_State, p_Communication_Zip, p_Communication_Country,
      p_Registered_Street, p_Registered_City, p_Registered_State, p_Registered_Zip, p_Registered_Country,
      p_Billing_Street, p_Billing_City, p_Billing_State, p_Billing_Zip, p_Billing_Country);
    SELECT 'success' AS Status, LAST_INSERT_ID() AS EmplID;
  ELSEIF p_flag = 'B' THEN
    UPDATE Empanelment SET Pan_No = p_Pan_No, Email = p_Email, FirstName = p_FirstName, LastName = p_LastName, Mobile =
      p_Mobile, Company_Name = p_Company_Name, entity_type = p_entity_type, pancerti = p_pancerti, status = p_status,
      Communication_Street = p_Communication_Street, Communication_City = p_Communication_City, Communication_State =
      p_Communication_State, Communication_Zip = p_Communication_Zip, Communication_Country = p_Communication_Country,
      Registered_Street = p_Registered_Street, Registered_City = p_Registered_City, Registered_State = p_Registered_State,
      Registered_Zip = p_Registered_Zip, Registered_Country = p_Registered_Country, Billing_Street = p_Billing_Street,
      Billing_City = p_Billing_City, Billing_State = p_Billing_State, Billing_Zip = p_Billing_Zip, Billing_Country =
      p_Billing_Country
    WHERE EmplID = p_EmplID;
    SELECT 'success' AS Status, p_EmplID AS EmplID;
  ELSEIF p_flag = 'C' THEN
    SELECT * FROM Empanelment WHERE EmplID = p_EmplID;
  ELSEIF p_flag = 'D' THEN
    SELECT * FROM Empanelment WHERE Pan_No = p_Pan_No;
  ELSEIF p_flag = 'E' THEN
    SELECT * FROM Empanelment WHERE Email = p_Email AND EmplID <> IFNULL(NULLIF(p_EmplID, ''), 0);
  ELSEIF p_flag = 'F' THEN
    SELECT * FROM Empanelment WHERE status = 'A';
  END IF;
END$$

-- A add, B delete (by number), D update the state's RERA.
CREATE OR REPLACE PROCEDURE EmplReraDocsData(p_flag VARCHAR(10), p_emplid TEXT, p_state TEXT, p_rerano TEXT, p_reracerti TEXT,
  p_reraExpiryDate TEXT)
BEGIN
  IF p_flag = 'A' THEN
    INSERT INTO EmplReraDocs (EmplID, State, ReraNo, ReraCerti, ReraExpiryDate)
      VALUES (p_emplid, p_state, p_rerano, p_reracerti, NULLIF(p_reraExpiryDate, ''));
  ELSEIF p_flag = 'B' THEN
    DELETE FROM EmplReraDocs WHERE EmplID = p_emplid AND ReraNo = p_rerano;
  ELSEIF p_flag = 'D' THEN
    UPDATE EmplReraDocs SET ReraNo = p_rerano, ReraCerti = p_reracerti, ReraExpiryDate = NULLIF(p_reraExpiryDate, '')
      WHERE EmplID = p_emplid AND State = p_state;
  END IF;
END$$

-- A add, B delete (by number).
CREATE OR REPLACE PROCEDURE EmplGstDocsData(p_flag VARCHAR(10), p_emplid TEXT, p_state TEXT, p_gstno TEXT, p_gstcerti TEXT)
BEGIN
  IF p_flag = 'A' THEN
    INSERT INTO EmplGstDocs (EmplID, State, GstNo, GstCerti) VALUES (p_emplid, p_state, p_gstno, p_gstcerti);
  ELSEIF p_flag = 'B' THEN
    DELETE FROM EmplGstDocs WHERE EmplID = p_emplid AND GstNo = p_gstno;
  END IF;
END$$

-- A add, B delete (by number), C list, D update the state's certificate.
CREATE OR REPLACE PROCEDURE EmplCompDocsData(p_flag VARCHAR(10), p_Id TEXT, p_emplId TEXT, p_state TEXT, p_enrollmentNo TEXT,
  p_compCerti TEXT, p_issueDate TEXT, p_expiryDate TEXT, p_status TEXT, p_comment TEXT, p_sfdcRegisted TEXT)
BEGIN
  IF p_flag = 'A' THEN
    INSERT INTO EmplCompDocs (EmplID, State, EnrollmentNo, CompetencyCertificate, CompetencyIssueDate, CompetencyExpiryDate,
      Status, Comment, SFDCRegistered)
      VALUES (p_emplId, p_state, p_enrollmentNo, p_compCerti, p_issueDate, p_expiryDate, 'P', p_comment, p_sfdcRegisted);
  ELSEIF p_flag = 'B' THEN
    DELETE FROM EmplCompDocs WHERE EmplID = p_emplId AND EnrollmentNo = p_enrollmentNo;
  ELSEIF p_flag = 'C' THEN
    SELECT Id, State, EnrollmentNo, CompetencyCertificate, CompetencyIssueDate, CompetencyExpiryDate, Status, Comment,
      SFDCRegistered FROM EmplCompDocs WHERE EmplID = p_emplId ORDER BY Id;
  ELSEIF p_flag = 'D' THEN
    UPDATE EmplCompDocs SET EnrollmentNo = p_enrollmentNo, CompetencyCertificate = p_compCerti, CompetencyIssueDate = p_issueDate,
      CompetencyExpiryDate = p_expiryDate, Status = 'P' WHERE EmplID = p_emplId AND State = p_state;
  END IF;
END$$

-- Settings GuestEmpanelment, CPEOI ('Y'/'N'): B set, C State, I CPEOI off.
CREATE OR REPLACE PROCEDURE SetGuestEmpanelment(p_flag VARCHAR(10), p_set TEXT, p_userId TEXT)
IF p_flag = 'B' THEN REPLACE INTO EmplSetting VALUES ('GuestEmpanelment', p_set, p_userId); END IF$$

CREATE OR REPLACE PROCEDURE SetCPEOI(p_flag VARCHAR(10), p_set TEXT, p_userId TEXT)
IF p_flag = 'B' THEN REPLACE INTO EmplSetting VALUES ('CPEOI', p_set, p_userId); END IF$$

CREATE OR REPLACE PROCEDURE GetGuestEmpanelmentState(p_flag VARCHAR(10))
IF p_flag = 'C' THEN SELECT State FROM EmplSetting WHERE Name = 'GuestEmpanelment'; END IF$$

CREATE OR REPLACE PROCEDURE GetCPEOIState(p_flag VARCHAR(10))
IF p_flag = 'C' THEN SELECT State FROM EmplSetting WHERE Name = 'CPEOI'; END IF$$

CREATE OR REPLACE PROCEDURE DisabledCPEOI(p_flag VARCHAR(10))
IF p_flag = 'I' THEN UPDATE EmplSetting SET State = 'N' WHERE Name = 'CPEOI'; END IF$$

-- Projects for guest empanelment (Kind G) and CP EOI (C): D add, F delete, G list.
CREATE OR REPLACE PROCEDURE InsertEOIGuestProjects(p_flag VARCHAR(10), p_ProjectId TEXT, p_ProjectName TEXT, p_userId TEXT)
IF p_flag = 'D' THEN REPLACE INTO EOIProject VALUES ('G', p_ProjectId, p_ProjectName, p_userId); END IF$$

CREATE OR REPLACE PROCEDURE InsertCPEOIProjects(p_flag VARCHAR(10), p_ProjectId TEXT, p_ProjectName TEXT, p_userId TEXT)
IF p_flag = 'D' THEN REPLACE INTO EOIProject VALUES ('C', p_ProjectId, p_ProjectName, p_userId); END IF$$

CREATE OR REPLACE PROCEDURE DeleteProjectGuestEmpl(p_flag VARCHAR(10), p_projectId TEXT, p_userId TEXT)
IF p_flag = 'F' THEN DELETE FROM EOIProject WHERE Kind = 'G' AND ProjectId = p_projectId; END IF$$

CREATE OR REPLACE PROCEDURE DeleteProjectCPEOI(p_flag VARCHAR(10), p_projectId TEXT, p_userId TEXT)
IF p_flag = 'F' THEN DELETE FROM EOIProject WHERE Kind = 'C' AND ProjectId = p_projectId; END IF$$

CREATE OR REPLACE PROCEDURE GetGuestEmpanelmentProjects(p_flag VARCHAR(10))
IF p_flag = 'G' THEN SELECT ProjectId, ProjectName, InsertedBy FROM EOIProject WHERE Kind = 'G'; END IF$$

CREATE OR REPLACE PROCEDURE GetCPEOIProjects(p_flag VARCHAR(10))
IF p_flag = 'G' THEN SELECT ProjectId, ProjectName, InsertedBy FROM EOIProject WHERE Kind = 'C'; END IF$$

CREATE OR REPLACE PROCEDURE AddGuestEmpanelment(p_flag VARCHAR(10), p_Name TEXT, p_Mobile TEXT, p_Email TEXT, p_State TEXT,
  p_ProjectId TEXT)
IF p_flag = 'A' THEN
  INSERT INTO GuestEmpanelment (Name, Mobile, Email, State, ProjectId) VALUES (p_Name, p_Mobile, p_Email, p_State, p_ProjectId);
END IF$$

CREATE OR REPLACE PROCEDURE EmplLogout(p_flag VARCHAR(10), p_EmplContID TEXT, p_DeviceToken TEXT)
IF p_flag = 'A' THEN INSERT INTO EmplLogoutLog (EmplContID, DeviceToken) VALUES (p_EmplContID, p_DeviceToken); END IF$$

CREATE OR REPLACE PROCEDURE GetEmplLoginDetails(p_username TEXT, p_password TEXT)
BEGIN
  SELECT EmplContID, EmpanelmentID, BrokerID, Name, BrokerAccountID, c.Email AS email, Pan_No AS pan_no, c.Mobile, BrokerContactID,
    c.Status, Company_Name, isSentOTP, Region AS region
  FROM EmpanelmentContact c LEFT JOIN Empanelment e ON e.EmplID = c.EmpanelmentID
  WHERE c.username = p_username AND c.password = p_password;
END$$

-- A by EmplContID with the partner's columns, B password, C by Email, PIN sets LPIN, GUP userPin (Msg 'Y': Active).
CREATE OR REPLACE PROCEDURE EmpanelmentContactData(p_flag VARCHAR(10), p_EmplContID TEXT, p_Email TEXT, p_password TEXT,
  p_LPIN INT)
BEGIN
  IF p_flag = 'A' THEN
    SELECT c.*, pancerti AS PanCerti, Pan_No, Company_Name, Communication_Street, Communication_City, Communication_State,
      Communication_Zip, Communication_Country, Registered_Street, Registered_City, Registered_State, Registered_Zip,
      Registered_Country, Billing_Street, Billing_City, Billing_State, Billing_Zip, Billing_Country
    FROM EmpanelmentContact c LEFT JOIN Empanelment e ON e.EmplID = c.EmpanelmentID WHERE c.EmplContID = p_EmplContID;
  ELSEIF p_flag = 'C' THEN
    SELECT * FROM EmpanelmentContact WHERE Email = p_Email;
  ELSEIF p_flag = 'B' THEN
    UPDATE EmpanelmentContact SET password = p_password WHERE EmplContID = p_EmplContID;
  ELSEIF p_flag = 'PIN' THEN
    UPDATE EmpanelmentContact SET LPIN = p_LPIN WHERE EmplContID = p_EmplContID;
    SELECT IF(EXISTS (SELECT 1 FROM EmpanelmentContact WHERE EmplContID = p_EmplContID), 'Y', 'N') AS Msg;
  ELSEIF p_flag = 'GUP' THEN
    SELECT IF(Status = 'Active', 'Y', 'N') AS Msg, LPIN AS userPin FROM EmpanelmentContact WHERE EmplContID = p_EmplContID;
  END IF;
END$$

-- A adds a version (Message 'N') unless an active one is equal or newer (Message 'Y').
CREATE OR REPLACE PROCEDURE AddPostUpdate(p_flag VARCHAR(10), p_AppName TEXT, p_BuildType TEXT, p_DeviceType TEXT,
  p_AppVersion TEXT, p_Message TEXT)
BEGIN
  IF p_flag = 'A' THEN
    INSERT INTO AppVersion (AppName, BuildType, DeviceType, AppVersion, Message)
      SELECT p_AppName, p_BuildType, p_DeviceType, p_AppVersion, p_Message FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM AppVersion
      WHERE AppName = p_AppName AND BuildType = p_BuildType AND DeviceType = p_DeviceType AND IsActive = 1
        AND AppVersionKey(AppVersion) >= AppVersionKey(p_AppVersion));
    SELECT IF(ROW_COUNT() > 0, 'N', 'Y') AS Message;
  END IF;
END$$

-- B force-checks the active versions, C lists them.
CREATE OR REPLACE PROCEDURE GetForceUpdate(p_flag VARCHAR(10))
BEGIN
  IF p_flag = 'B' THEN
    UPDATE AppVersion SET IsForceCheck = 1 WHERE IsActive = 1;
  ELSEIF p_flag = 'C' THEN
    SELECT Id, AppName, BuildType, DeviceType, AppVersion, Message FROM AppVersion WHERE IsActive = 1 ORDER BY Id;
  END IF;
END$$

-- D deactivates Id; E force-checked active versions newer than the caller's, oldest first.
CREATE OR REPLACE PROCEDURE GetIsForceUpdate(p_flag VARCHAR(10), p_Id TEXT, p_AppName TEXT, p_BuildType TEXT,
  p_DeviceType TEXT, p_AppVersion TEXT)
BEGIN
  IF p_flag = 'D' THEN
    UPDATE AppVersion SET IsActive = 0 WHERE Id = p_Id;
  ELSEIF p_flag = 'E' THEN
    SELECT DeviceType, BuildType, AppName, AppVersion, Message FROM AppVersion
    WHERE AppName = p_AppName AND BuildType = p_BuildType AND DeviceType = p_DeviceType AND IsActive = 1 AND IsForceCheck = 1
      AND AppVersionKey(AppVersion) > AppVersionKey(p_AppVersion) ORDER BY AppVersionKey(AppVersion);
  END IF;
END$$

-- J: GetIsForceUpdate E.
CREATE OR REPLACE PROCEDURE GetIsForceUpdateStatus(p_flag VARCHAR(10), p_AppName TEXT, p_AppVersion TEXT, p_DeviceType TEXT,
  p_BuildType TEXT)
IF p_flag = 'J' THEN CALL GetIsForceUpdate('E', NULL, p_AppName, p_BuildType, p_DeviceType, p_AppVersion); END IF$$

DELIMITER ;

-- ===== end Empanelment =====

-- ===== Notifications and devices =====

-- ===== end notifications =====

-- ===== Queries and tickets (QueryDAL) =====

-- ===== end queries =====

-- ===== Invoices, bookings and enquiries (InvoiceDAL, BrokerSFDCDataDAL) =====

-- ===== end invoices =====

-- ===== Partner profiles (CPProfileDAL, ProfileDataDAL) =====

-- ===== end profiles =====
