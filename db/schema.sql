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

-- 'Q1-2024': April-June 2024
CREATE OR REPLACE FUNCTION QueryQuarterOf(d DATE) RETURNS VARCHAR(7) DETERMINISTIC
RETURN CONCAT(FiscalQuarterOf(d), '-', FiscalYearOf(d))$$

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
  AND QueryQuarterOf(SFDC_PropStrengthBookingDateC) = p_quarter; END IF; END$$

-- S1 projects in a zone and quarter
CREATE OR REPLACE PROCEDURE GetCPProjects(p_flag CHAR(2), p_emplID TEXT, p_zone TEXT, p_quarter TEXT)
BEGIN IF p_flag = 'S1' THEN SELECT DISTINCT SFDC_PropStrengthProjectC AS ProjectID, title AS ProjectName FROM BrokerBooking
  WHERE EmplID = p_emplID AND IsCancelled = 'N' AND SFDC_Region = p_zone
  AND QueryQuarterOf(SFDC_PropStrengthBookingDateC) = p_quarter; END IF; END$$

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
BEGIN IF p_flag = 'AC' THEN SELECT QueryQuarterOf(SFDC_PropStrengthBookingDateC) AS Quarter FROM BrokerBooking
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

-- Y close tickets unanswered 7 days after a close request, gives how many
CREATE OR REPLACE PROCEDURE CloseLateTickets(p_flag CHAR(2))
BEGIN IF p_flag = 'Y' THEN
  UPDATE Ticket SET Status = 'Closed' WHERE Status = 'Close Requested' AND CloseRequestDate < NOW() - INTERVAL 7 DAY;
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

-- ===== end invoices =====

-- ===== Partner profiles (CPProfileDAL, ProfileDataDAL) =====

-- ===== end profiles =====
