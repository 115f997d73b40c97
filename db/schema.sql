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

-- A quarter with its fiscal year, as the booking look-ups and reports take and give it: 'Q1-2024' is April-June 2024.
CREATE OR REPLACE FUNCTION QuarterLabelOf(d DATE) RETURNS VARCHAR(7) DETERMINISTIC
RETURN CONCAT(FiscalQuarterOf(d), '-', FiscalYearOf(d))$$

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
  BrokerID VARCHAR(50), SAP_Vendor_Code VARCHAR(50), username VARCHAR(100), password VARCHAR(255) COLLATE utf8mb4_nopad_bin, LPIN INT,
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

CREATE TABLE IF NOT EXISTS ContactOTPLog (
  ID INT AUTO_INCREMENT PRIMARY KEY, EmplContID INT, EmpanelmentID INT, mobileNumber VARCHAR(20),
  SMSmessage VARCHAR(500), actionCode VARCHAR(20), response VARCHAR(1000), pin VARCHAR(10), KEY (EmplContID)
);

CREATE TABLE IF NOT EXISTS LoginPinOTP (
  ID INT AUTO_INCREMENT PRIMARY KEY, EmplId INT, EmplContId INT, MobileNo VARCHAR(20), Otp VARCHAR(10),
  ExpiresAt DATETIME, CreateDate DATETIME, UpdatedAt DATETIME, KEY (EmplContId)
);

CREATE TABLE IF NOT EXISTS EOIOTP (
  ID INT AUTO_INCREMENT PRIMARY KEY, CountryCode VARCHAR(10), Mobile VARCHAR(20), OTPNo VARCHAR(10), KEY (Mobile)
);

CREATE TABLE IF NOT EXISTS ContactChangeOTP (
  ID INT AUTO_INCREMENT PRIMARY KEY, EmplContID INT, OTPNo VARCHAR(10), KEY (EmplContID)
);

INSERT IGNORE INTO MailTemplate (MailTempleteCode, Subject, Body) VALUES ('OTP', 'Your verification code',
  'Dear #EmpanelmentName#,<br/>Your verification code is #VERCODE#.<br/>Regards, Northwind Homes');

DELIMITER $$

-- A store, B the contact's latest code, C Msg Y when pin is the contact's latest code.
CREATE OR REPLACE PROCEDURE Call_SP_OTP(p_flag VARCHAR(20), p_EmplContID INT, p_EmpanelmentID INT, p_mobileNumber VARCHAR(20),
  p_SMSmessage VARCHAR(500), p_actionCode VARCHAR(20), p_response VARCHAR(1000), p_pin VARCHAR(10))
BEGIN
  IF p_flag = 'A' THEN
    INSERT INTO ContactOTPLog (EmplContID, EmpanelmentID, mobileNumber, SMSmessage, actionCode, response, pin)
      VALUES (p_EmplContID, p_EmpanelmentID, p_mobileNumber, p_SMSmessage, p_actionCode, p_response, p_pin);
  ELSEIF p_flag = 'B' THEN
    SELECT pin, mobileNumber, SMSmessage FROM ContactOTPLog WHERE EmplContID = p_EmplContID ORDER BY ID DESC LIMIT 1;
  ELSEIF p_flag = 'C' THEN
    SELECT IF((SELECT pin FROM ContactOTPLog WHERE EmplContID = p_EmplContID ORDER BY ID DESC LIMIT 1) = p_pin, 'Y', 'N') AS Msg;
  END IF;
END$$

-- A store, B Msg Y when Otp is the contact's latest code and p_ExpiresAt (now) is not past its ExpiresAt.
CREATE OR REPLACE PROCEDURE OTP_Details(p_flag VARCHAR(20), p_EmplId INT, p_EmplContId INT, p_MobileNo VARCHAR(20),
  p_Otp VARCHAR(10), p_ExpiresAt DATETIME, p_CreateDate DATETIME, p_UpdatedAt DATETIME)
BEGIN
  IF p_flag = 'A' THEN
    INSERT INTO LoginPinOTP (EmplId, EmplContId, MobileNo, Otp, ExpiresAt, CreateDate, UpdatedAt)
      VALUES (p_EmplId, p_EmplContId, p_MobileNo, p_Otp, p_ExpiresAt, p_CreateDate, p_UpdatedAt);
  ELSEIF p_flag = 'B' THEN
    SELECT IF(EXISTS(SELECT 1 FROM (SELECT Otp, ExpiresAt FROM LoginPinOTP WHERE EmplContId = p_EmplContId ORDER BY ID DESC LIMIT 1) l
      WHERE l.Otp = p_Otp AND p_ExpiresAt <= l.ExpiresAt), 'Y', 'N') AS Msg;
  END IF;
END$$

-- OTP store, VERIFY_OTP 'VERIFIED' when OTPNo is the number's latest code, else 'INVALID'.
CREATE OR REPLACE PROCEDURE EOI_OTP(p_flag VARCHAR(20), p_CountryCode VARCHAR(10), p_Mobile VARCHAR(20), p_OTPNo VARCHAR(10),
  p_CpName VARCHAR(200), p_ProjectName VARCHAR(200))
BEGIN
  IF p_flag = 'OTP' THEN
    INSERT INTO EOIOTP (CountryCode, Mobile, OTPNo) VALUES (p_CountryCode, p_Mobile, p_OTPNo);
  ELSEIF p_flag = 'VERIFY_OTP' THEN
    SELECT IF((SELECT OTPNo FROM EOIOTP WHERE CountryCode = p_CountryCode AND Mobile = p_Mobile ORDER BY ID DESC LIMIT 1) = p_OTPNo,
      'VERIFIED', 'INVALID') AS Msg;
  END IF;
END$$

-- OTP store the contact's code for a change of number.
CREATE OR REPLACE PROCEDURE ProfileData_InsertOTP(p_flag VARCHAR(20), p_EmplId INT, p_OTPNo VARCHAR(10))
BEGIN
  IF p_flag = 'OTP' THEN
    INSERT INTO ContactChangeOTP (EmplContID, OTPNo) VALUES (p_EmplId, p_OTPNo);
  END IF;
END$$

-- CNFRM_OTP: INVALID_OTP unless the contact's latest code; else the number changes when login and old number match
-- (UPDATED), or NOT_UPDATED.
CREATE OR REPLACE PROCEDURE UpdateContact(p_flag VARCHAR(20), p_emplContID INT, p_vertifyOtp VARCHAR(10), p_newContact VARCHAR(20),
  p_oldContact VARCHAR(20), p_input_user VARCHAR(100), p_input_pass VARCHAR(255))
BEGIN
  IF p_flag = 'CNFRM_OTP' THEN
    IF NOT IFNULL((SELECT OTPNo FROM ContactChangeOTP WHERE EmplContID = p_emplContID ORDER BY ID DESC LIMIT 1) = p_vertifyOtp, 0) THEN
      SELECT 'INVALID_OTP' AS Status;
    ELSE
      UPDATE EmpanelmentContact SET Mobile = p_newContact WHERE EmplContID = p_emplContID AND username = p_input_user
        AND password = p_input_pass AND Mobile = p_oldContact;
      SELECT IF(ROW_COUNT() > 0, 'UPDATED', 'NOT_UPDATED') AS Status;
    END IF;
  END IF;
END$$

DELIMITER ;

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

CREATE TABLE IF NOT EXISTS EmplContDeviceLog (
  EmplContDeviceLogID INT AUTO_INCREMENT PRIMARY KEY, EmplContID TEXT, DeviceToken VARCHAR(255) UNIQUE,
  MobilePlatform TEXT, State TEXT, City TEXT, Active CHAR(1) NOT NULL DEFAULT 'Y',
  LastAccessed DATETIME DEFAULT NOW()
);
CREATE TABLE IF NOT EXISTS Notification (
  NotificationID INT AUTO_INCREMENT PRIMARY KEY, NotificationTitle TEXT, NotificationBody TEXT, SubTitle TEXT,
  NotificationType TEXT, NotificationSourceID VARCHAR(20), ChannelType VARCHAR(20), ChannelID TEXT,
  MobileUrl TEXT, IsRedirect VARCHAR(5), NotificationImage TEXT, Link TEXT, LinkText TEXT,
  State TEXT, City TEXT, InsertedBy TEXT, SendStatus CHAR(1) NOT NULL DEFAULT 'N'
);
CREATE TABLE IF NOT EXISTS NotificationLog (
  NotificationLogID INT AUTO_INCREMENT PRIMARY KEY, EmplContDeviceLogID INT, EmplContID TEXT, DeviceToken VARCHAR(255),
  MobilePlatform TEXT, NotificationID INT, InsertedBy TEXT, Active CHAR(1), SendStatus CHAR(1), ErrorMsg TEXT,
  CreatedDate DATETIME DEFAULT NOW(), KEY (EmplContDeviceLogID), KEY (NotificationID)
);
-- Event, offer and project notifications (Channel event, offer or project).
CREATE TABLE IF NOT EXISTS SourceNotification (ID INT AUTO_INCREMENT PRIMARY KEY, Channel VARCHAR(10), SourceID VARCHAR(20),
  NotificationTitle TEXT, NotificationBody TEXT, State TEXT, City TEXT, InsertedBy TEXT,
  SendStatus CHAR(1) NOT NULL DEFAULT 'N');
CREATE TABLE IF NOT EXISTS ScheduleNotification (
  NotificationID INT AUTO_INCREMENT PRIMARY KEY, TemplateID INT, NotificationTitle TEXT, NotificationBody TEXT,
  State TEXT, City TEXT, ScheduleDate DATETIME, InsertedBy TEXT
);
CREATE TABLE IF NOT EXISTS NotificationTemplate (TemplateID INT AUTO_INCREMENT PRIMARY KEY,
  NotificationTitle TEXT, NotificationBody TEXT);
CREATE TABLE IF NOT EXISTS NotificationProject (ProjectID VARCHAR(20) PRIMARY KEY, ProjectName TEXT, City TEXT);
CREATE TABLE IF NOT EXISTS ProjectInterest (ProjectInterestID INT AUTO_INCREMENT PRIMARY KEY, NotificationID INT,
  IsInterested CHAR(1), CreatedDate DATETIME DEFAULT NOW());
-- Kind is the push flag: PROJ or NOTIF.
CREATE TABLE IF NOT EXISTS AppTracker (TrackerID INT AUTO_INCREMENT PRIMARY KEY, Kind VARCHAR(10), EmplContID TEXT,
  ProjectID VARCHAR(20), NotificationID INT, Source TEXT, TrackedOn DATETIME DEFAULT NOW());

DELIMITER $$

-- A add/update by DeviceToken, B LastAccessed, C inactive, D active devices, PN those of State and City.
CREATE OR REPLACE PROCEDURE EmplContDeviceLogData(p_flag TEXT, p_EmplContDeviceLogID TEXT, p_EmplContID TEXT, p_DeviceToken TEXT,
  p_MobilePlatform TEXT, p_State TEXT, p_City TEXT)
  IF p_flag = 'A' THEN
  INSERT INTO EmplContDeviceLog (EmplContID, DeviceToken, MobilePlatform, State, City)
    VALUES (p_EmplContID, p_DeviceToken, p_MobilePlatform, p_State, p_City)
    ON DUPLICATE KEY UPDATE EmplContID = p_EmplContID, MobilePlatform = p_MobilePlatform, State = p_State, City = p_City,
      Active = 'Y', LastAccessed = NOW();
  SELECT EmplContDeviceLogID FROM EmplContDeviceLog WHERE DeviceToken = p_DeviceToken;
ELSEIF p_flag = 'B' THEN
  UPDATE EmplContDeviceLog SET LastAccessed = NOW() WHERE DeviceToken = p_DeviceToken;
ELSEIF p_flag = 'C' THEN
  UPDATE EmplContDeviceLog SET Active = 'N' WHERE DeviceToken = p_DeviceToken;
ELSEIF p_flag = 'D' THEN
  SELECT * FROM EmplContDeviceLog WHERE Active = 'Y';
ELSEIF p_flag = 'PN' THEN
  SELECT * FROM EmplContDeviceLog WHERE Active = 'Y' AND State = p_State AND City = p_City;
END IF$$

CREATE OR REPLACE PROCEDURE GetEmplContDeviceId(p_DeviceToken TEXT)
SELECT EmplContDeviceLogID, EmplContID, Active, LastAccessed FROM EmplContDeviceLog WHERE DeviceToken = p_DeviceToken$$

-- A add/update, B all, C by ID, D sent, E unsent; STATE, CITY regions of active devices; RPT log rows.
CREATE OR REPLACE PROCEDURE NotificationData(p_flag TEXT, p_NotificationID TEXT, p_NotificationTitle TEXT, p_NotificationBody TEXT,
  p_SubTitle TEXT, p_NotificationType TEXT, p_NotificationSourceID TEXT, p_ChannelType TEXT, p_ChannelID TEXT, p_MobileUrl TEXT,
  p_IsRedirect TEXT, p_NotificationImage TEXT, p_Link TEXT, p_LinkText TEXT, p_State TEXT, p_City TEXT, p_InsertedBy TEXT)
  IF p_flag = 'A' THEN
  INSERT INTO Notification (NotificationID, NotificationTitle, NotificationBody, SubTitle, NotificationType, NotificationSourceID,
    ChannelType, ChannelID, MobileUrl, IsRedirect, NotificationImage, Link, LinkText, State, City, InsertedBy)
    VALUES (NULLIF(p_NotificationID, ''), p_NotificationTitle, p_NotificationBody, p_SubTitle, p_NotificationType,
      p_NotificationSourceID, p_ChannelType, p_ChannelID, p_MobileUrl, p_IsRedirect, p_NotificationImage, p_Link, p_LinkText,
      p_State, p_City, p_InsertedBy)
    ON DUPLICATE KEY UPDATE NotificationTitle = p_NotificationTitle, NotificationBody = p_NotificationBody, SubTitle = p_SubTitle,
      NotificationType = p_NotificationType, NotificationSourceID = p_NotificationSourceID, ChannelType = p_ChannelType,
      ChannelID = p_ChannelID, MobileUrl = p_MobileUrl, IsRedirect = p_IsRedirect, NotificationImage = p_NotificationImage,
      Link = p_Link, LinkText = p_LinkText, State = p_State, City = p_City, InsertedBy = p_InsertedBy;
  SELECT IFNULL(NULLIF(p_NotificationID, ''), LAST_INSERT_ID()) AS NotificationID;
ELSEIF p_flag = 'B' THEN
  SELECT * FROM Notification ORDER BY NotificationID DESC;
ELSEIF p_flag = 'C' THEN
  SELECT * FROM Notification WHERE NotificationID = p_NotificationID;
ELSEIF p_flag = 'D' THEN
  UPDATE Notification SET SendStatus = 'Y' WHERE NotificationID = p_NotificationID;
ELSEIF p_flag = 'E' THEN
  SELECT * FROM Notification WHERE SendStatus = 'N' ORDER BY NotificationID;
ELSEIF p_flag = 'STATE' THEN
  SELECT DISTINCT State FROM EmplContDeviceLog WHERE Active = 'Y' ORDER BY State;
ELSEIF p_flag = 'CITY' THEN
  SELECT DISTINCT City FROM EmplContDeviceLog WHERE Active = 'Y' AND State = p_State ORDER BY City;
ELSEIF p_flag = 'RPT' THEN
  SELECT EmplContDeviceLogID, SendStatus, ErrorMsg FROM NotificationLog WHERE NotificationID = p_NotificationID;
END IF$$

-- A add, B send status, C rows From..To (1 = newest) of a device's log.
CREATE OR REPLACE PROCEDURE NotificationLogData(p_flag TEXT, p_NotificationLogID TEXT, p_EmplContDeviceLogID TEXT,
  p_EmplContID TEXT, p_DeviceToken TEXT, p_MobilePlatform TEXT, p_NotificationID TEXT, p_InsertedBy TEXT, p_Active TEXT,
  p_SendStatus TEXT, p_ErrorMsg TEXT, p_From INT, p_To INT)
  IF p_flag = 'A' THEN
  INSERT INTO NotificationLog (EmplContDeviceLogID, EmplContID, DeviceToken, MobilePlatform, NotificationID, InsertedBy, Active,
    SendStatus, ErrorMsg) VALUES (p_EmplContDeviceLogID, p_EmplContID, p_DeviceToken, p_MobilePlatform, p_NotificationID,
    p_InsertedBy, p_Active, p_SendStatus, p_ErrorMsg);
  SELECT LAST_INSERT_ID() AS NotificationLogID;
ELSEIF p_flag = 'B' THEN
  UPDATE NotificationLog SET SendStatus = p_SendStatus, ErrorMsg = p_ErrorMsg WHERE NotificationLogID = p_NotificationLogID;
ELSEIF p_flag = 'C' THEN
  SELECT w.*, NotificationTitle, NotificationBody, SubTitle, NotificationImage, Link, LinkText, MobileUrl, IsRedirect
    FROM (SELECT *, ROW_NUMBER() OVER (ORDER BY NotificationLogID DESC) AS RowNo FROM NotificationLog
      WHERE EmplContDeviceLogID = p_EmplContDeviceLogID) w LEFT JOIN Notification USING (NotificationID)
    WHERE RowNo BETWEEN p_From AND p_To ORDER BY RowNo;
END IF$$

-- NOTIF opens per notification, PROJ views per project, between the dates.
CREATE OR REPLACE PROCEDURE NotificationTracker(p_flag TEXT, p_StartDate DATE, p_EndDate DATE)
IF p_flag = 'NOTIF' THEN
  SELECT NotificationID, COUNT(*) AS Opens FROM AppTracker
    WHERE Kind = 'NOTIF' AND DATE(TrackedOn) BETWEEN p_StartDate AND p_EndDate GROUP BY NotificationID;
ELSEIF p_flag = 'PROJ' THEN
  SELECT ProjectID, COUNT(*) AS Views FROM AppTracker
    WHERE Kind = 'PROJ' AND DATE(TrackedOn) BETWEEN p_StartDate AND p_EndDate GROUP BY ProjectID;
END IF$$

-- PROJ
CREATE OR REPLACE PROCEDURE PushProjectTracker(p_flag TEXT, p_EmplContID TEXT, p_ProjectID TEXT, p_NotificationID TEXT, p_Source TEXT)
IF p_flag = 'PROJ' THEN
  INSERT INTO AppTracker (Kind, EmplContID, ProjectID, Source) VALUES (p_flag, p_EmplContID, p_ProjectID, p_Source);
END IF$$

-- NOTIF
CREATE OR REPLACE PROCEDURE PushNotificationTracker(p_flag TEXT, p_EmplContID TEXT, p_ProjectID TEXT, p_NotificationID TEXT,
  p_Source TEXT)
IF p_flag = 'NOTIF' THEN
  INSERT INTO AppTracker (Kind, EmplContID, NotificationID, Source) VALUES (p_flag, p_EmplContID, p_NotificationID, p_Source);
END IF$$

CREATE OR REPLACE PROCEDURE Notification_GetProjects(p_City TEXT)
SELECT ProjectID, ProjectName FROM NotificationProject WHERE City = p_City ORDER BY ProjectName$$

-- F adds an answer (Y or N).
CREATE OR REPLACE PROCEDURE SaveCPProjectInterest(p_flag TEXT, p_NotificationID TEXT, p_IsInterested TEXT)
IF p_flag = 'F' THEN
  INSERT INTO ProjectInterest (NotificationID, IsInterested) VALUES (p_NotificationID, p_IsInterested);
END IF$$

-- SUM answers per notification between the dates.
CREATE OR REPLACE PROCEDURE GetProjectInterestReport(p_flag TEXT, p_StartDate DATE, p_EndDate DATE)
IF p_flag = 'SUM' THEN
  SELECT NotificationID, SUM(IsInterested = 'Y') AS Interested, SUM(IsInterested = 'N') AS NotInterested FROM ProjectInterest
    WHERE DATE(CreatedDate) BETWEEN p_StartDate AND p_EndDate GROUP BY NotificationID;
END IF$$

-- A add (no ID) or update a row of the channel, B of a SourceID, C by ID, D sent; p_ch is the channel.
CREATE OR REPLACE PROCEDURE SourceNotificationData(p_ch TEXT, p_flag TEXT, p_ID TEXT, p_SourceID TEXT, p_NotificationTitle TEXT,
  p_NotificationBody TEXT, p_State TEXT, p_City TEXT, p_InsertedBy TEXT)
IF p_flag = 'A' AND NULLIF(p_ID, '') IS NULL THEN
  INSERT INTO SourceNotification (Channel, SourceID, NotificationTitle, NotificationBody, State, City, InsertedBy)
    VALUES (p_ch, p_SourceID, p_NotificationTitle, p_NotificationBody, p_State, p_City, p_InsertedBy);
  SELECT LAST_INSERT_ID() AS ID;
ELSEIF p_flag = 'A' THEN
  UPDATE SourceNotification SET SourceID = p_SourceID, NotificationTitle = p_NotificationTitle, NotificationBody = p_NotificationBody,
    State = p_State, City = p_City, InsertedBy = p_InsertedBy WHERE Channel = p_ch AND ID = p_ID;
  SELECT ID FROM SourceNotification WHERE Channel = p_ch AND ID = p_ID;
ELSEIF p_flag = 'B' THEN
  SELECT * FROM SourceNotification WHERE Channel = p_ch AND SourceID = p_SourceID ORDER BY ID;
ELSEIF p_flag = 'C' THEN
  SELECT * FROM SourceNotification WHERE Channel = p_ch AND ID = p_ID;
ELSEIF p_flag = 'D' THEN
  UPDATE SourceNotification SET SendStatus = 'Y' WHERE Channel = p_ch AND ID = p_ID;
END IF$$

CREATE OR REPLACE PROCEDURE EventNotificationData(p_flag TEXT, p_EventNotificationID TEXT, p_EventID TEXT, p_NotificationTitle TEXT,
  p_NotificationBody TEXT, p_State TEXT, p_City TEXT, p_InsertedBy TEXT)
CALL SourceNotificationData('event', p_flag, p_EventNotificationID, p_EventID, p_NotificationTitle, p_NotificationBody, p_State, p_City,
  p_InsertedBy)$$

CREATE OR REPLACE PROCEDURE OfferNotificationData(p_flag TEXT, p_OfferNotificationID TEXT, p_OfferID TEXT, p_NotificationTitle TEXT,
  p_NotificationBody TEXT, p_State TEXT, p_City TEXT, p_InsertedBy TEXT)
CALL SourceNotificationData('offer', p_flag, p_OfferNotificationID, p_OfferID, p_NotificationTitle, p_NotificationBody, p_State, p_City,
  p_InsertedBy)$$

CREATE OR REPLACE PROCEDURE ProjectNotificationData(p_flag TEXT, p_ProjectNotificationID TEXT, p_ProjectID TEXT, p_NotificationTitle TEXT,
  p_NotificationBody TEXT, p_State TEXT, p_City TEXT, p_InsertedBy TEXT)
CALL SourceNotificationData('project', p_flag, p_ProjectNotificationID, p_ProjectID, p_NotificationTitle, p_NotificationBody, p_State, p_City,
  p_InsertedBy)$$

-- INSERT, ALL, ID by NotificationID.
CREATE OR REPLACE PROCEDURE ScheduleNotificationData(p_flag TEXT, p_NotificationID TEXT, p_TemplateID TEXT, p_NotificationTitle TEXT,
  p_NotificationBody TEXT, p_State TEXT, p_City TEXT, p_ScheduleDate DATETIME, p_InsertedBy TEXT)
IF p_flag = 'INSERT' THEN
  INSERT INTO ScheduleNotification (TemplateID, NotificationTitle, NotificationBody, State, City, ScheduleDate, InsertedBy)
    VALUES (p_TemplateID, p_NotificationTitle, p_NotificationBody, p_State, p_City, p_ScheduleDate, p_InsertedBy);
  SELECT LAST_INSERT_ID() AS NotificationID;
ELSEIF p_flag = 'ALL' THEN
  SELECT * FROM ScheduleNotification ORDER BY ScheduleDate;
ELSEIF p_flag = 'ID' THEN
  SELECT * FROM ScheduleNotification WHERE NotificationID = p_NotificationID;
END IF$$

-- DELETE
CREATE OR REPLACE PROCEDURE DeleteNotificationByID(p_flag TEXT, p_NotificationID TEXT)
IF p_flag = 'DELETE' THEN
  DELETE FROM ScheduleNotification WHERE NotificationID = p_NotificationID;
END IF$$

CREATE OR REPLACE PROCEDURE GetTemplateById(p_TemplateID INT)
SELECT * FROM NotificationTemplate WHERE TemplateID = p_TemplateID$$

DELIMITER ;

-- ===== end notifications =====

-- ===== Queries and tickets (QueryDAL) =====

-- Query tree (ParentID 0: top level; QueryTypeID 1: about a booking; SPOC: who gets escalations of its tickets).
CREATE TABLE IF NOT EXISTS QueryMaster (
  QueryID INT AUTO_INCREMENT PRIMARY KEY, QueryName VARCHAR(500), QueryTypeID INT NOT NULL DEFAULT 0,
  ParentID INT NOT NULL DEFAULT 0, SPOC VARCHAR(150), InsertedBy VARCHAR(50)
);

CREATE TABLE IF NOT EXISTS Ticket (
  TicketID INT AUTO_INCREMENT PRIMARY KEY, EmplID VARCHAR(50), QueryID INT, Subject VARCHAR(255), Description TEXT,
  Filename VARCHAR(255), ChatFilename VARCHAR(255), Status VARCHAR(20) NOT NULL DEFAULT 'Open',
  Comment TEXT, CommentBy VARCHAR(50), EscalatedDate DATETIME, CloseRequestDate DATETIME,
  CreatedDate DATETIME NOT NULL DEFAULT NOW()
);

CREATE TABLE IF NOT EXISTS QueryLog (
  QueryLogID INT AUTO_INCREMENT PRIMARY KEY, EmplID VARCHAR(50), TicketID INT, QueryID INT, Zone VARCHAR(100),
  Project VARCHAR(50), Booking VARCHAR(100), Description TEXT, CreatedDate DATETIME NOT NULL DEFAULT NOW()
);

DELIMITER $$

CREATE OR REPLACE PROCEDURE QueryChildren(p_parentID INT)
SELECT QueryName, QueryID, QueryTypeID FROM QueryMaster WHERE ParentID = p_parentID ORDER BY QueryID$$

-- C top level
CREATE OR REPLACE PROCEDURE GetMasterQuery(p_flag CHAR(2))
BEGIN IF p_flag = 'C' THEN CALL QueryChildren(0); END IF; END$$

-- F all
CREATE OR REPLACE PROCEDURE GetAllQuery(p_flag CHAR(2))
BEGIN IF p_flag = 'F' THEN SELECT QueryName, QueryID, QueryTypeID, ParentID FROM QueryMaster; END IF; END$$

-- H 1 if the query asks for a project
CREATE OR REPLACE PROCEDURE GetProjectCheck(p_flag CHAR(2), p_parentID INT)
BEGIN IF p_flag = 'H' THEN SELECT QueryTypeID = 1 AS ProjectCheck FROM QueryMaster WHERE QueryID = p_parentID; END IF; END$$

-- D, E, J, K: the queries under p_parentID (levels 2 to 5)
CREATE OR REPLACE PROCEDURE GetSubQuery(p_flag CHAR(2), p_parentID INT)
BEGIN IF p_flag = 'D' THEN CALL QueryChildren(p_parentID); END IF; END$$

CREATE OR REPLACE PROCEDURE GetInnerQuery(p_flag CHAR(2), p_parentID INT)
BEGIN IF p_flag = 'E' THEN CALL QueryChildren(p_parentID); END IF; END$$

CREATE OR REPLACE PROCEDURE GetNestedInnerQuery(p_flag CHAR(2), p_parentID INT)
BEGIN IF p_flag = 'J' THEN CALL QueryChildren(p_parentID); END IF; END$$

CREATE OR REPLACE PROCEDURE GetInnerNestedInnerQuery(p_flag CHAR(2), p_parentID INT)
BEGIN IF p_flag = 'K' THEN CALL QueryChildren(p_parentID); END IF; END$$

-- B add, gives QueryID
CREATE OR REPLACE PROCEDURE AddMainQuery(p_flag CHAR(2), p_mainQuery TEXT, p_queryTypeID INT, p_parentID INT, p_insertedBy TEXT)
BEGIN IF p_flag = 'B' THEN
  INSERT INTO QueryMaster (QueryName, QueryTypeID, ParentID, InsertedBy) VALUES (p_mainQuery, p_queryTypeID, p_parentID, p_insertedBy);
  SELECT LAST_INSERT_ID() AS QueryID;
END IF; END$$

-- C a partner's first list: the top level, booking queries only if the partner has a live booking;
-- L the queries under p_queryID of type p_queryTypeID (0: any)
CREATE OR REPLACE PROCEDURE GetQuery(p_flag CHAR(2), p_emplID TEXT, p_queryID INT, p_queryTypeID INT)
BEGIN IF p_flag = 'C' THEN
  SELECT QueryName, QueryID, QueryTypeID FROM QueryMaster WHERE ParentID = 0 AND (QueryTypeID <> 1
    OR EXISTS (SELECT 1 FROM BrokerBooking WHERE EmplID = p_emplID AND IsCancelled = 'N')) ORDER BY QueryID;
ELSEIF p_flag = 'L' THEN
  SELECT QueryName, QueryID, QueryTypeID FROM QueryMaster
    WHERE ParentID = p_queryID AND p_queryTypeID IN (0, QueryTypeID) ORDER BY QueryID;
END IF; END$$

-- AE the QueryIDs under p_parentID
CREATE OR REPLACE PROCEDURE GetQueryID(p_flag CHAR(2), p_parentID INT)
BEGIN IF p_flag = 'AE' THEN SELECT QueryID FROM QueryMaster WHERE ParentID = p_parentID; END IF; END$$

-- AH the top-level query above p_queryID (or itself)
CREATE OR REPLACE PROCEDURE GetMainQuery(p_flag CHAR(2), p_queryID INT)
BEGIN IF p_flag = 'AH' THEN
  WITH RECURSIVE up AS (SELECT QueryName, ParentID FROM QueryMaster WHERE QueryID = p_queryID
    UNION ALL SELECT m.QueryName, m.ParentID FROM QueryMaster m JOIN up ON m.QueryID = up.ParentID)
  SELECT QueryName FROM up WHERE ParentID = 0;
END IF; END$$

-- The partner's live bookings: R1 zones in a quarter
CREATE OR REPLACE PROCEDURE GetZoneForEmpl(p_flag CHAR(2), p_emplID TEXT, p_quarter TEXT)
BEGIN IF p_flag = 'R1' THEN SELECT DISTINCT SFDC_Region AS Zone FROM BrokerBooking WHERE EmplID = p_emplID AND IsCancelled = 'N'
  AND QuarterLabelOf(SFDC_PropStrengthBookingDateC) = p_quarter; END IF; END$$

-- S1 projects in a zone and quarter
CREATE OR REPLACE PROCEDURE GetCPProjects(p_flag CHAR(2), p_emplID TEXT, p_zone TEXT, p_quarter TEXT)
BEGIN IF p_flag = 'S1' THEN SELECT DISTINCT SFDC_PropStrengthProjectC AS ProjectID, title AS ProjectName FROM BrokerBooking
  WHERE EmplID = p_emplID AND IsCancelled = 'N' AND SFDC_Region = p_zone
  AND QuarterLabelOf(SFDC_PropStrengthBookingDateC) = p_quarter; END IF; END$$

-- S1 projects in a zone
CREATE OR REPLACE PROCEDURE GetCPProjectswithoutQuarter(p_flag CHAR(2), p_emplID TEXT, p_zone TEXT)
BEGIN IF p_flag = 'S1' THEN SELECT DISTINCT SFDC_PropStrengthProjectC AS ProjectID, title AS ProjectName FROM BrokerBooking
  WHERE EmplID = p_emplID AND IsCancelled = 'N' AND SFDC_Region = p_zone ORDER BY 1; END IF; END$$

-- AB fiscal years, latest first
CREATE OR REPLACE PROCEDURE GetCPYear(p_flag CHAR(2), p_emplID TEXT)
BEGIN IF p_flag = 'AB' THEN SELECT DISTINCT FiscalYearOf(SFDC_PropStrengthBookingDateC) AS FiscalYear FROM BrokerBooking
  WHERE EmplID = p_emplID AND IsCancelled = 'N' ORDER BY FiscalYear DESC; END IF; END$$

-- AC quarters in a zone, earliest first
CREATE OR REPLACE PROCEDURE GetCPQuarter(p_flag CHAR(2), p_emplID TEXT, p_zone TEXT)
BEGIN IF p_flag = 'AC' THEN SELECT QuarterLabelOf(SFDC_PropStrengthBookingDateC) AS Quarter FROM BrokerBooking
  WHERE EmplID = p_emplID AND IsCancelled = 'N' AND SFDC_Region = p_zone GROUP BY Quarter
  ORDER BY MIN(SFDC_PropStrengthBookingDateC); END IF; END$$

-- AD bookings of a project (its id) in a zone
CREATE OR REPLACE PROCEDURE GetCPBooking(p_flag CHAR(2), p_emplID TEXT, p_zone TEXT, p_project TEXT)
BEGIN IF p_flag = 'AD' THEN SELECT SFDC_Name AS Booking, SFDC_PropStrengthBookingDateC AS BookingDate, SFDC_Amount AS Amount
  FROM BrokerBooking WHERE EmplID = p_emplID AND IsCancelled = 'N' AND SFDC_Region = p_zone
  AND SFDC_PropStrengthProjectC = p_project ORDER BY BookingDate; END IF; END$$

-- S2 projects booked in a zone by any partner
CREATE OR REPLACE PROCEDURE Query_GetProjects(p_flag CHAR(2), p_zone TEXT)
BEGIN IF p_flag = 'S2' THEN SELECT DISTINCT SFDC_PropStrengthProjectC AS ProjectID, title AS ProjectName FROM BrokerBooking
  WHERE SFDC_Region = p_zone ORDER BY 1; END IF; END$$

-- M log a query that raised no ticket (p_ticketID unused), gives QueryLogID
CREATE OR REPLACE PROCEDURE SaveQuery(p_flag CHAR(2), p_emplID TEXT, p_ticketID INT, p_queryID INT,
  p_zone TEXT, p_project TEXT, p_booking TEXT, p_description TEXT)
BEGIN IF p_flag = 'M' THEN
  INSERT INTO QueryLog (EmplID, QueryID, Zone, Project, Booking, Description)
    VALUES (p_emplID, p_queryID, p_zone, p_project, p_booking, p_description);
  SELECT LAST_INSERT_ID() AS QueryLogID;
END IF; END$$

-- M log the query behind the partner's ticket, gives QueryLogID
CREATE OR REPLACE PROCEDURE SaveTicket(p_flag CHAR(2), p_emplID TEXT, p_ticketID INT, p_queryID INT,
  p_zone TEXT, p_project TEXT, p_booking TEXT, p_description TEXT)
BEGIN IF p_flag = 'M' THEN
  INSERT INTO QueryLog (EmplID, TicketID, QueryID, Zone, Project, Booking, Description)
    VALUES (p_emplID, p_ticketID, p_queryID, p_zone, p_project, p_booking, p_description);
  SELECT LAST_INSERT_ID() AS QueryLogID;
END IF; END$$

-- M raise a ticket, gives TicketID
CREATE OR REPLACE PROCEDURE GenerateTicket(p_flag CHAR(2), p_emplID TEXT, p_queryID INT, p_subject TEXT,
  p_description TEXT, p_filename TEXT)
BEGIN IF p_flag = 'M' THEN
  INSERT INTO Ticket (EmplID, QueryID, Subject, Description, Filename) VALUES (p_emplID, p_queryID, p_subject, p_description, p_filename);
  SELECT LAST_INSERT_ID() AS TicketID;
END IF; END$$

-- N the partner's logged queries, newest first
CREATE OR REPLACE PROCEDURE GetQueries(p_flag CHAR(2), p_userID TEXT)
BEGIN IF p_flag = 'N' THEN
  SELECT l.TicketID, t.Status, q.QueryName, l.Zone, l.Project, l.Booking, l.Description, l.CreatedDate
    FROM QueryLog l LEFT JOIN QueryMaster q ON q.QueryID = l.QueryID LEFT JOIN Ticket t ON t.TicketID = l.TicketID
    WHERE l.EmplID = p_userID ORDER BY l.QueryLogID DESC;
END IF; END$$

-- S
CREATE OR REPLACE PROCEDURE SaveChatFilename(p_flag CHAR(2), p_ticketID INT, p_emplID TEXT, p_chatFilename TEXT)
BEGIN IF p_flag = 'S' THEN UPDATE Ticket SET ChatFilename = p_chatFilename WHERE TicketID = p_ticketID AND EmplID = p_emplID; END IF; END$$

-- R (p_type 'chat')
CREATE OR REPLACE PROCEDURE GetChatData(p_flag CHAR(2), p_ticketID INT, p_type TEXT)
BEGIN IF p_flag = 'R' THEN SELECT ChatFilename FROM Ticket WHERE TicketID = p_ticketID; END IF; END$$

-- R (p_type 'file')
CREATE OR REPLACE PROCEDURE GetFileData(p_flag CHAR(2), p_ticketID INT, p_type TEXT)
BEGIN IF p_flag = 'R' THEN SELECT Filename AS FileName FROM Ticket WHERE TicketID = p_ticketID; END IF; END$$

-- Q the partner's tickets, newest first
CREATE OR REPLACE PROCEDURE GetTicketData(p_flag CHAR(2), p_emplID TEXT)
BEGIN IF p_flag = 'Q' THEN SELECT TicketID, Filename, ChatFilename, Subject, Description, CreatedDate, Status, Comment
  FROM Ticket WHERE EmplID = p_emplID ORDER BY TicketID DESC; END IF; END$$

-- AI escalatable: neither escalated yet nor closed
CREATE OR REPLACE PROCEDURE CheckEscalation(p_flag CHAR(2), p_ticketID INT)
BEGIN IF p_flag = 'AI' THEN
  SELECT EscalatedDate IS NULL AND Status <> 'Closed' AS IsEscalatable FROM Ticket WHERE TicketID = p_ticketID;
END IF; END$$

-- O a staff user's comment
CREATE OR REPLACE PROCEDURE SaveComment(p_flag CHAR(2), p_ticketID INT, p_comment TEXT, p_userID TEXT)
BEGIN IF p_flag = 'O' THEN UPDATE Ticket SET Comment = p_comment, CommentBy = p_userID WHERE TicketID = p_ticketID; END IF; END$$

-- T the partner's comment
CREATE OR REPLACE PROCEDURE SaveCPComment(p_flag CHAR(2), p_ticketID INT, p_emplID TEXT, p_comment TEXT)
BEGIN IF p_flag = 'T' THEN
  UPDATE Ticket SET Comment = p_comment, CommentBy = p_emplID WHERE TicketID = p_ticketID AND EmplID = p_emplID;
END IF; END$$

-- P a staff user asks whether it is resolved
CREATE OR REPLACE PROCEDURE CloseQuery(p_flag CHAR(2), p_ticketID INT, p_comment TEXT, p_userID TEXT)
BEGIN IF p_flag = 'P' THEN UPDATE Ticket SET Status = 'Close Requested', CloseRequestDate = NOW(), Comment = p_comment,
  CommentBy = p_userID WHERE TicketID = p_ticketID; END IF; END$$

-- U a staff user escalates; gives the SPOCs from the top-level query down to the ticket's
CREATE OR REPLACE PROCEDURE EscalateQuery(p_flag CHAR(2), p_ticketID INT, p_comment TEXT, p_userID TEXT)
BEGIN IF p_flag = 'U' THEN
  UPDATE Ticket SET Status = 'Escalated', EscalatedDate = NOW(), Comment = p_comment, CommentBy = p_userID
    WHERE TicketID = p_ticketID;
  WITH RECURSIVE up AS (SELECT m.ParentID, m.SPOC, 0 AS d FROM QueryMaster m JOIN Ticket t ON t.QueryID = m.QueryID
    WHERE t.TicketID = p_ticketID UNION ALL SELECT m.ParentID, m.SPOC, d + 1 FROM QueryMaster m JOIN up ON m.QueryID = up.ParentID)
  SELECT SPOC FROM up WHERE SPOC IS NOT NULL ORDER BY d DESC;
END IF; END$$

-- AF the partner escalates
CREATE OR REPLACE PROCEDURE EscalateQueryFromCP(p_flag CHAR(2), p_ticketID INT)
BEGIN IF p_flag = 'AF' THEN
  UPDATE Ticket SET Status = 'Escalated', EscalatedDate = NOW() WHERE TicketID = p_ticketID;
END IF; END$$

-- Q the partner closes it
CREATE OR REPLACE PROCEDURE CloseTicket(p_flag CHAR(2), p_ticketID INT)
BEGIN IF p_flag = 'Q' THEN UPDATE Ticket SET Status = 'Closed' WHERE TicketID = p_ticketID; END IF; END$$

-- Y close tickets unanswered 7 days after a close request (the last comment is not the partner's), gives how many
CREATE OR REPLACE PROCEDURE CloseLateTickets(p_flag CHAR(2))
BEGIN IF p_flag = 'Y' THEN
  UPDATE Ticket SET Status = 'Closed' WHERE Status = 'Close Requested' AND CloseRequestDate < NOW() - INTERVAL 7 DAY
    AND NOT CommentBy <=> EmplID;
  SELECT ROW_COUNT() AS Closed;
END IF; END$$

-- Z the partner's mail address and name, with the ticket's subject
CREATE OR REPLACE PROCEDURE GetCPEmailAndName(p_flag CHAR(2), p_emplID TEXT, p_ticketID INT)
BEGIN IF p_flag = 'Z' THEN SELECT e.Email, CONCAT_WS(' ', e.FirstName, e.LastName) AS Name, t.Subject
  FROM Ticket t JOIN Empanelment e ON e.EmplID = t.EmplID WHERE t.TicketID = p_ticketID AND t.EmplID = p_emplID; END IF; END$$

-- AJ
CREATE OR REPLACE PROCEDURE GetEmplID(p_flag CHAR(2), p_ticketID INT)
BEGIN IF p_flag = 'AJ' THEN SELECT EmplID FROM Ticket WHERE TicketID = p_ticketID; END IF; END$$

DELIMITER ;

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

-- d lies in quarter q ('Q1-2024').
CREATE OR REPLACE FUNCTION InQuarter(d DATE, q VARCHAR(7)) RETURNS BOOL DETERMINISTIC
RETURN QuarterLabelOf(d) = q$$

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
    SELECT DISTINCT QuarterLabelOf(SFDC_PropStrengthBookingDateC) AS Quarter FROM BrokerBooking WHERE EmplContID = p_EmplContID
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
    SELECT DISTINCT QuarterLabelOf(SFDC_DateOfSiteVisitC) AS Quarter FROM BrokerEnquiry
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

-- One profile per partner (EmplID = Empanelment.EmplID); CPProfileCity holds its cities one a row.
CREATE TABLE IF NOT EXISTS CPProfile (
  EmplID INT PRIMARY KEY, SelectedCities VARCHAR(1000), TeamSize VARCHAR(50), AvgTicketSize VARCHAR(50), Answers TEXT,
  UpdatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP
);
CREATE TABLE IF NOT EXISTS CPProfileCity (EmplID INT, City VARCHAR(100), PRIMARY KEY (EmplID, City));

DELIMITER $$

-- A saves the partner's profile (insert or replace) and answers it.
CREATE OR REPLACE PROCEDURE SaveCPProfile(p_flag VARCHAR(10), p_EmplID VARCHAR(20), p_SelectedCities VARCHAR(1000),
  p_TeamSize VARCHAR(50), p_AvgTicketSize VARCHAR(50), p_Answers TEXT)
BEGIN
  IF p_flag = 'A' THEN
    INSERT INTO CPProfile (EmplID, SelectedCities, TeamSize, AvgTicketSize, Answers)
      VALUES (p_EmplID, p_SelectedCities, p_TeamSize, p_AvgTicketSize, p_Answers)
      ON DUPLICATE KEY UPDATE SelectedCities = p_SelectedCities, TeamSize = p_TeamSize,
        AvgTicketSize = p_AvgTicketSize, Answers = p_Answers;
    DELETE FROM CPProfileCity WHERE EmplID = p_EmplID;
    INSERT IGNORE INTO CPProfileCity (EmplID, City)
      WITH RECURSIVE s(c, r) AS (
        SELECT TRIM(SUBSTRING_INDEX(p_SelectedCities, ',', 1)), SUBSTRING(p_SelectedCities, CHAR_LENGTH(SUBSTRING_INDEX(p_SelectedCities, ',', 1)) + 2)
        UNION ALL SELECT TRIM(SUBSTRING_INDEX(r, ',', 1)), SUBSTRING(r, CHAR_LENGTH(SUBSTRING_INDEX(r, ',', 1)) + 2) FROM s WHERE r <> '')
      SELECT p_EmplID, c FROM s WHERE c <> '';
    SELECT EmplID, SelectedCities, TeamSize, AvgTicketSize, Answers, UpdatedDate FROM CPProfile WHERE EmplID = p_EmplID;
  END IF;
END$$

-- B the partner's profile.
CREATE OR REPLACE PROCEDURE GetCPProfile(p_flag VARCHAR(10), p_EmplID VARCHAR(20))
BEGIN
  IF p_flag = 'B' THEN
    SELECT EmplID, SelectedCities, TeamSize, AvgTicketSize, Answers, UpdatedDate FROM CPProfile WHERE EmplID = p_EmplID;
  END IF;
END$$

-- C every city some profile names.
CREATE OR REPLACE PROCEDURE GetCities(p_flag VARCHAR(10))
BEGIN
  IF p_flag = 'C' THEN
    SELECT DISTINCT City FROM CPProfileCity ORDER BY City;
  END IF;
END$$

-- D profiles with one of the selected cities (comma-separated), the team size and the average ticket size; null or '' matches any.
CREATE OR REPLACE PROCEDURE GetData(p_flag VARCHAR(10), p_SelectedCities VARCHAR(1000), p_TeamSize VARCHAR(50), p_AvgTicketSize VARCHAR(50))
BEGIN
  IF p_flag = 'D' THEN
    SELECT p.EmplID, e.Company_Name, e.FirstName, e.LastName, e.Email, e.Mobile, p.SelectedCities, p.TeamSize, p.AvgTicketSize, p.Answers
      FROM CPProfile p LEFT JOIN Empanelment e ON e.EmplID = p.EmplID
      WHERE (IFNULL(p_SelectedCities, '') = '' OR EXISTS (SELECT 1 FROM CPProfileCity c WHERE c.EmplID = p.EmplID
          AND FIND_IN_SET(c.City, REPLACE(p_SelectedCities, ', ', ','))))
        AND (IFNULL(p_TeamSize, '') = '' OR p.TeamSize = p_TeamSize)
        AND (IFNULL(p_AvgTicketSize, '') = '' OR p.AvgTicketSize = p_AvgTicketSize)
      ORDER BY p.EmplID;
  END IF;
END$$

-- ALL every profile with its partner; PENDING partners without a profile.
CREATE OR REPLACE PROCEDURE GetCPProfilingReport(p_flag VARCHAR(10))
BEGIN
  IF p_flag = 'ALL' THEN
    SELECT p.EmplID, e.Company_Name, e.FirstName, e.LastName, e.Email, e.Mobile, p.SelectedCities, p.TeamSize, p.AvgTicketSize,
      p.Answers, p.UpdatedDate FROM CPProfile p LEFT JOIN Empanelment e ON e.EmplID = p.EmplID ORDER BY p.EmplID;
  ELSEIF p_flag = 'PENDING' THEN
    SELECT e.EmplID, e.Company_Name, e.FirstName, e.LastName, e.Email, e.Mobile
      FROM Empanelment e LEFT JOIN CPProfile p ON p.EmplID = e.EmplID WHERE p.EmplID IS NULL ORDER BY e.EmplID;
  END IF;
END$$

-- GET_DETAILS the partner; GET_ALL_DETAILS the partner with its addresses, then its contacts, RERA rows and GST rows.
CREATE OR REPLACE PROCEDURE GetProfileData(p_flag VARCHAR(20), p_EmplId VARCHAR(20))
BEGIN
  IF p_flag = 'GET_DETAILS' THEN
    SELECT EmplID, FirstName, LastName, Email, Mobile, Company_Name, entity_type, Pan_No, status FROM Empanelment WHERE EmplID = p_EmplId;
  ELSEIF p_flag = 'GET_ALL_DETAILS' THEN
    SELECT * FROM Empanelment WHERE EmplID = p_EmplId;
    SELECT EmplContID, Name, Email, Mobile, username FROM EmpanelmentContact WHERE EmpanelmentID = p_EmplId ORDER BY EmplContID;
    SELECT Id, State AS state, ReraNo AS rerano, ReraCerti AS reracerti, ReraExpiryDate AS reraExpiryDate FROM EmplReraDocs WHERE EmplID = p_EmplId ORDER BY Id;
    SELECT Id, State AS state, GstNo AS gstno, GstCerti AS gstcerti FROM EmplGstDocs WHERE EmplID = p_EmplId ORDER BY Id;
  END IF;
END$$

-- ALERT the contact with its partner's company.
CREATE OR REPLACE PROCEDURE GetUserDetailsForAlert(p_flag VARCHAR(10), p_emplContID VARCHAR(20))
BEGIN
  IF p_flag = 'ALERT' THEN
    SELECT c.EmplContID, c.EmpanelmentID, c.Name, c.Email, c.Mobile, e.Company_Name
      FROM EmpanelmentContact c LEFT JOIN Empanelment e ON e.EmplID = c.EmpanelmentID WHERE c.EmplContID = p_emplContID;
  END IF;
END$$

-- The contact's partner (EmplID) when username and password are the contact's, else NULL.
CREATE OR REPLACE FUNCTION ProfileLoginEmplID(p_emplContID VARCHAR(20), p_user VARCHAR(100), p_pass VARCHAR(255)) RETURNS INT
RETURN (SELECT EmpanelmentID FROM EmpanelmentContact WHERE EmplContID = p_emplContID AND username = p_user AND password = p_pass)$$

-- LOGIN answers SUCCESS or INVALID_LOGIN.
CREATE OR REPLACE PROCEDURE ValidateLogin(p_flag VARCHAR(10), p_emplContID VARCHAR(20), p_input_user VARCHAR(100), p_input_pass VARCHAR(255))
BEGIN
  IF p_flag = 'LOGIN' THEN
    SELECT IF(ProfileLoginEmplID(p_emplContID, p_input_user, p_input_pass) IS NULL, 'INVALID_LOGIN', 'SUCCESS') AS Status;
  END IF;
END$$

-- EMAIL sets the contact's and its partner's Email behind the login: SUCCESS or INVALID_LOGIN.
CREATE OR REPLACE PROCEDURE UpdateEmail(p_flag VARCHAR(10), p_emplContID VARCHAR(20), p_newEmail VARCHAR(150),
  p_input_user VARCHAR(100), p_input_pass VARCHAR(255))
BEGIN
  DECLARE v INT DEFAULT ProfileLoginEmplID(p_emplContID, p_input_user, p_input_pass);
  IF p_flag = 'EMAIL' THEN
    UPDATE EmpanelmentContact c JOIN Empanelment e ON e.EmplID = c.EmpanelmentID SET c.Email = p_newEmail, e.Email = p_newEmail
      WHERE v IS NOT NULL AND c.EmplContID = p_emplContID;
    SELECT IF(v IS NULL, 'INVALID_LOGIN', 'SUCCESS') AS Status;
  END IF;
END$$

-- COMM_ADDR sets the partner's Communication_* behind the login: SUCCESS or INVALID_LOGIN.
CREATE OR REPLACE PROCEDURE UpdateCommAddress(p_flag VARCHAR(10), p_emplContID VARCHAR(20), p_newCommAddress VARCHAR(255),
  p_newCommCity VARCHAR(100), p_newCommState VARCHAR(100), p_newCommZipPostal VARCHAR(20), p_input_user VARCHAR(100),
  p_input_pass VARCHAR(255), p_newCommCountry VARCHAR(100))
BEGIN
  DECLARE v INT DEFAULT ProfileLoginEmplID(p_emplContID, p_input_user, p_input_pass);
  IF p_flag = 'COMM_ADDR' THEN
    UPDATE Empanelment SET Communication_Street = p_newCommAddress, Communication_City = p_newCommCity,
      Communication_State = p_newCommState, Communication_Zip = p_newCommZipPostal, Communication_Country = p_newCommCountry
      WHERE EmplID = v;
    SELECT IF(v IS NULL, 'INVALID_LOGIN', 'SUCCESS') AS Status;
  END IF;
END$$

-- REG_ADDR (no login) sets the partner's Registered_* and AddressProof: SUCCESS, or NOT_FOUND for an unknown contact.
CREATE OR REPLACE PROCEDURE UpdateRegAddress(p_flag VARCHAR(10), p_emplContID VARCHAR(20), p_newRegAddress VARCHAR(255),
  p_newRegCountry VARCHAR(100), p_newRegState VARCHAR(100), p_newRegCity VARCHAR(100), p_newRegZipCode VARCHAR(20), p_addrProof VARCHAR(255))
BEGIN
  DECLARE v INT DEFAULT (SELECT EmpanelmentID FROM EmpanelmentContact WHERE EmplContID = p_emplContID);
  IF p_flag = 'REG_ADDR' THEN
    UPDATE Empanelment SET Registered_Street = p_newRegAddress, Registered_Country = p_newRegCountry, Registered_State = p_newRegState,
      Registered_City = p_newRegCity, Registered_Zip = p_newRegZipCode, AddressProof = p_addrProof WHERE EmplID = v;
    SELECT IF(v IS NULL, 'NOT_FOUND', 'SUCCESS') AS Status;
  END IF;
END$$

-- docType RERA or GST: the rows of the contact's partner.
CREATE OR REPLACE PROCEDURE GetEmplReraGst(p_emplContID VARCHAR(20), p_docType VARCHAR(10))
BEGIN
  DECLARE v INT DEFAULT (SELECT EmpanelmentID FROM EmpanelmentContact WHERE EmplContID = p_emplContID);
  IF p_docType = 'RERA' THEN
    SELECT Id, State AS state, ReraNo AS rerano, ReraCerti AS reracerti, ReraExpiryDate AS reraExpiryDate FROM EmplReraDocs WHERE EmplID = v ORDER BY Id;
  ELSEIF p_docType = 'GST' THEN
    SELECT Id, State AS state, GstNo AS gstno, GstCerti AS gstcerti FROM EmplGstDocs WHERE EmplID = v ORDER BY Id;
  END IF;
END$$

-- Adds a RERA row to the partner of contact p_UserId (expiry 'yyyy-MM-dd' or empty).
CREATE OR REPLACE PROCEDURE AddRera(p_UserId VARCHAR(20), p_rerano VARCHAR(100), p_state VARCHAR(100), p_reracerti VARCHAR(255), p_reraExpiryDate VARCHAR(20))
BEGIN
  INSERT INTO EmplReraDocs (EmplID, State, ReraNo, ReraCerti, ReraExpiryDate)
    SELECT EmpanelmentID, p_state, p_rerano, p_reracerti, NULLIF(p_reraExpiryDate, '') FROM EmpanelmentContact WHERE EmplContID = p_UserId;
END$$

-- Adds a GST row to the partner of contact p_UserId.
CREATE OR REPLACE PROCEDURE AddGst(p_UserId VARCHAR(20), p_gstno VARCHAR(50), p_state VARCHAR(100), p_gstcerti VARCHAR(255))
BEGIN
  INSERT INTO EmplGstDocs (EmplID, State, GstNo, GstCerti)
    SELECT EmpanelmentID, p_state, p_gstno, p_gstcerti FROM EmpanelmentContact WHERE EmplContID = p_UserId;
END$$

DELIMITER ;

-- ===== end profiles =====
