-- MariaDB schema of the Antivirus store, as Entity Framework's MySQL provider generates it from the model.
CREATE TABLE `AntivirusDeviceSummaries`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`TotalQuarantined` bigint NOT NULL, 
	`TotalBlocked` bigint NOT NULL, 
	`TotalUnprocessed` bigint NOT NULL, 
	`DeviceName` longtext, 
	`Date` datetime NOT NULL, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `AntivirusDeviceSummaries` ADD PRIMARY KEY (Id);


CREATE TABLE `AntivirusEntries`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`HostName` longtext, 
	`DaldarioId` longtext, 
	`StorageLocation` int NOT NULL, 
	`DateFound` datetime NOT NULL, 
	`LastCheckDatabase` datetime NOT NULL, 
	`VirusName` longtext, 
	`ObjectStatus` int NOT NULL, 
	`Description` longtext, 
	`FileName` longtext, 
	`RestorePath` longtext, 
	`UserName` longtext, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `AntivirusEntries` ADD PRIMARY KEY (Id);


CREATE TABLE `AntivirusMetadatas`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`HostName` longtext, 
	`LastUpdateDefinitions` datetime, 
	`LastQuickScan` datetime, 
	`LastFullScan` datetime, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `AntivirusMetadatas` ADD PRIMARY KEY (Id);


