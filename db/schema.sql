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
        SELECT TRIM(SUBSTRING_INDEX(p_SelectedCities, ',', 1)), SUBSTRING(p_SelectedCities, LENGTH(SUBSTRING_INDEX(p_SelectedCities, ',', 1)) + 2)
        UNION ALL SELECT TRIM(SUBSTRING_INDEX(r, ',', 1)), SUBSTRING(r, LENGTH(SUBSTRING_INDEX(r, ',', 1)) + 2) FROM s WHERE r <> '')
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
