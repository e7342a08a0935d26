-- Schema of the role master on MariaDB (in place of SQL Server). Safe to load again: it creates what is
-- missing, seeds one role held by one user, and replaces the procedure.
CREATE TABLE IF NOT EXISTS tbRoleMaster (
    RoleId INT AUTO_INCREMENT PRIMARY KEY,
    RoleNm VARCHAR(50) NOT NULL,
    RoleDescription VARCHAR(150) NOT NULL DEFAULT ''
);

-- A user holds one role; a role that a user holds is in use and cannot be deleted.
CREATE TABLE IF NOT EXISTS tbUserMaster (
    UserId INT AUTO_INCREMENT PRIMARY KEY,
    UserNm VARCHAR(50) NOT NULL,
    RoleId INT NOT NULL,
    FOREIGN KEY (RoleId) REFERENCES tbRoleMaster (RoleId)
);

-- Written by clsFunction.Insert_AuditData; ActionDate is the text that the page formats.
CREATE TABLE IF NOT EXISTS tbAuditData (
    AuditId INT AUTO_INCREMENT PRIMARY KEY,
    UserId INT NOT NULL,
    ActionDate VARCHAR(20) NOT NULL,
    ActionCategory INT NOT NULL,
    RecordId INT NOT NULL,
    Operation VARCHAR(150) NOT NULL,
    ActionComment INT NOT NULL,
    Status VARCHAR(20) NOT NULL
);

INSERT IGNORE INTO tbRoleMaster (RoleId, RoleNm, RoleDescription) VALUES (1, 'Administrator', 'Manages the roles');
INSERT IGNORE INTO tbUserMaster (UserId, UserNm, RoleId) VALUES (1, 'admin', 1);

-- flag 1 saves a new role, 2 lists the roles, 3 reads one role, 4 deletes one, 5 updates one.
-- ResultId: 1 saved or updated, 2 the name exists already, 0 deleted; OutParaID the role's id and
-- OutParaTable the table, for the audit entry.
DELIMITER //
CREATE OR REPLACE PROCEDURE sp_tbRoleMaster(
    IN flag INT, IN RoleId INT, IN RoleNm VARCHAR(50), IN RoleDescription VARCHAR(150),
    OUT ResultId VARCHAR(150), OUT OutParaID VARCHAR(150), OUT OutParaTable VARCHAR(150))
BEGIN
    SET OutParaTable = 'tbRoleMaster';
    IF flag = 1 THEN
        IF EXISTS (SELECT 1 FROM tbRoleMaster r WHERE r.RoleNm = RoleNm) THEN
            SET ResultId = '2';
        ELSE
            INSERT INTO tbRoleMaster (RoleNm, RoleDescription) VALUES (RoleNm, RoleDescription);
            SET ResultId = '1', OutParaID = LAST_INSERT_ID();
        END IF;
    ELSEIF flag = 2 THEN
        SELECT r.RoleId, r.RoleNm, r.RoleDescription FROM tbRoleMaster r ORDER BY r.RoleId;
    ELSEIF flag = 3 THEN
        SELECT r.RoleNm, r.RoleDescription FROM tbRoleMaster r WHERE r.RoleId = RoleId;
    ELSEIF flag = 4 THEN
        IF EXISTS (SELECT 1 FROM tbUserMaster u WHERE u.RoleId = RoleId) THEN
            SET ResultId = '1';
        ELSE
            DELETE FROM tbRoleMaster WHERE tbRoleMaster.RoleId = RoleId;
            SET ResultId = '0', OutParaID = RoleId;
        END IF;
    ELSEIF flag = 5 THEN
        UPDATE tbRoleMaster r SET r.RoleNm = RoleNm, r.RoleDescription = RoleDescription WHERE r.RoleId = RoleId;
        SET ResultId = '1', OutParaID = RoleId;
    END IF;
END //
DELIMITER ;
