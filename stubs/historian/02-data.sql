-- Sample data of the historian stand-in: tags of each type for two plant areas, a replicated tag,
-- a private group, and history values and alarms over the last three days, generated here.

INSERT INTO SystemParameter (Name, Value) VALUES ('HistorianVersion', '20.1.000'), ('HistorianPartner', 'HISTORIAN2');

INSERT INTO Tag (TagName, Description, TagType, IOAddress, HierarchicalName) VALUES
    ('Reactor1.Temp',      'Reactor 1 temperature',      1, '\\PLC1\Reactor1\TT101',  'Plant.Area1.Reactor1.Temp'),
    ('Reactor1.Pressure',  'Reactor 1 pressure',         1, '\\PLC1\Reactor1\PT101',  'Plant.Area1.Reactor1.Pressure'),
    ('Reactor1.Level',     'Reactor 1 level',            1, '\\PLC1\Reactor1\LT101',  'Plant.Area1.Reactor1.Level'),
    ('Reactor2.Temp',      'Reactor 2 temperature',      1, '\\PLC2\Reactor2\TT201',  'Plant.Area2.Reactor2.Temp'),
    ('Reactor2.Pressure',  'Reactor 2 pressure',         1, '\\PLC2\Reactor2\PT201',  'Plant.Area2.Reactor2.Pressure'),
    ('Pump1.Running',      'Pump 1 running',             2, '\\PLC1\Pump1\RUN',       'Plant.Area1.Pump1.Running'),
    ('Pump2.Running',      'Pump 2 running',             2, '\\PLC2\Pump2\RUN',       'Plant.Area2.Pump2.Running'),
    ('Valve1.Open',        'Valve 1 open',               2, '\\PLC1\Valve1\ZSO',      'Plant.Area1.Valve1.Open'),
    ('Batch.Recipe',       'Current batch recipe',       3, '\\PLC1\Batch\RECIPE',    'Plant.Area1.Batch.Recipe'),
    ('Batch.Operator',     'Operator of the batch',      3, '\\PLC1\Batch\OPERATOR',  'Plant.Area1.Batch.Operator'),
    ('Area1.Complex',      'Area 1 structured value',    4, '',                       'Plant.Area1.Complex'),
    ('SysEvent.Shift',     'Shift change event',         5, '',                       'Plant.SysEvent.Shift'),
    ('Reactor1.Temp.Summary',   'Reactor 1 temperature, hourly summary', 7, '', 'Plant.Area1.Reactor1.Temp.Summary'),
    ('Pump1.Running.Summary',   'Pump 1 running, state summary',         7, '', 'Plant.Area1.Pump1.Running.Summary');

-- A replicated tag: the copy of Reactor1.Temp that HISTORIAN1 sends to REPLICA1.
INSERT INTO Tag (TagName, Description, TagType, IOAddress, HierarchicalName, SourceTag, SourceServer) VALUES
    ('HISTORIAN1.Reactor1.Temp', 'Reactor 1 temperature (replicated)', 1, '', 'Replica.Area1.Reactor1.Temp',
     'Reactor1.Temp', 'HISTORIAN1');
INSERT INTO ReplicationTagEntity (SourceTagName, ReplicationServerName, DestinationTagName) VALUES
    ('Reactor1.Temp', 'REPLICA1', 'HISTORIAN1.Reactor1.Temp');

INSERT INTO AnalogTag (TagName, MinEU, MaxEU, Unit) VALUES
    ('Reactor1.Temp', 0, 200, 'degC'),
    ('Reactor1.Pressure', 0, 10, 'bar'),
    ('Reactor1.Level', 0, 100, '%'),
    ('Reactor2.Temp', 0, 200, 'degC'),
    ('Reactor2.Pressure', 0, 10, 'bar'),
    ('Reactor1.Temp.Summary', 0, 200, 'degC'),
    ('HISTORIAN1.Reactor1.Temp', 0, 200, 'degC');
INSERT INTO AnalogSummaryTag (TagName) VALUES ('Reactor1.Temp.Summary');

INSERT INTO PrivateGroup (GroupID, ParentID, Name) VALUES (1, NULL, 'Private Groups'), (2, 1, 'Reactors');
SELECT setval('privategroup_groupid_seq', 2);
INSERT INTO PrivateGroupTag (GroupID, TagName) VALUES
    (2, 'Reactor1.Temp'), (2, 'Reactor2.Temp'), (2, 'Pump1.Running');

-- History: analog values every minute over three days up to the current minute, discrete values
-- every 10 minutes (changing every 30 minutes) up to the current time, string values every hour up
-- to the current hour.
INSERT INTO History (DateTime, TagName, Value, Quality)
SELECT ts, t.TagName,
       round((a.MinEU + (a.MaxEU - a.MinEU) * (0.5 + 0.4 * sin(extract(epoch FROM ts) / 3600.0 + t.k)))::numeric, 3),
       0
FROM generate_series(date_trunc('minute', localtimestamp) - interval '3 days',
                     date_trunc('minute', localtimestamp), interval '1 minute') AS ts,
     (VALUES ('Reactor1.Temp', 0), ('Reactor1.Pressure', 1), ('Reactor1.Level', 2),
             ('Reactor2.Temp', 3), ('Reactor2.Pressure', 4), ('HISTORIAN1.Reactor1.Temp', 0)) AS t (TagName, k)
     JOIN AnalogTag a ON a.TagName = t.TagName;

INSERT INTO History (DateTime, TagName, Value, Quality)
SELECT ts, t.TagName, ((extract(epoch FROM ts)::bigint / 1800 + t.k) % 2), 0
FROM generate_series(date_trunc('hour', localtimestamp) - interval '3 days',
                     localtimestamp, interval '10 minutes') AS ts,
     (VALUES ('Pump1.Running', 0), ('Pump2.Running', 1), ('Valve1.Open', 0)) AS t (TagName, k);

INSERT INTO History (DateTime, TagName, vValue, Quality)
SELECT ts, 'Batch.Recipe', 'Recipe-' || (extract(epoch FROM ts)::bigint / 3600 % 5), 0
FROM generate_series(date_trunc('hour', localtimestamp) - interval '3 days',
                     date_trunc('hour', localtimestamp), interval '1 hour') AS ts;

-- Alarms and events over the same three days (UTC): a high alarm on Reactor1.Temp every two hours
-- (raised, then acknowledged), a high-high alarm on Reactor2.Pressure every three hours and a
-- shift-change event every eight hours.
INSERT INTO AlarmEvent (ID, IsAlarm, UTCTime, MilliSec, TimeOAT, TagName, TagComment, AreaName, Node,
                        Provider, Priority, Class, Type, State, Value, LimitValue, Operator,
                        OperatorDomain, OperatorFullName, OperatorNode, AlarmComment, User1,
                        AlarmDuration, UnAckDuration)
SELECT md5('alm' || ts || s.state)::uuid, true, ts + s.delay, 0, ts, 'Reactor1.Temp',
       'Reactor 1 temperature', 'Area1', 'NODE1', 'Galaxy', 300, 'VALUE', 'HI', s.state, '182.5',
       '180', s.operator, s.domain, s.fullname, s.opnode, 'High temperature', 300,
       extract(epoch FROM s.delay)::bigint * 1000, extract(epoch FROM s.delay)::bigint * 1000
FROM generate_series(date_trunc('hour', now() AT TIME ZONE 'UTC') - interval '3 days',
                     date_trunc('hour', now() AT TIME ZONE 'UTC'), interval '2 hours') AS ts,
     (VALUES ('UNACK_ALM', interval '0', '', '', '', ''),
             ('ACK_ALM', interval '5 minutes', 'operator1', 'PLANT', 'Operator One', 'NODE1')) AS s (state, delay, operator, domain, fullname, opnode);

-- A high-high pressure alarm on Reactor2.Pressure every three hours, returning to normal unacknowledged.
INSERT INTO AlarmEvent (ID, IsAlarm, UTCTime, MilliSec, TimeOAT, TagName, TagComment, AreaName, Node,
                        Provider, Priority, Class, Type, State, Value, LimitValue, AlarmComment, User1,
                        AlarmDuration, UnAckDuration)
SELECT md5('hihi' || ts || s.state)::uuid, true, ts + s.delay, 0, ts, 'Reactor2.Pressure',
       'Reactor 2 pressure', 'Area2', 'NODE2', 'Galaxy', 100, 'VALUE', 'HIHI', s.state, s.value, '9.5',
       'Pressure high high', 100, extract(epoch FROM s.delay)::bigint * 1000, extract(epoch FROM s.delay)::bigint * 1000
FROM generate_series(date_trunc('hour', now() AT TIME ZONE 'UTC') - interval '3 days' + interval '30 minutes',
                     now() AT TIME ZONE 'UTC' - interval '15 minutes', interval '3 hours') AS ts,
     (VALUES ('UNACK_ALM', interval '0', '9.8'), ('UNACK_RTN', interval '10 minutes', '9.1')) AS s (state, delay, value);

INSERT INTO AlarmEvent (ID, IsAlarm, UTCTime, MilliSec, TimeOAT, TagName, TagComment, AreaName, Node,
                        Provider, Priority, Class, Type, State, Value, AlarmComment, User1)
SELECT md5('evt' || ts)::uuid, false, ts, 0, ts, 'SysEvent.Shift', 'Shift change', 'Area1', 'NODE1',
       'Galaxy', 999, 'EVENT', 'SYS', 'UNACK', 'Shift', 'Shift change', 999
FROM generate_series(date_trunc('hour', now() AT TIME ZONE 'UTC') - interval '3 days',
                     date_trunc('hour', now() AT TIME ZONE 'UTC'), interval '8 hours') AS ts;
