-- MariaDB schema of the EndPointControl store, as Entity Framework's MySQL provider generates it from the model.
CREATE TABLE `DeviceAccessAlerts`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`DeviceId` longtext, 
	`ComputerName` longtext, 
	`Status` int NOT NULL, 
	`AccessType` int NOT NULL, 
	`UserName` longtext, 
	`Date` datetime NOT NULL, 
	`Device` int NOT NULL, 
	`ApplicationName` longtext, 
	`Description` longtext, 
	`VendorId` longtext, 
	`Serial` longtext, 
	`FilePath` longtext, 
	`Category` longtext, 
	`SystemClass` longtext, 
	`ConnectivityPort` longtext, 
	`ProductId` longtext, 
	`ProcessId` longtext, 
	`Hide` bool, 
	`RequestedAccess` longtext, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `DeviceAccessAlerts` ADD PRIMARY KEY (Id);


CREATE TABLE `EndPointControlAlerts`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`AlertType` int NOT NULL, 
	`DeviceName` longtext, 
	`Device` int NOT NULL, 
	`UserName` longtext, 
	`FilePath` longtext, 
	`Description` longtext, 
	`SystemClass` longtext, 
	`ConnectivityPort` int NOT NULL, 
	`VendorID` longtext, 
	`ProductID` longtext, 
	`Serial` longtext, 
	`RequestAccess` longtext, 
	`Application` longtext, 
	`ProcessID` longtext, 
	`AccessMask` longtext, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `EndPointControlAlerts` ADD PRIMARY KEY (Id);


