-- Stand-in for the process historian's SQL side: the tables and views the historian client
-- library (stubs/ElleLix.HistClient/Database) and the given SQL of the parts read, in their
-- plainest form. Identifiers are unquoted, so PostgreSQL folds them to lower case and the given
-- SQL finds them whatever case it writes.

-- One row per tag. TagType: 1 analog, 2 discrete, 3 string, 4 complex, 5 event, 7 summary.
-- SourceTag/SourceServer are set on a replicated tag and name the tag it copies.
CREATE TABLE Tag (
    TagName          varchar(256) PRIMARY KEY,
    Description      varchar(512) NOT NULL DEFAULT '',
    TagType          integer      NOT NULL,
    IOAddress        varchar(256) NOT NULL DEFAULT '',
    HierarchicalName varchar(512) NOT NULL DEFAULT '',
    SourceTag        varchar(256) NOT NULL DEFAULT '',
    SourceServer     varchar(256) NOT NULL DEFAULT ''
);

-- Engineering range and unit of analog (and analog summary) tags.
CREATE TABLE AnalogTag (
    TagName varchar(256) PRIMARY KEY REFERENCES Tag (TagName) ON DELETE CASCADE,
    MinEU   double precision NOT NULL DEFAULT 0,
    MaxEU   double precision NOT NULL DEFAULT 100,
    Unit    varchar(32)      NOT NULL DEFAULT ''
);

-- Summary tags (TagType 7) listed here are analog summaries; the others are state summaries.
CREATE TABLE AnalogSummaryTag (
    TagName varchar(256) PRIMARY KEY REFERENCES Tag (TagName) ON DELETE CASCADE
);

-- A tag (SourceTagName) replicated to another server under another name.
CREATE TABLE ReplicationTagEntity (
    SourceTagName         varchar(256) NOT NULL REFERENCES Tag (TagName) ON DELETE CASCADE,
    ReplicationServerName varchar(256) NOT NULL,
    DestinationTagName    varchar(256) NOT NULL,
    PRIMARY KEY (SourceTagName, ReplicationServerName)
);

-- Private groups: a tree under the fixed root row 'Private Groups' (GroupID 1).
CREATE TABLE PrivateGroup (
    GroupID  serial PRIMARY KEY,
    ParentID integer REFERENCES PrivateGroup (GroupID) ON DELETE CASCADE,
    Name     varchar(256) NOT NULL,
    UNIQUE (ParentID, Name)
);

CREATE TABLE PrivateGroupTag (
    GroupID integer      NOT NULL REFERENCES PrivateGroup (GroupID) ON DELETE CASCADE,
    TagName varchar(256) NOT NULL REFERENCES Tag (TagName) ON DELETE CASCADE,
    PRIMARY KEY (GroupID, TagName)
);

-- Stored values. Value holds numbers, vValue the text of string tags. Quality 0 is good.
CREATE TABLE History (
    DateTime timestamp        NOT NULL,
    TagName  varchar(256)     NOT NULL REFERENCES Tag (TagName) ON DELETE CASCADE,
    Value    double precision,
    vValue   varchar(512),
    Quality  integer          NOT NULL DEFAULT 0
);
CREATE INDEX History_TagName_DateTime ON History (TagName, DateTime);

-- Name/value settings of the historian (its version, ...).
CREATE TABLE SystemParameter (
    Name  varchar(64) PRIMARY KEY,
    Value varchar(256) NOT NULL
);

-- Alarm and event history; the two views below give it the column names the alarm grid reads.
CREATE TABLE AlarmEvent (
    ID               uuid PRIMARY KEY,
    IsAlarm          boolean       NOT NULL,
    UTCTime          timestamp     NOT NULL,
    MilliSec         integer       NOT NULL DEFAULT 0,
    TimeOAT          timestamp     NOT NULL,
    TagName          varchar(256)  NOT NULL,
    TagComment       varchar(512)  NOT NULL DEFAULT '',
    AreaName         varchar(256)  NOT NULL DEFAULT '',
    Node             varchar(64)   NOT NULL DEFAULT '',
    Provider         varchar(64)   NOT NULL DEFAULT '',
    Priority         integer       NOT NULL DEFAULT 500,
    Class            varchar(16)   NOT NULL,
    Type             varchar(16)   NOT NULL,
    State            varchar(16)   NOT NULL,
    Value            varchar(64)   NOT NULL DEFAULT '',
    LimitValue       varchar(64)   NOT NULL DEFAULT '',
    Operator         varchar(64)   NOT NULL DEFAULT '',
    OperatorDomain   varchar(64)   NOT NULL DEFAULT '',
    OperatorFullName varchar(128)  NOT NULL DEFAULT '',
    OperatorNode     varchar(64)   NOT NULL DEFAULT '',
    AlarmComment     varchar(512)  NOT NULL DEFAULT '',
    User1            numeric       NOT NULL DEFAULT 0,
    User2            numeric       NOT NULL DEFAULT 0,
    User3            varchar(128)  NOT NULL DEFAULT '',
    AlarmDuration    bigint        NOT NULL DEFAULT 0,
    UnAckDuration    bigint        NOT NULL DEFAULT 0
);
CREATE INDEX AlarmEvent_UTCTime ON AlarmEvent (UTCTime);

-- The alarm database's detailed alarm history, and the grid's view of it (made as the grid's
-- view script makes it when it is missing).
CREATE VIEW v_AlarmEventHistory AS
SELECT ID AS AlarmID, UTCTime, MilliSec, UTCTime AS TimeLCT, TimeOAT, TagName, TagComment,
       AreaName AS "group", Node, Provider, Priority, Class, Type, State, Value,
       LimitValue AS "limit", Operator, OperatorDomain, OperatorFullName, OperatorNode,
       AlarmComment, User1, User2, User3, AlarmDuration, UnAckDuration
FROM AlarmEvent;
CREATE VIEW v_NewAlarmEventHistoryInternal AS SELECT * FROM v_AlarmEventHistory;

-- The historian's event view (alarm grid over the historian's SQL interface).
CREATE VIEW Events AS
SELECT ID, IsAlarm, UTCTime AS EventTime, UTCTime AS EventTimeUtc, 0 AS EventTimeUTCOffsetMins,
       UTCTime AS ReceivedTime, TimeOAT AS Alarm_OriginationTime, Type, Priority,
       User1 AS Severity, Provider AS Provider_System, 'Historian' AS Provider_SystemVersion,
       Provider AS Provider_ApplicationName, Provider AS Provider_InstanceName,
       Node AS Provider_NodeName, AreaName AS Source_Area, AreaName AS Source_HierarchicalArea,
       TagName AS Source_ProcessVariable, TagName AS Source_Object,
       TagName AS Source_HierarchicalObject, TagName AS Source_ConditionVariable,
       '' AS Source_Units, Node AS Source_Platform, Node AS Source_Engine,
       CASE WHEN State LIKE '%ALM' THEN 'True' ELSE 'False' END AS Alarm_InAlarm,
       CASE WHEN State LIKE 'ACK%' THEN 'True' ELSE 'False' END AS Alarm_Acknowledged,
       Type AS Alarm_Condition, LimitValue AS Alarm_LimitString, State AS Alarm_State,
       'Analog' AS Alarm_TagType, Class AS Alarm_Class, 'False' AS Alarm_IsShelved,
       'False' AS Alarm_IsSilenced, '' AS Alarm_ShelveReason, 0::bigint AS Alarm_ShelveDurationMs,
       Type AS Alarm_Type, AlarmDuration AS Alarm_DurationMs, UnAckDuration AS Alarm_UnAckDurationMs,
       Value AS ValueString, '' AS PreviousValueString, Value AS CurrentValue, 'Alarm' AS InTouchType,
       AlarmComment AS Comment, Operator AS User_Account, OperatorFullName AS User_Name,
       OperatorNode AS User_NodeName, '' AS User_Agent, '' AS Verifier_Account,
       '' AS Verifier_Agent, '' AS Verifier_Name, '' AS Verifier_NodeName
FROM AlarmEvent;

-- Lets the given "IsAlarm = 0" / "IsAlarm = 1" (a bit column on SQL Server) compare a boolean.
CREATE FUNCTION bool_eq_int(boolean, integer) RETURNS boolean
    LANGUAGE sql IMMUTABLE AS 'SELECT $1 = ($2 <> 0)';
CREATE OPERATOR = (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = bool_eq_int);

-- A login that may read the alarm history but not create views in it (the alarm grid then asks
-- for a login that may create its view).
CREATE ROLE alarmviewer LOGIN PASSWORD 'alarmviewer';
GRANT SELECT ON ALL TABLES IN SCHEMA public TO alarmviewer;
