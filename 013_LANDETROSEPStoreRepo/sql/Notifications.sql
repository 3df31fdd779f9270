-- MariaDB schema of the Notifications store, as Entity Framework's MySQL provider generates it from the model.
CREATE TABLE `NotificationDetails`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`OwnerGuid` longtext, 
	`IsRead` bool NOT NULL, 
	`IsDeleted` bool NOT NULL, 
	`Language` int NOT NULL, 
	`Text` longtext, 
	`NotificationId` int NOT NULL, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `NotificationDetails` ADD PRIMARY KEY (Id);


CREATE TABLE `Notifications`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Guid` longtext, 
	`Type` int NOT NULL, 
	`Category` int NOT NULL, 
	`Source` int NOT NULL, 
	`Reason` int NOT NULL, 
	`Date` datetime NOT NULL, 
	`DeviceGroupGuid` longtext, 
	`DeviceName` longtext, 
	`Timestamp` datetime NOT NULL);

ALTER TABLE `Notifications` ADD PRIMARY KEY (Id);


ALTER TABLE `NotificationDetails` ADD KEY (`NotificationId`);
ALTER TABLE `NotificationDetails` ADD CONSTRAINT NotificationDetails_Notification
	 FOREIGN KEY (NotificationId)
	REFERENCES Notifications (Id)
 ON DELETE Cascade ON UPDATE NO ACTION;

