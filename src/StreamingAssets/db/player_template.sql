-- The USER_TEMPLATE database: the player tables that MigrationAssistant copies into the player's player.db.
CREATE TABLE 'sPlayerStatistic' ( 'Id' INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, 'CreatedDateTime' DATETIME NOT NULL, 'LastModifiedDateTime' DATETIME NOT NULL, 'Name' TEXT NOT NULL, 'Value' INTEGER );
CREATE TABLE 'sPlayerAchievement' ( 'Id' INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, 'CreatedDateTime' DATETIME NOT NULL, 'LastModifiedDateTime' DATETIME NOT NULL, 'Name' TEXT NOT NULL, 'IsAchieved' BOOLEAN NOT NULL DEFAULT 0 );
