-- MariaDB schema of the AgentSystemInfo store, as Entity Framework's MySQL provider generates it from the model.
CREATE TABLE `AgentSystemInfo`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`HostName` longtext NOT NULL, 
	`OperatingSystem_BuildNumber` longtext, 
	`OperatingSystem_Caption` longtext, 
	`OperatingSystem_CSName` longtext, 
	`OperatingSystem_OSArchitecture` longtext, 
	`OperatingSystem_ServicePackMajorVersion` smallint, 
	`OperatingSystem_ServicePackMinorVersion` smallint, 
	`OperatingSystem_SystemDrive` longtext, 
	`Bios_Caption` longtext, 
	`Bios_Manufacturer` longtext, 
	`Bios_Name` longtext, 
	`Bios_ReleaseDate` datetime, 
	`Bios_SerialNumber` longtext, 
	`DeviceType` int NOT NULL, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `AgentSystemInfo` ADD PRIMARY KEY (Id);


CREATE TABLE `LogicalDisks`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`AgentSystemInfoId` int NOT NULL, 
	`DriveType` int, 
	`FileSystem` longtext, 
	`FreeSpace` bigint, 
	`Name` longtext, 
	`Size` bigint, 
	`VolumeName` longtext, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `LogicalDisks` ADD PRIMARY KEY (Id);


CREATE TABLE `NetworkAdapterConfigurations`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`AgentSystemInfoId` int NOT NULL, 
	`Description` longtext, 
	`MacAddress` longtext, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `NetworkAdapterConfigurations` ADD PRIMARY KEY (Id);


CREATE TABLE `IpAddresses`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`NetworkAdapterConfigurationId` int NOT NULL, 
	`Value` longtext, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `IpAddresses` ADD PRIMARY KEY (Id);


CREATE TABLE `PhysicalMemories`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`AgentSystemInfoId` int NOT NULL, 
	`Capacity` bigint, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `PhysicalMemories` ADD PRIMARY KEY (Id);


CREATE TABLE `Processors`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`AgentSystemInfoId` int NOT NULL, 
	`AddressWidth` smallint, 
	`MaxClockSpeed` int, 
	`Name` longtext, 
	`NumberOfCores` int, 
	`NumberOfLogicalProcessors` int, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `Processors` ADD PRIMARY KEY (Id);


CREATE TABLE `UserProfiles`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`AgentSystemInfoId` int NOT NULL, 
	`LastUseTime` datetime, 
	`SID` longtext, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `UserProfiles` ADD PRIMARY KEY (Id);


ALTER TABLE `LogicalDisks` ADD KEY (`AgentSystemInfoId`);
ALTER TABLE `LogicalDisks` ADD CONSTRAINT LogicalDisk_SystemInfo
	 FOREIGN KEY (AgentSystemInfoId)
	REFERENCES AgentSystemInfo (Id)
 ON DELETE Cascade ON UPDATE NO ACTION;

ALTER TABLE `IpAddresses` ADD KEY (`NetworkAdapterConfigurationId`);
ALTER TABLE `IpAddresses` ADD CONSTRAINT IpAddress_AdapterCofig
	 FOREIGN KEY (NetworkAdapterConfigurationId)
	REFERENCES NetworkAdapterConfigurations (Id)
 ON DELETE Cascade ON UPDATE NO ACTION;

ALTER TABLE `NetworkAdapterConfigurations` ADD KEY (`AgentSystemInfoId`);
ALTER TABLE `NetworkAdapterConfigurations` ADD CONSTRAINT NetworkAdapterConfiguration_SystemInfo
	 FOREIGN KEY (AgentSystemInfoId)
	REFERENCES AgentSystemInfo (Id)
 ON DELETE Cascade ON UPDATE NO ACTION;

ALTER TABLE `PhysicalMemories` ADD KEY (`AgentSystemInfoId`);
ALTER TABLE `PhysicalMemories` ADD CONSTRAINT PhysicalMemory_SystemInfo
	 FOREIGN KEY (AgentSystemInfoId)
	REFERENCES AgentSystemInfo (Id)
 ON DELETE Cascade ON UPDATE NO ACTION;

ALTER TABLE `Processors` ADD KEY (`AgentSystemInfoId`);
ALTER TABLE `Processors` ADD CONSTRAINT Processor_SystemInfo
	 FOREIGN KEY (AgentSystemInfoId)
	REFERENCES AgentSystemInfo (Id)
 ON DELETE Cascade ON UPDATE NO ACTION;

ALTER TABLE `UserProfiles` ADD KEY (`AgentSystemInfoId`);
ALTER TABLE `UserProfiles` ADD CONSTRAINT UserProfile_SystemInfo
	 FOREIGN KEY (AgentSystemInfoId)
	REFERENCES AgentSystemInfo (Id)
 ON DELETE Cascade ON UPDATE NO ACTION;

