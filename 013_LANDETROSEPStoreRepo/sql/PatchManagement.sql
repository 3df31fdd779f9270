-- MariaDB schema of the PatchManagement store, as Entity Framework's MySQL provider generates it from the model.
CREATE TABLE `PatchDescriptions`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`PatchInfo_Id` int NOT NULL, 
	`Language` longtext, 
	`Description` longtext, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `PatchDescriptions` ADD PRIMARY KEY (Id);


CREATE TABLE `PatchInfoes`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Hash` varchar(200), 
	`Hostname` longtext, 
	`IPAddress` longtext, 
	`Impact` int NOT NULL, 
	`Status` int NOT NULL, 
	`Date` datetime NOT NULL, 
	`ScanDate` datetime NOT NULL, 
	`Title` longtext NOT NULL, 
	`BulletinID` longtext, 
	`LocationURL` longtext, 
	`AffectedSoftware` longtext, 
	`QNumber` longtext, 
	`Version` longtext, 
	`OS` longtext, 
	`FoundDate` datetime, 
	`InstalledDate` datetime, 
	`FailedDate` datetime, 
	`IsUninstallable` bool NOT NULL, 
	`IsDeployable` bool NOT NULL, 
	`PatchDigest` longtext, 
	`Application` longtext NOT NULL, 
	`Vendor` longtext NOT NULL, 
	`UpdateType` int NOT NULL, 
	`IsMajorVersionUpgrade` bool NOT NULL, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `PatchInfoes` ADD PRIMARY KEY (Id);


CREATE TABLE `PatchDeviceSummaries`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`TotalMissing` bigint NOT NULL, 
	`TotalInstalled` bigint NOT NULL, 
	`Installed` bigint NOT NULL, 
	`DeviceName` longtext, 
	`Date` datetime NOT NULL, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `PatchDeviceSummaries` ADD PRIMARY KEY (Id);


ALTER TABLE `PatchDescriptions` ADD KEY (`PatchInfo_Id`);
ALTER TABLE `PatchDescriptions` ADD CONSTRAINT PatchDescription_PatchInfo
	 FOREIGN KEY (PatchInfo_Id)
	REFERENCES PatchInfoes (Id)
 ON DELETE Cascade ON UPDATE NO ACTION;

CREATE UNIQUE INDEX `IX_Hash` ON `PatchInfoes` (`Hash`);
