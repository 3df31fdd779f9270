-- MariaDB schema of the AssetTracking store, as Entity Framework's MySQL provider generates it from the model.
CREATE TABLE `AntiPhishingSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`EnabledForApplications` longtext, 
	`InstalledForApplications` longtext, 
	`SupportedApplications` longtext, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `AntiPhishingSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `SpecificSoftwareEntry`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`ScanId` int NOT NULL, 
	`ProductId` int NOT NULL, 
	`Version` longtext, 
	`VendorName` longtext, 
	`Name` longtext, 
	`ExpirationDate` datetime, 
	`InstallDir` longtext, 
	`LicenseType` int NOT NULL, 
	`GuiLanguageId` int NOT NULL, 
	`UpdateUri` longtext, 
	`IsExpired` int NOT NULL, 
	`IsAuthentic` int NOT NULL, 
	`Capabilities` longtext, 
	`ComputerUid` longtext, 
	`Timestamp` datetime NOT NULL, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `SpecificSoftwareEntry` ADD PRIMARY KEY (Id);


CREATE TABLE `AntispywareSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`IsRealtimeProtectionEnabled` int NOT NULL, 
	`DefinitionFilesDirectories` longtext, 
	`DefinitionFilesSignatures` longtext, 
	`DefinitionFilesTimestamp` datetime, 
	`DefinitionFilesVersion` longtext, 
	`EngineVersion` longtext, 
	`LastFullSystemScanTime` datetime, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `AntispywareSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `AntivirusSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`IsRealtimeProtectionEnabled` int NOT NULL, 
	`DefinitionFilesDirectories` longtext, 
	`DefinitionFilesTimestamp` datetime, 
	`DefinitionFilesSignatures` longtext, 
	`DefinitionFilesVersion` longtext, 
	`EngineVersion` longtext, 
	`LastFullSystemScanTime` datetime, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `AntivirusSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `AssetTrackingInfoes`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`HostName` longtext NOT NULL, 
	`Timestamp` datetime NOT NULL, 
	`Hardware_Id` int, 
	`Software_Id` int);

ALTER TABLE `AssetTrackingInfoes` ADD PRIMARY KEY (Id);


CREATE TABLE `Hardware`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Timestamp` datetime NOT NULL, 
	`ComputerSystem_Id` int, 
	`Memory_Id` int, 
	`Motherboard_Id` int);

ALTER TABLE `Hardware` ADD PRIMARY KEY (Id);


CREATE TABLE `ComputerSystems`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Manufacturer` longtext, 
	`ModelName` longtext, 
	`ModelNumber` longtext, 
	`SerialNumber` longtext, 
	`OsInstallDate` datetime, 
	`WarrantyExpiration` datetime, 
	`FormFactor` int NOT NULL, 
	`ServiceTag` longtext, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `ComputerSystems` ADD PRIMARY KEY (Id);


CREATE TABLE `DisplayAdapters`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Name` longtext, 
	`Description` longtext, 
	`Manufacturer` longtext, 
	`InterfaceType` longtext, 
	`InstalledRam` int NOT NULL, 
	`CurrentResolution` longtext, 
	`SerialNumber` longtext, 
	`Timestamp` datetime NOT NULL, 
	`AssetTrackingHardware_Id` int);

ALTER TABLE `DisplayAdapters` ADD PRIMARY KEY (Id);


CREATE TABLE `Drives`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Name` longtext, 
	`TotalSpace` bigint NOT NULL, 
	`FreeSpace` bigint NOT NULL, 
	`FileSystem` longtext, 
	`Timestamp` datetime NOT NULL, 
	`Hardware_Id` int);

ALTER TABLE `Drives` ADD PRIMARY KEY (Id);


CREATE TABLE `NetworkCards`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`CardName` longtext, 
	`MacAddress` longtext, 
	`IpAddresses` longtext, 
	`HostName` longtext, 
	`Domain` longtext, 
	`DhcpEnabled` longtext, 
	`DhcpServer` longtext, 
	`DnsServers` longtext, 
	`Gateways` longtext, 
	`Wep` longtext, 
	`Ssid` longtext, 
	`Status` longtext, 
	`Name` longtext, 
	`Ip6` longtext, 
	`Bcast` longtext, 
	`Nmask` longtext, 
	`Vendor` longtext, 
	`Description` longtext, 
	`SerialNumber` longtext, 
	`Timestamp` datetime NOT NULL, 
	`Hardware_Id` int, 
	`AssetTrackingHardware_Id` int, 
	`AssetTrackingHardware_Id1` int, 
	`AssetTrackingHardware_Id2` int, 
	`AssetTrackingHardware_Id3` int);

ALTER TABLE `NetworkCards` ADD PRIMARY KEY (Id);


CREATE TABLE `HardwareDevices`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Name` longtext, 
	`Description` longtext, 
	`Manufacturer` longtext, 
	`ClassGuid` longtext, 
	`WhiteStatus` int NOT NULL, 
	`Vendor` longtext, 
	`SerialNumber` longtext, 
	`Timestamp` datetime NOT NULL, 
	`Hardware_Id` int);

ALTER TABLE `HardwareDevices` ADD PRIMARY KEY (Id);


CREATE TABLE `Memories`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`PhysicalMemory` int NOT NULL, 
	`FreePhysicalMemory` int NOT NULL, 
	`VirtualMemory` int NOT NULL, 
	`FreeVirtualMemory` int NOT NULL, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `Memories` ADD PRIMARY KEY (Id);


CREATE TABLE `Motherboards`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`BoardProductName` longtext, 
	`BoardManufacturer` longtext, 
	`BoardVersion` longtext, 
	`BiosName` longtext, 
	`BiosVendor` longtext, 
	`BiosVersion` longtext, 
	`BiosSerialNumber` longtext, 
	`BiosReleaseDate` datetime, 
	`SerialNumber` longtext, 
	`Description` longtext, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `Motherboards` ADD PRIMARY KEY (Id);


CREATE TABLE `AssetTrackingProcessors`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Vendor` longtext, 
	`Model` longtext, 
	`Speed` int NOT NULL, 
	`Flags` longtext, 
	`Description` longtext, 
	`Timestamp` datetime NOT NULL, 
	`Hardware_Id` int);

ALTER TABLE `AssetTrackingProcessors` ADD PRIMARY KEY (Id);


CREATE TABLE `StorageDevices`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Name` longtext, 
	`Manufacturer` longtext, 
	`Description` longtext, 
	`InterfaceType` longtext, 
	`MediaType` int NOT NULL, 
	`PartitionsCount` int NOT NULL, 
	`MountedPartitions` longtext, 
	`Size` bigint NOT NULL, 
	`SerialNumber` longtext, 
	`Timestamp` datetime NOT NULL, 
	`AssetTrackingHardware_Id` int);

ALTER TABLE `StorageDevices` ADD PRIMARY KEY (Id);


CREATE TABLE `UsbDevices`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Name` longtext, 
	`Description` longtext, 
	`Manufacturer` longtext, 
	`ClassGuid` longtext, 
	`WhiteStatus` int NOT NULL, 
	`Vendor` longtext, 
	`SerialNumber` longtext, 
	`Timestamp` datetime NOT NULL, 
	`Hardware_Id` int);

ALTER TABLE `UsbDevices` ADD PRIMARY KEY (Id);


CREATE TABLE `AssetTrackingSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Timestamp` datetime NOT NULL, 
	`SpecificSoftware_Id` int);

ALTER TABLE `AssetTrackingSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `GenericSoftware`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Name` longtext, 
	`SecurityAppType` int NOT NULL, 
	`IsRealTime` int NOT NULL, 
	`IsUpToDate` int NOT NULL, 
	`LastUpdate` datetime, 
	`IsAuthorized` int NOT NULL, 
	`Version` longtext, 
	`Publisher` longtext, 
	`UninstallString` longtext, 
	`ApprovedForSilentUninstall` int NOT NULL, 
	`SerialNumber` longtext, 
	`UserName` longtext, 
	`ProductKey` longtext, 
	`ApplicationType` int NOT NULL, 
	`Group` longtext, 
	`InstallDate` datetime, 
	`ComputerUid` longtext, 
	`AppsInstalledUid` longtext, 
	`Hash` longtext, 
	`Timestamp` datetime NOT NULL, 
	`AssetTrackingSoftware_Id` int);

ALTER TABLE `GenericSoftware` ADD PRIMARY KEY (Id);


CREATE TABLE `SpecificSoftware`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `SpecificSoftware` ADD PRIMARY KEY (Id);


CREATE TABLE `BackupClientSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `BackupClientSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `DataLossPreventionSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`IsEnabled` int NOT NULL, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `DataLossPreventionSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `DeviceAccessControlSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`ProtectedDevices` longtext, 
	`SupportedDevices` longtext, 
	`DeviceControlEnabled` int NOT NULL, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `DeviceAccessControlSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `DiskEncryptionSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`SupportedEncryptionTypes` longtext, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `DiskEncryptionSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `FirewallSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`FirewallPolicy` longtext, 
	`IsEnabled` int NOT NULL, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `FirewallSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `HealthAgentSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`IsAgentRunning` int NOT NULL, 
	`IsSystemInCompliance` int NOT NULL, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `HealthAgentSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `InstantMessengerSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`ArchivesDirectory` longtext, 
	`AccountNameOfSignedInUser` longtext, 
	`IsMessageArchivingEnabled` int NOT NULL, 
	`SupportedProtocols` longtext, 
	`IsRunning` int NOT NULL, 
	`IsConnected` int NOT NULL, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `InstantMessengerSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `P2pSoftware`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`IsRunning` int NOT NULL, 
	`SupportedNetworks` longtext, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `P2pSoftware` ADD PRIMARY KEY (Id);


CREATE TABLE `PatchManagementSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`UpdateServerType` int NOT NULL, 
	`UpdateServerPath` longtext, 
	`AgentIsEnabled` int NOT NULL, 
	`AutomaticUpdatesStatus` int NOT NULL, 
	`LastScanTime` datetime, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `PatchManagementSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `SoftwareDetail`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Category` longtext, 
	`Name` longtext, 
	`Value` longtext, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `SoftwareDetail` ADD PRIMARY KEY (Id);


CREATE TABLE `SoftwareUpdate`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`IsUpdateLatest` int NOT NULL, 
	`IsEngineLatest` int NOT NULL, 
	`DefinitionTime` datetime NOT NULL, 
	`DefinitionVersion` longtext, 
	`DefinitionSignature` longtext, 
	`EngineVersion` longtext, 
	`ProductType` int NOT NULL, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `SoftwareUpdate` ADD PRIMARY KEY (Id);


CREATE TABLE `UrlFilteringSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`IsEnabled` int NOT NULL, 
	`LastUpdateTime` datetime, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `UrlFilteringSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `VirtualMachineSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`HypervisorType` int NOT NULL, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `VirtualMachineSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `VpnClientSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`ActiveConnections` longtext, 
	`Profiles` longtext, 
	`VpnType` int NOT NULL, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `VpnClientSoftwares` ADD PRIMARY KEY (Id);


CREATE TABLE `WebBrowserSoftwares`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`ProxyMode` int NOT NULL, 
	`ProxyId` longtext, 
	`ProxyPort` longtext, 
	`IsCertCompliant` int NOT NULL, 
	`IsDefaultBrowser` int NOT NULL, 
	`IsPopupBlockerEnabled` int NOT NULL, 
	`Timestamp` datetime NOT NULL, 
	`Software_Id` int, 
	`AssetTrackingSpecificSoftware_Id` int);

ALTER TABLE `WebBrowserSoftwares` ADD PRIMARY KEY (Id);


ALTER TABLE `AntiPhishingSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `AntiPhishingSoftwares` ADD CONSTRAINT AntiPhishingSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `AntispywareSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `AntispywareSoftwares` ADD CONSTRAINT AntispywareSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `AntivirusSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `AntivirusSoftwares` ADD CONSTRAINT AntivirusSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `Hardware` ADD KEY (`ComputerSystem_Id`);
ALTER TABLE `Hardware` ADD CONSTRAINT AssetTrackingHardware_ComputerSystem
	 FOREIGN KEY (ComputerSystem_Id)
	REFERENCES ComputerSystems (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `DisplayAdapters` ADD KEY (`AssetTrackingHardware_Id`);
ALTER TABLE `DisplayAdapters` ADD CONSTRAINT AssetTrackingHardware_DisplayAdapters
	 FOREIGN KEY (AssetTrackingHardware_Id)
	REFERENCES Hardware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `Drives` ADD KEY (`Hardware_Id`);
ALTER TABLE `Drives` ADD CONSTRAINT AssetTrackingHardware_Drives
	 FOREIGN KEY (Hardware_Id)
	REFERENCES Hardware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `NetworkCards` ADD KEY (`Hardware_Id`);
ALTER TABLE `NetworkCards` ADD CONSTRAINT NetworkCard_Hardware
	 FOREIGN KEY (Hardware_Id)
	REFERENCES Hardware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `NetworkCards` ADD KEY (`AssetTrackingHardware_Id`);
ALTER TABLE `NetworkCards` ADD CONSTRAINT AssetTrackingHardware_EnumeratedSoftwareDevices
	 FOREIGN KEY (AssetTrackingHardware_Id)
	REFERENCES Hardware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `HardwareDevices` ADD KEY (`Hardware_Id`);
ALTER TABLE `HardwareDevices` ADD CONSTRAINT AssetTrackingHardware_HardwareDevices
	 FOREIGN KEY (Hardware_Id)
	REFERENCES Hardware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `Hardware` ADD KEY (`Memory_Id`);
ALTER TABLE `Hardware` ADD CONSTRAINT AssetTrackingHardware_Memory
	 FOREIGN KEY (Memory_Id)
	REFERENCES Memories (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `Hardware` ADD KEY (`Motherboard_Id`);
ALTER TABLE `Hardware` ADD CONSTRAINT AssetTrackingHardware_Motherboard
	 FOREIGN KEY (Motherboard_Id)
	REFERENCES Motherboards (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `AssetTrackingProcessors` ADD KEY (`Hardware_Id`);
ALTER TABLE `AssetTrackingProcessors` ADD CONSTRAINT AssetTrackingProcessor_Hardware
	 FOREIGN KEY (Hardware_Id)
	REFERENCES Hardware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `StorageDevices` ADD KEY (`AssetTrackingHardware_Id`);
ALTER TABLE `StorageDevices` ADD CONSTRAINT AssetTrackingHardware_StorageDevices
	 FOREIGN KEY (AssetTrackingHardware_Id)
	REFERENCES Hardware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `UsbDevices` ADD KEY (`Hardware_Id`);
ALTER TABLE `UsbDevices` ADD CONSTRAINT AssetTrackingHardware_UsbDevices
	 FOREIGN KEY (Hardware_Id)
	REFERENCES Hardware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `NetworkCards` ADD KEY (`AssetTrackingHardware_Id1`);
ALTER TABLE `NetworkCards` ADD CONSTRAINT AssetTrackingHardware_VirtualDevices
	 FOREIGN KEY (AssetTrackingHardware_Id1)
	REFERENCES Hardware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `NetworkCards` ADD KEY (`AssetTrackingHardware_Id2`);
ALTER TABLE `NetworkCards` ADD CONSTRAINT AssetTrackingHardware_WiredPhysicalDevices
	 FOREIGN KEY (AssetTrackingHardware_Id2)
	REFERENCES Hardware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `NetworkCards` ADD KEY (`AssetTrackingHardware_Id3`);
ALTER TABLE `NetworkCards` ADD CONSTRAINT AssetTrackingHardware_WirelessPhysicalDevices
	 FOREIGN KEY (AssetTrackingHardware_Id3)
	REFERENCES Hardware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `AssetTrackingInfoes` ADD KEY (`Hardware_Id`);
ALTER TABLE `AssetTrackingInfoes` ADD CONSTRAINT AssetTrackingInfo_Hardware
	 FOREIGN KEY (Hardware_Id)
	REFERENCES Hardware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `GenericSoftware` ADD KEY (`AssetTrackingSoftware_Id`);
ALTER TABLE `GenericSoftware` ADD CONSTRAINT AssetTrackingSoftware_GenericSoftware
	 FOREIGN KEY (AssetTrackingSoftware_Id)
	REFERENCES AssetTrackingSoftwares (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `AntiPhishingSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `AntiPhishingSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_AntiPhishingSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `AntispywareSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `AntispywareSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_AntispywareSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `AntivirusSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `AntivirusSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_AntivirusSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `BackupClientSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `BackupClientSoftwares` ADD CONSTRAINT BackupClientSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `BackupClientSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `BackupClientSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_BackupClientSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `DataLossPreventionSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `DataLossPreventionSoftwares` ADD CONSTRAINT DataLossPreventionSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `DataLossPreventionSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `DataLossPreventionSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_DataLossPreventionSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `DeviceAccessControlSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `DeviceAccessControlSoftwares` ADD CONSTRAINT DeviceAccessControlSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `DeviceAccessControlSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `DeviceAccessControlSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_DeviceAccessControlSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `DiskEncryptionSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `DiskEncryptionSoftwares` ADD CONSTRAINT DiskEncryptionSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `DiskEncryptionSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `DiskEncryptionSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_DiskEncryptionSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `FirewallSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `FirewallSoftwares` ADD CONSTRAINT FirewallSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `FirewallSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `FirewallSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_FirewallSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `HealthAgentSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `HealthAgentSoftwares` ADD CONSTRAINT HealthAgentSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `HealthAgentSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `HealthAgentSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_HealthAgentSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `InstantMessengerSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `InstantMessengerSoftwares` ADD CONSTRAINT InstantMessengerSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `InstantMessengerSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `InstantMessengerSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_InstantMessengerSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `P2pSoftware` ADD KEY (`Software_Id`);
ALTER TABLE `P2pSoftware` ADD CONSTRAINT P2pSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `P2pSoftware` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `P2pSoftware` ADD CONSTRAINT AssetTrackingSpecificSoftware_P2pSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `PatchManagementSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `PatchManagementSoftwares` ADD CONSTRAINT PatchManagementSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `PatchManagementSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `PatchManagementSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_PatchManagementSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `SpecificSoftwareEntry` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `SpecificSoftwareEntry` ADD CONSTRAINT AssetTrackingSpecificSoftware_Software
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `SoftwareDetail` ADD KEY (`Software_Id`);
ALTER TABLE `SoftwareDetail` ADD CONSTRAINT AssetTrackingSoftwareDetail_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `SoftwareDetail` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `SoftwareDetail` ADD CONSTRAINT AssetTrackingSpecificSoftware_SoftwareDetail
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `SoftwareUpdate` ADD KEY (`Software_Id`);
ALTER TABLE `SoftwareUpdate` ADD CONSTRAINT AssetTrackingSoftwareUpdate_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `SoftwareUpdate` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `SoftwareUpdate` ADD CONSTRAINT AssetTrackingSpecificSoftware_SoftwareUpdate
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `UrlFilteringSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `UrlFilteringSoftwares` ADD CONSTRAINT UrlFilteringSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `UrlFilteringSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `UrlFilteringSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_UrlFilteringSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `VirtualMachineSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `VirtualMachineSoftwares` ADD CONSTRAINT VirtualMachineSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `VirtualMachineSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `VirtualMachineSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_VirtualMachineSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `VpnClientSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `VpnClientSoftwares` ADD CONSTRAINT VpnClientSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `VpnClientSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `VpnClientSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_VpnClientSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `WebBrowserSoftwares` ADD KEY (`Software_Id`);
ALTER TABLE `WebBrowserSoftwares` ADD CONSTRAINT WebBrowserSoftware_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES SpecificSoftwareEntry (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `WebBrowserSoftwares` ADD KEY (`AssetTrackingSpecificSoftware_Id`);
ALTER TABLE `WebBrowserSoftwares` ADD CONSTRAINT AssetTrackingSpecificSoftware_WebBrowserSoftware
	 FOREIGN KEY (AssetTrackingSpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `AssetTrackingSoftwares` ADD KEY (`SpecificSoftware_Id`);
ALTER TABLE `AssetTrackingSoftwares` ADD CONSTRAINT AssetTrackingSoftware_SpecificSoftware
	 FOREIGN KEY (SpecificSoftware_Id)
	REFERENCES SpecificSoftware (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `AssetTrackingInfoes` ADD KEY (`Software_Id`);
ALTER TABLE `AssetTrackingInfoes` ADD CONSTRAINT AssetTrackingInfo_Software
	 FOREIGN KEY (Software_Id)
	REFERENCES AssetTrackingSoftwares (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

