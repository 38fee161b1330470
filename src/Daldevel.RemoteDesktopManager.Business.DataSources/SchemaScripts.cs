using System.Collections.Generic;
using Daldevel.DatabaseUpgrade;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	internal static class SchemaScripts
	{
		private const string Version1 = @"
CREATE TABLE IF NOT EXISTS DatabaseInfo (Version INT NOT NULL, UpgradeRetry INT NULL);
CREATE TABLE IF NOT EXISTS {0}Connection (
	ID VARCHAR(36) NOT NULL PRIMARY KEY,
	RepositoryID VARCHAR(36) NULL,
	VaultID VARCHAR(36) NULL,
	GroupID VARCHAR(36) NULL,
	ConnectionTypeID INT NOT NULL DEFAULT 0,
	Technology INT NULL,
	Name VARCHAR(255) NULL,
	GroupName VARCHAR(1024) NULL,
	Description TEXT NULL,
	Data LONGTEXT NULL,
	SecurityGroupID VARCHAR(36) NULL,
	MetaInformation TEXT NULL,
	CreationDate DATETIME NULL,
	UpdateDate DATETIME NULL,
	UpdatedBy VARCHAR(255) NULL,
	LastUpdatedBy VARCHAR(255) NULL,
	PermissionChanged VARCHAR(36) NULL);
CREATE TABLE IF NOT EXISTS {0}ConnectionVersion (MaxVersion BIGINT NOT NULL);
INSERT INTO {0}ConnectionVersion (MaxVersion) VALUES (1);
CREATE TABLE IF NOT EXISTS {0}ConnectionHistoryVersion (MaxVersion BIGINT NOT NULL);
INSERT INTO {0}ConnectionHistoryVersion (MaxVersion) VALUES (1);
CREATE TABLE IF NOT EXISTS {0}ConnectionHistory (
	HistoryID VARCHAR(36) NULL,
	ID VARCHAR(36) NOT NULL,
	VHTechnology INT NULL,
	IsDeleted INT NOT NULL DEFAULT 0,
	UpdateTime DATETIME NULL,
	WindowsUser VARCHAR(255) NULL,
	DataSourceUser VARCHAR(255) NULL,
	Data LONGTEXT NULL);
CREATE TABLE IF NOT EXISTS {0}ConnectionCachedInfo (
	ConnectionID VARCHAR(36) NOT NULL,
	ConnectionIndex INT NOT NULL DEFAULT 0,
	EncryptedDataInfo LONGTEXT NULL,
	SecurityGroupID VARCHAR(36) NULL);
CREATE TABLE IF NOT EXISTS {0}DataBlob (
	ID VARCHAR(36) NOT NULL,
	CacheName VARCHAR(255) NOT NULL,
	DataBlock LONGTEXT NULL,
	Cache VARCHAR(255) NULL,
	CacheStatus INT NULL,
	LicenseDetails TEXT NULL);
CREATE TABLE IF NOT EXISTS {0}DataSourceSettingHistory (
	ID INT NOT NULL,
	ModifiedDate DATETIME NULL,
	ModifiedUserName VARCHAR(255) NULL,
	ModifiedLoggedUserName VARCHAR(255) NULL,
	Data LONGTEXT NULL,
	EventProcessed INT NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS {0}UserRoamingSettings (
	UserInfoID VARCHAR(36) NOT NULL,
	SettingType INT NOT NULL,
	CacheID VARCHAR(255) NULL,
	Data LONGTEXT NULL);
CREATE TABLE IF NOT EXISTS {0}Todo (
	ID VARCHAR(36) NOT NULL PRIMARY KEY,
	ConnectionID VARCHAR(36) NULL,
	DueDate DATETIME NULL,
	Name VARCHAR(255) NULL,
	Priority INT NULL,
	Data LONGTEXT NULL,
	UserInfoID VARCHAR(36) NULL,
	SecurityGroup VARCHAR(36) NULL,
	ClosedDate DATETIME NULL,
	IsPrivate INT NULL,
	CustomField1 TEXT NULL,
	CustomField2 TEXT NULL,
	CustomField3 TEXT NULL,
	Comment TEXT NULL,
	Status INT NULL,
	AssignedToUserID VARCHAR(36) NULL,
	CreationDate DATETIME NULL,
	CreatedByUserName VARCHAR(255) NULL,
	CreatedByLoggedUserName VARCHAR(255) NULL,
	ModifiedDate DATETIME NULL,
	ModifiedUsername VARCHAR(255) NULL,
	ModifiedLoggedUserName VARCHAR(255) NULL);
CREATE TABLE IF NOT EXISTS {0}ConnectionState (
	ID VARCHAR(36) NOT NULL PRIMARY KEY,
	ConnectionID VARCHAR(36) NOT NULL,
	RepositoryID VARCHAR(36) NULL,
	UserInfoID VARCHAR(36) NULL,
	Type INT NOT NULL,
	Comment TEXT NULL,
	ExpirationDate DATETIME NULL,
	MachineName VARCHAR(255) NULL,
	CreationDate DATETIME NULL,
	CreationUserName VARCHAR(255) NULL,
	CreationLoggedUserName VARCHAR(255) NULL);
CREATE TABLE IF NOT EXISTS {0}_permission (id VARCHAR(36) NOT NULL, type INT NOT NULL)";

		private const string Version2 = @"
CREATE TABLE IF NOT EXISTS UserConfigurationInformation (
	LoggedUserName VARCHAR(255) NULL,
	WindowsUserName VARCHAR(255) NULL,
	DataSourceName VARCHAR(255) NULL,
	RepositoryID VARCHAR(36) NULL,
	SettingType INT NOT NULL,
	SettingValue TEXT NULL)";

		private const string Version3 = @"
CREATE TABLE IF NOT EXISTS {0}Attachment (
	ID VARCHAR(36) NOT NULL PRIMARY KEY,
	ConnectionID VARCHAR(36) NOT NULL,
	Title VARCHAR(255) NULL,
	Filename VARCHAR(1024) NULL,
	IsPrivate INT NOT NULL DEFAULT 0,
	Size INT NULL,
	CreationDate DATETIME NULL,
	Data LONGBLOB NULL)";

		/// <summary>The upgrade actions of the data source, with its table prefix.</summary>
		public static IEnumerable<DatabaseUpgradeAction> For(DatabaseConnectionDataSource dataSource)
		{
			yield return new DatabaseUpgradeAction(1, Version1.Replace("{0}", dataSource.SQLTablePrefix));
			yield return new DatabaseUpgradeAction(2, Version2);
			yield return new DatabaseUpgradeAction(3, Version3.Replace("{0}", dataSource.SQLTablePrefix));
		}
	}
}
