-- The reporting store's schema for the current model of ReportingContext (EF6 with the MySQL provider), with
-- its migration recorded as applied, so that the migrator finds nothing pending. Entity Framework compares the
-- model with the latest history row of the context, so that row carries the model (gzip, base64).
-- The C# migration InitialCreate describes an older schema and carries no model of its own.
CREATE TABLE `CustomReportConfigurations`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Timestamp` datetime NOT NULL, 
	`NextGenerationTime` datetime, 
	`LastGenerationTime` datetime, 
	`ReportOccurrence` int, 
	`OnTime` datetime, 
	`FirstOrLast` int, 
	`Discriminator` varchar(128) NOT NULL, 
	`ReportConfiguration_Id` int) DEFAULT CHARSET=utf8mb4;

ALTER TABLE `CustomReportConfigurations` ADD PRIMARY KEY (Id);


CREATE TABLE `ReportConfigurations`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Name` longtext, 
	`Description` longtext, 
	`CreatedBy` longtext, 
	`Guid` longtext, 
	`ReportTypeId` int NOT NULL, 
	`ReportDocumentType` int NOT NULL, 
	`ReportAccessType` int NOT NULL, 
	`IsAttachment` bool NOT NULL, 
	`IsFavourite` bool NOT NULL, 
	`SendNotification` bool NOT NULL, 
	`FiltersAsXml` longtext, 
	`Timestamp` datetime NOT NULL) DEFAULT CHARSET=utf8mb4;

ALTER TABLE `ReportConfigurations` ADD PRIMARY KEY (Id);


CREATE TABLE `Emails`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Address` longtext, 
	`Timestamp` datetime NOT NULL) DEFAULT CHARSET=utf8mb4;

ALTER TABLE `Emails` ADD PRIMARY KEY (Id);


CREATE TABLE `Owners`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`OwnerGuid` longtext, 
	`Timestamp` datetime NOT NULL) DEFAULT CHARSET=utf8mb4;

ALTER TABLE `Owners` ADD PRIMARY KEY (Id);


CREATE TABLE `DailySchedules`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`DayOfWeek` int NOT NULL, 
	`Time` datetime NOT NULL, 
	`Timestamp` datetime NOT NULL, 
	`ReportScheduleConfiguration_Id` int) DEFAULT CHARSET=utf8mb4;

ALTER TABLE `DailySchedules` ADD PRIMARY KEY (Id);


CREATE TABLE `GeneratedReports`(
	`Id` int NOT NULL AUTO_INCREMENT UNIQUE, 
	`Guid` longtext, 
	`DateGenerated` datetime NOT NULL, 
	`FilePath` longtext, 
	`Timestamp` datetime NOT NULL, 
	`ReportConfiguration_Id` int) DEFAULT CHARSET=utf8mb4;

ALTER TABLE `GeneratedReports` ADD PRIMARY KEY (Id);


CREATE TABLE `EmailReportConfigurations`(
	`Email_Id` int NOT NULL, 
	`ReportConfiguration_Id` int NOT NULL) DEFAULT CHARSET=utf8mb4;

ALTER TABLE `EmailReportConfigurations` ADD PRIMARY KEY (Email_Id, ReportConfiguration_Id);


CREATE TABLE `OwnerReportConfigurations`(
	`Owner_Id` int NOT NULL, 
	`ReportConfiguration_Id` int NOT NULL) DEFAULT CHARSET=utf8mb4;

ALTER TABLE `OwnerReportConfigurations` ADD PRIMARY KEY (Owner_Id, ReportConfiguration_Id);


ALTER TABLE `EmailReportConfigurations` ADD CONSTRAINT Email_ReportConfigurations_Source
	 FOREIGN KEY (Email_Id)
	REFERENCES Emails (Id)
 ON DELETE Cascade ON UPDATE NO ACTION;

ALTER TABLE `EmailReportConfigurations` ADD CONSTRAINT Email_ReportConfigurations_Target
	 FOREIGN KEY (ReportConfiguration_Id)
	REFERENCES ReportConfigurations (Id)
 ON DELETE Cascade ON UPDATE NO ACTION;

ALTER TABLE `OwnerReportConfigurations` ADD CONSTRAINT Owner_ReportConfigurations_Source
	 FOREIGN KEY (Owner_Id)
	REFERENCES Owners (Id)
 ON DELETE Cascade ON UPDATE NO ACTION;

ALTER TABLE `OwnerReportConfigurations` ADD CONSTRAINT Owner_ReportConfigurations_Target
	 FOREIGN KEY (ReportConfiguration_Id)
	REFERENCES ReportConfigurations (Id)
 ON DELETE Cascade ON UPDATE NO ACTION;

ALTER TABLE `CustomReportConfigurations` ADD KEY (`ReportConfiguration_Id`);
ALTER TABLE `CustomReportConfigurations` ADD CONSTRAINT CustomReportConfiguration_ReportConfiguration
	 FOREIGN KEY (ReportConfiguration_Id)
	REFERENCES ReportConfigurations (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `DailySchedules` ADD KEY (`ReportScheduleConfiguration_Id`);
ALTER TABLE `DailySchedules` ADD CONSTRAINT ReportScheduleConfiguration_DailySchedules
	 FOREIGN KEY (ReportScheduleConfiguration_Id)
	REFERENCES CustomReportConfigurations (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;

ALTER TABLE `GeneratedReports` ADD KEY (`ReportConfiguration_Id`);
ALTER TABLE `GeneratedReports` ADD CONSTRAINT ReportDocument_ReportConfiguration
	 FOREIGN KEY (ReportConfiguration_Id)
	REFERENCES ReportConfigurations (Id)
 ON DELETE NO ACTION ON UPDATE NO ACTION;


CREATE TABLE IF NOT EXISTS `__MigrationHistory` (
  `MigrationId` varchar(150) NOT NULL,
  `ContextKey` varchar(300) NOT NULL,
  `Model` longblob NOT NULL,
  `ProductVersion` varchar(32) NOT NULL,
  PRIMARY KEY (`MigrationId`)
) DEFAULT CHARSET=utf8mb4;

INSERT IGNORE INTO `__MigrationHistory` VALUES ('201708221220311_InitialCreate', 'LANDETRO.SEP.Core.Reporting.Dal.Context.ReportingContext', FROM_BASE64('H4sIAAAAAAAAA+1d3W7cNha+z1MIc7W7SGfsOG4Tw07heOzCaOwxMk63dwEtccZC9TMrUa6NxT7ZXuwj7SssqV+KfyIpyZ7JBgWKsUh+JM/5SB4ekif//fd/jn9+DAPnASapH0cnk/3p3sSBkRt7frQ+mWRo9cO7yc8fXh2fe+Gj81uV7YBkwwWj9GRyj9DmaDZL3XsYgnQa+m4Sp/EKTd04nAEvnr3Z23s/29+fQQwx+fDKcY4/ZxHyQ0h+47/O4siFG5SB4Cr2YJAWn3HCMod0rkEI0w1w4cnk0+n1/Pz282K6PL+ZnsUJnH6GmzhBuLHTOQjwpwjBRzRxTgMf4LYtYbCaOCCKYgQQbvnRlxQuURJH6+UGfwDB7dMG4nwrEKSw7NFRk123c3tvSOdmTcEKys1SFIeGgPsHpbRmbHErmU8qeWKJnmO5oyfS6VyqJ5OzvIZCiFh4K3+dJWVVbOVHZ0FCSmpoQQb62uko+rqm2N40/++1c5YFKEvgSQQzlJAcN9ld4Lu/wqfb+A8YnURZEFBdxJ3ESfTf+MtNEm9ggp4+w1XZ70tv4sxapWZMsboQVaLo/mWEDt5MnGtcMbgLYM0eSlRLhLv2C4wg7jf0bgBCMIkIBswVwNbNVHWLx0aKQLipapxjFPJRUGkb6Bo8+Ou8CQykUMOfYZD/Su/9TTFW5Kr7KkS4SHDmOFARSVTw6zLOEhe3/ja2KX0LkjVErb4fzxpqq/g+MNO/c9yW4+T/VWV4RsaymThX4PETjNbo/mSCf2J2+Y/Qq76UDfgS+XhxwoVQknH0Z+qYw9RN/E2h5HGrOksgkcLHp7Er+iXzvbHrKOhK6ugmhAbQPHazEJOCANVNJ5ONKNmmglPXhWkqgacTzcAv01OEgHtPGlcBf4zxfAUic6gL8IDnPB/BnkhLGHnXMfJXvgtoYlvCXfgBHrbpafp7GIxNqxGWtYs4+RMk3m0sXMzOQ+AHohUkpVcuea56oamWKUXWakUzWo8Xf+LZMxW2PU/qbLs8F9d2RVZB23XX01wifVbQHOD7mqm1Zp56XoLnsh0cp2IejzFkWctSY3Rb0D4fTH1onwN8p70W7XNZPYfd85LE7z3fs8TXWBqs90/EMeNlARx4HyWEHW2QOB9BCilzUe4KUe5j4CMqmY2zFmQxJA+D+AmkAyOWxobrZkkCI1dkJdOJZuCLQZp44ScpWiSk763WzcFTekbM5sQH9qNwjteAp4pd4vGnYOBXtngzHvVLcePToGiP8dpC6jNCW0DfFy6thQuTd7H6O4R/sJSuvpqNkSHGmeUSZ7Y8VDv6/itChfSdcFqEew4jiRCmbmD/aT+AuJP334Zlp1hYKiJ3udG7c0sWEmURkwUkC6XjuXCiXaYXAVg3h2Z2Y5wYXwIHoHqgk0LW5t6XyINJ8IRx6NHYUvYVDO9gUvb9xltNnN9AkOHfeywtWjnPH10Y1Hn3OTkXIu2SMu2oHFzGDfg2STjxHwDxiGpJuahSImY28/IeJGR6KjO/sdQJbRYPrpMGfIt0cg0fiGdDSyOLXC5a+sjNR4k62LzENqIyHygzX8URuseWKQK5sOpSb3VKnUceXebQmCXt7cmADKGBt4kdMVqShUSLHrgPmuwgGqdzd/MDRh5d4MBGc5UVrq+25VOKYNhY8K+dMHXjJPDvGg281dXA3U8/gUP38Mf99wdv4d679+baWGaRRwlBrQ1MeU9bIbcZTD0DhXhRO796zN7eZ0kru3qwXiQ+nflQPfEDLHQ6+4/d1DhN09j1c13Txxpib1yrajyBOPou6WYPWB6bXGGK+BtMCmyInUz+xnZMC70+52FdOoyNqarreEaJQCkYhZtS0nQdl2XT9NKxri0YnQOwZxGM2cUZSW8sL9Ho+DD1RWp3F8dMynvTKWsm6wrawFEn6aCN047tncQD3tFL22YIhMw49oYhscZeVdkZvX2r7AKIAUcN9rwjEbPYPZP7psCP6tWnNsvqi6icMfElhaU9kZauC6aPBBcbWa15hT0Ravbu3QOflWEbX3zixOFbINd3M/LFSwRaroJqmOqOBFe6XCrUpVnXPYfCjCMdYVW0k8upYXQbj6JSA6o68qYKdB+QM75LI9uk7qlAbzMb4Gr4UcDiLjLO1LaIuqWnOjflpadpvpgaMFQnK7rKhaZhsowtNMNbvrwc7a2dAewdSjri2VEuezvbZmx1mJw98rqwNIj6mkQ9tGBh+VC1sRIZRPhq/7xM6NqWkq2txDGPWnu65KtlHQ1F7eo4oTaIqqTjWfGKp/j7eCZ+7HN8BTYbbDY1b3/KD86yePhz9sPS/PFLWGDM3JR/A1M3tK4IxQlYQyYV14ybmd9OmAME7gBxEJ15IZeNs/zEhkRVm8K449RamRhVWfK7ulZMfi9Wf9F8FyWft//KVNto4AJLhdAoFxDkRn0383OwpQsCkAhORs/iIAsjydmqqjB1pEdjUJ85qOMZ0ydG1DNO1ga60FWBav+4azoQXX6iwUTp2uCie1A0uChdG5w/3qGh+VRt4IWgpQvT1rVuQ9FIrQQRHCaB5+c7+tL9qXRX0NBznzyWCf0IYI5t6+DR5/sWDR1OJ4rN+vNppEpuFiWdFUtv6zTULNlTxS83LwJuJgRGE0Dr5VqLE3SCNhz1Oo0Goz5rQxVXjGiU4ovhzFs9LuNn3SrFELB9R4WHbacbgtNXM3hoOlUbuP24rMW0VooBIPXErI1HJWjD8e/MaEw+1WBto1+ctRc3OmV7DUG7mZN1q40waRb+VONpUlxslImxfsFEI9QfvzWVl77AETRd+L6NNS0uNoqmqUc7LVO4+fytabvL19Zf6+2zCmPtq4uPwgLqlk3Limk+G7GAJ8C3RyPWzzeacV0fUlna1dLyozCpt93J3Ftv07GVZGLKlLfXGTOm/Lqz1Gx7edv8VB1XWposEjShnaLnaWfk230AyolXi8EFroDHRL51I/o0r/TT2zVP5Pg3aSzr7jeliups1tLm0aRKnteKKt2nvXa6KHB7U6X78Hg3qWJ4Ij2g51Bcga23UKAyqzPnl9HiAO3vNUgM29o4Vi9T8oyrvsFtLJO+9DU5wR/0yIhDNzH6Bco2vwjQh6nienoz1vx+wbbRVVMww9BWffeh7/ZCb35VbimkKta54rBFM6n+xY9t42NfHnLXQ5gc9W6m+FD/WV0PKS9ndMaH5S5rFFkmDhbBg++RixpXT8t/kHAGCEzzn2eBnzvaqxxXIPJXeNtVPNKZHE4PmWiy2xPZdZamHu24NQnv2lLf2A/ffSLgzqftPSMZeBgW5S6hmwS6fhGoeM8UVh7PpRtf4yG6PLjLIPD8xQVKAUZIi+EbJ4jxYt4u5lC8gIkeQOLeg6QVOGD/zTu7QDn8ZEc1lrvPfxl58PFk8s8c4si5/F04r196r51FgqeXI2fP+Zeyz31C2e78qC7OyQv8IMaKzB9RmDGEj/pqicQFdbXEocNyWEK0z8aFg6dfQFZrMD74qgWUKNTqXRwHA8RZtYGRBVm1wRJFWLUkwSBLnllkz52fUJiYmbsgef6Udiclz4Vt3AXZy90lO6kDLgKZxdxsZge+oOne5TqxseJkaCNZc0IHyE4yb4CBL4w0NgxV2LhjLzk17fg2ROtUVovC8tNUPq+mW6pjCDQ1mom2KicT5rYquadNMoiW5QehY2m5qdFMtlW5b1bLJnFvRJ5p9iV4d4ibfdazv4jmMIAIOqdu4UU9A6kLPE6sxI2tqlp6dEG3RpipI+YEJiNMyBIIAlwwRQnwubs2N4kfuf4GBC1hcD58jUWb9LRGYxLmcIO3peQ+Vke/NSpWXFypq2nLv0MO+jFGzC67cK9a5SrW0O7/B/0sOfFiZNQ+axubmmZ3f9iQDt1xrMagn3Rh5lrzXPST3E0fmHCaN7wMTZCXpNhOzn7bR7+XmP36kHFrZr9BItgNQFN11DTF29lB4uDtCuUMXkJvMecMbrY9Dx/U5GOChdmF47MkWS+F96Jax7MjGb0MLvc9D83s4xqOOJ8xft8e0RF3Zebqen20NdMVc2WtWia5eECMZkXxG4U0aXwy3bNUcY/tZOLdxZgjhZ9Hmp0L28Q2Sq852g2xaULpHuIqLb+LqhHGIxTHi5SHixQBC2P2qUNJdkeSFFWkDl0m1lIz/iUKajKIqqwPUIrMenrR44c8q1R7NkyR7x7EOtZukSw31yLDsJ119DaT6J3im7+8h5V7t8/NgjquKZ1Xdeorvr0EVEWfMxKQ8D5311LNXTFX9XGLhKcRdNQkumknu1qzJhUrQCGgrnGpfog3ooDk7DJ9PTceu15WeNsS/3VgoXbaWh1P+fqK1eSd1jhxXIeVgGrvK31iNowQnz8e62AsFJttoldOuqLSDq7KPZPBe58sIhdS8j/mMPXXdXHy/ieCLr3pqXNcRqu42oe1m1LlYM65ryACHt4QnSbIXwEX4WRyLZj+15XOwzvoXUaLDG0yhLsKw7uAjjxGtm+K2vPQsa32Hi/yS95p/9bjFvrk6s4i+pj5QfPPhl3wJ+kSBLIrbN51LBExudfNP0JzHUd6OKXc6o3sLQw3AcZKF9ESPECLln1J4Se4Bu5T9cBJitGpgJa8j+c+WCcgTAuApvCHV5ivXvj44X8XP4T4XowAAA=='), '6.4.4');
