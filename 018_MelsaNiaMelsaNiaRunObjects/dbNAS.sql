-- The controller's database "dbNAS" in its plainest form: the tables and columns the driver's SQL
-- reads and writes (Version46), for a local MariaDB/MySQL that stands in for the controller's own.
-- mariadb -u root < dbNAS.sql  (creates the database and the driver's user dbUser)
CREATE DATABASE IF NOT EXISTS dbNAS;
USE dbNAS;

CREATE TABLE kdLogs (
  id INT AUTO_INCREMENT PRIMARY KEY,
  czas DATETIME(3) NOT NULL,
  kod_zdarzenia INT NOT NULL,
  adres_czytnika INT NOT NULL DEFAULT 0,
  numer VARCHAR(32) NOT NULL DEFAULT '',
  prefix VARCHAR(32) NOT NULL DEFAULT '',
  dane1 VARCHAR(255) NOT NULL DEFAULT '',
  dane2 VARCHAR(255) NOT NULL DEFAULT '',
  d1 VARCHAR(64) NOT NULL DEFAULT '',
  d2 VARCHAR(64) NOT NULL DEFAULT '',
  d3 VARCHAR(64) NOT NULL DEFAULT '',
  osoba_id VARCHAR(32) NOT NULL DEFAULT '',
  czujka_sswin_id INT NOT NULL DEFAULT 0,
  strefa_sswin_id INT NOT NULL DEFAULT 0,
  card_bits INT NOT NULL DEFAULT 0,
  sess_id INT NOT NULL DEFAULT 0
);

CREATE TABLE kdUpdateConf (
  id INT PRIMARY KEY,
  extOpt INT NOT NULL DEFAULT 0,
  kdReaders INT NOT NULL DEFAULT 0,
  sensorsNas INT NOT NULL DEFAULT 0
);
INSERT INTO kdUpdateConf VALUES (1, 0, 0, 0);

CREATE TABLE devInfoConfig (
  paramName VARCHAR(64) PRIMARY KEY,
  paramValue VARCHAR(255),
  lastUpdate DATETIME
);
INSERT INTO devInfoConfig VALUES
  ('devName', 'MELSANIA', NOW()), ('devSN', '123456789ABC', NOW()), ('devFwVersion', '4.6', NOW()),
  ('devFwCompDate', 'Jan 10 2024', NOW()), ('devAppVersion', '4.6.0', NOW()), ('devAppCompDate', 'Jan 10 2024', NOW()),
  ('devGateway', '127.0.0.1', NOW()), ('devMask', '255.0.0.0', NOW()), ('lastUpdateUniqueId', '1', NOW()),
  ('devMACeth0', '00:11:22:33:44:55', NOW()),
  ('pathToReaderUpdateHexFile', '', NOW()), ('pathToReaderUpdateLogFile', '', NOW());

CREATE TABLE kdReaders (
  numRdr INT PRIMARY KEY,
  id INT,
  rozkaz INT NOT NULL DEFAULT 0,
  rozkaz_id INT NOT NULL DEFAULT 0,
  aktywny VARCHAR(64) NULL DEFAULT '0',
  numer_wyjscia_rygiel VARCHAR(64) NULL DEFAULT '0',
  numer_wyjscia_alarm VARCHAR(64) NULL DEFAULT '0',
  czas_rygla VARCHAR(64) NULL DEFAULT '0',
  czas_alarmu VARCHAR(64) NULL DEFAULT '0',
  czas_na_zamkniecie_drzwi VARCHAR(64) NULL DEFAULT '0',
  numer_wejscia_kontaktron VARCHAR(64) NULL DEFAULT '0',
  numer_wejscia_przycisk VARCHAR(64) NULL DEFAULT '0',
  kod_zdarzenia_upr VARCHAR(64) NULL DEFAULT '0',
  rcpDefaultMode VARCHAR(64) NULL DEFAULT '0',
  nfcKeys VARCHAR(64) NULL,
  waitOnPass_En INT NULL DEFAULT 0,
  waitOnPass_LogWait INT NULL DEFAULT 0,
  waitOnPass_LogNotPass INT NULL DEFAULT 0,
  waitOnPass_Time INT NULL DEFAULT 0,
  beepOnAlarm INT NULL DEFAULT 0,
  czas_na_zamkniecie_log_delay INT NULL DEFAULT 0,
  beepOnAccessGranted INT NULL DEFAULT 0,
  czas_na_zamkniecie_drzwi_otwarcie_na_stale INT NULL DEFAULT 0,
  elevatorRdr INT NULL DEFAULT 0,
  alarmAndLogOnForceDoor INT NULL DEFAULT 0,
  closeRelayAfterOpenOrClose INT NULL DEFAULT 0,
  closeRelayDelayTime INT NULL DEFAULT 0,
  cancelAlarmsIfPossible INT NULL DEFAULT 0,
  blockTimezoneId INT NULL DEFAULT 0,
  unBlockTimezoneId INT NULL DEFAULT 0,
  onlineComEnable INT NULL DEFAULT 0,
  onlineComReqTime INT NULL DEFAULT 0,
  onlineComWhatToDoAfterTime INT NULL DEFAULT 0,
  pinOnOtherReader INT NULL DEFAULT 0,
  readerMode INT NULL DEFAULT 0,
  readerConnectedCurrentThreshold INT NULL DEFAULT 0,
  accessForAllCards INT NULL DEFAULT 0,
  bistableMode INT NULL DEFAULT 0,
  evacuationInput INT NULL DEFAULT 0,
  otherEventForButton INT NULL DEFAULT 0,
  configBits INT NULL DEFAULT 0,
  nfcActive INT NULL DEFAULT 0,
  nfcClientId INT NULL DEFAULT 0,
  nfcAndroidAppId BIGINT NULL DEFAULT 0,
  numer_wyjscia_rygiel_2 INT NULL DEFAULT 0,
  disabledFactor INT NULL DEFAULT 0,
  sswinAlarmTime INT NULL DEFAULT 0
);
INSERT INTO kdReaders (numRdr, id, aktywny) VALUES (1, 1, '1'), (2, 2, '1'), (3, 3, '0'), (4, 4, '0');

CREATE TABLE kdVirtualReaders (
  numVirtualRdr INT PRIMARY KEY,
  commandRdr INT NOT NULL DEFAULT 0,
  commandRdrId INT NOT NULL DEFAULT 0,
  numRdr INT NOT NULL DEFAULT 0,
  numOut INT NOT NULL DEFAULT 0,
  timeOut INT NOT NULL DEFAULT 0,
  ioxInputNumber INT NOT NULL DEFAULT 0
);
-- the controller's virtual readers (numbers from 1000, as the driver numbers them)
INSERT INTO kdVirtualReaders (numVirtualRdr) VALUES (1000), (1001), (1002), (1003);

CREATE TABLE jsFiles (id INT PRIMARY KEY, name VARCHAR(255), content MEDIUMTEXT);
CREATE TABLE jsFilters (id INT PRIMARY KEY, perm_id VARCHAR(32), perm_type VARCHAR(32), perm_action VARCHAR(64));
CREATE TABLE jsFilterFiles (id INT PRIMARY KEY, file_id INT, filter_id INT);
CREATE TABLE jsDebug (id INT AUTO_INCREMENT PRIMARY KEY, time DATETIME(3), fileName VARCHAR(255), line INT, message TEXT);
CREATE TABLE jsFatalErrors (id INT AUTO_INCREMENT PRIMARY KEY, time DATETIME(3), fileName VARCHAR(255), line INT, message TEXT);


CREATE TABLE integration (id INT AUTO_INCREMENT PRIMARY KEY, data VARCHAR(255));

CREATE TABLE axxTimezone (Id INT PRIMARY KEY, Name VARCHAR(64), tag INT NOT NULL DEFAULT 0);
CREATE TABLE axxWeekScheduleItem (id INT AUTO_INCREMENT PRIMARY KEY, TimezoneId INT, `Begin` TIME, `End` TIME, Days INT);
CREATE TABLE axxShiftWorkItem (id INT AUTO_INCREMENT PRIMARY KEY, TimezoneId INT, `Begin` DATETIME, `End` DATETIME);
CREATE TABLE axxHoliday (id INT AUTO_INCREMENT PRIMARY KEY, Day DATE);
CREATE TABLE axxAccessLevel (Id INT PRIMARY KEY, Name VARCHAR(64), tag INT NOT NULL DEFAULT 0);
CREATE TABLE axxAccessLevelItem (
  id INT AUTO_INCREMENT PRIMARY KEY,
  AccessLevelId INT, ReaderAddress INT, TimezoneId INT,
  UseLocalAntipassback INT NOT NULL DEFAULT 0, CardType INT NOT NULL DEFAULT 0, UsePinCard INT NOT NULL DEFAULT 0,
  UserGlobalAntipassback INT NOT NULL DEFAULT 0, PermmisionToOpenLockPermanently INT NOT NULL DEFAULT 0,
  PermmisionToCloseLockIfOpen INT NOT NULL DEFAULT 0, PermmisionToArmZone INT NOT NULL DEFAULT 0,
  PermmisionToDisarmZone INT NOT NULL DEFAULT 0, PermmisionToPassThroughTheBlockedReader INT NOT NULL DEFAULT 0,
  PermissionKe INT NOT NULL DEFAULT 0
);
CREATE TABLE axxPerson (
  Id INT PRIMARY KEY, `Begin` DATETIME NULL, `End` DATETIME NULL, PinCode VARCHAR(16) NULL,
  passMode INT NOT NULL DEFAULT 0, AccessCode VARCHAR(32) NULL, tag INT NOT NULL DEFAULT 0
);
CREATE TABLE axxPerson2AccessLevel (id INT AUTO_INCREMENT PRIMARY KEY, PersonId INT, AccessLevelId INT, `Begin` DATETIME NULL, `End` DATETIME NULL);
CREATE TABLE kdCards (id INT AUTO_INCREMENT PRIMARY KEY, cardPrx VARCHAR(32), cardNum VARCHAR(32), PersonId INT);

-- The controller's service settings, a row each (paramValue1 names it); the driver writes a code to
-- paramValue3 of the nas_mode row and waits for the controller to set it back to 0.
CREATE TABLE gc_scripts (
  id INT PRIMARY KEY, paramName VARCHAR(64),
  paramValue1 VARCHAR(64), paramValue2 VARCHAR(1024), paramValue3 VARCHAR(64),
  paramValue4 TEXT, paramValue5 TEXT
);
INSERT INTO gc_scripts VALUES
  (1, 'nas_mode', 'nas_mode', '0', '0', '', ''),
  (2, 'nasweb', 'nasweb', '0', '0', '', '0'),
  (3, 'redirect', 'redirect', '0', '0', '', '0'),
  (4, 'debug', 'debug', '0', '0', '', ''),
  (5, 'ssh_hosts', 'ssh_hosts', '', '', '', ''),
  (6, 'mysql_hosts', 'mysql_hosts', '', '', '', ''),
  (7, 'ssh_cmd', 'ssh_cmd', '', '', '', '');

-- Intrusion zones with their inputs (and readers) and outputs; kolejka is the controller's command
-- queue (5000 arm, 5001 disarm, 5002 clear alarms of the zone in dane1, by the user in dane2; 5003/5004
-- block/unblock the input in dane2 of the zone in dane1, by the user in pochodzenie).
CREATE TABLE axxZones (id INT PRIMARY KEY, nazwa VARCHAR(64));
CREATE TABLE axxZonesInputs (id INT, id_strefy INT, id_urzadzenia INT, numerWejscia INT, aktywny INT, nazwa VARCHAR(128));
CREATE TABLE axxZonesOutputs (id INT, id_strefy INT, id_dev INT, id_out INT, time_sec INT, typ INT, nazwa VARCHAR(128), numerWyjscia INT);
CREATE TABLE kolejka (id INT AUTO_INCREMENT PRIMARY KEY, rozkaz INT, dane1 INT, dane2 INT, pochodzenie INT NULL);

-- The controller's inputs.
CREATE TABLE sensorsNas (
  id INT PRIMARY KEY, numerWej INT, konfWej INT NOT NULL DEFAULT 0, action INT NOT NULL DEFAULT 0,
  entry_delay INT NOT NULL DEFAULT 0, exit_delay INT NOT NULL DEFAULT 0, sensitivity INT NOT NULL DEFAULT 0,
  blockRdrBits INT NOT NULL DEFAULT 0
);
INSERT INTO sensorsNas (id, numerWej) VALUES (1, 1), (2, 2), (3, 3), (4, 4);

CREATE USER IF NOT EXISTS 'dbUser'@'%' IDENTIFIED BY '<db-password>';
CREATE USER IF NOT EXISTS 'dbUser'@'localhost' IDENTIFIED BY '<db-password>';
GRANT ALL ON dbNAS.* TO 'dbUser'@'%';
GRANT ALL ON dbNAS.* TO 'dbUser'@'localhost';
