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
    IF NOT (SELECT OTPNo FROM ContactChangeOTP WHERE EmplContID = p_emplContID ORDER BY ID DESC LIMIT 1) <=> p_vertifyOtp THEN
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

-- ===== end Empanelment =====

-- ===== Notifications and devices =====

-- ===== end notifications =====

-- ===== Queries and tickets (QueryDAL) =====

-- ===== end queries =====

-- ===== Invoices, bookings and enquiries (InvoiceDAL, BrokerSFDCDataDAL) =====

-- ===== end invoices =====

-- ===== Partner profiles (CPProfileDAL, ProfileDataDAL) =====

-- ===== end profiles =====
