-- Rows the tests start from; loaded through the SQL Server stand-in before the library first reads keys.
delete from Subscription;
delete from UserActionLog;
delete from OldUserMigrationLog;
delete from [User];
delete from BroadBandAccount;
delete from SpKeyHistory;
delete from VnetKeyHistory;
delete from ServiceProvider;
delete from Province;

insert into Province (ProvinceID, ProvinceCode, ProvinceName, ProvinceType, InterfaceURL, InterfaceV11URL) values
	('SH', 'SH', '上海', '1', 'http://127.0.0.1:8081/sh.asmx', 'http://127.0.0.1:8081/sh11.asmx'),
	('ZJ', 'ZJ', '浙江', '0', 'http://127.0.0.1:8081/zj.asmx', 'http://127.0.0.1:8081/zj11.asmx');

insert into ServiceProvider (SPID, SPName, ProvinceID) values
	('SP000001', '浙江影视', 'ZJ'), ('SP000002', '浙江宽带', 'ZJ'), ('SP000003', '上海游戏', 'SH'), ('SP000004', '浙江新站', 'ZJ');

insert into SpKeyHistory (SPID, CommunicationKey, EffectiveDate, ExpireDate, KeyStatus) values
	('SP000001', '7C3F09A2D4E1B6587A0C2E4F6B8D1A3C5E7092B4D6F8A1C3', '2020-01-01', '2099-01-01', '0'),
	('SP000002', '5B2E8D1F4A7C0936E2B5D8A1C4F7E0923B6D9C2F5E8A1B4D', '2020-01-01', '2099-01-01', '0'),
	('SP000003', 'A1B2C3D4E5F60718293A4B5C6D7E8F90A1B2C3D4E5F60718', '2020-01-01', '2099-01-01', '0');

insert into VnetKeyHistory (SecretID, Secret, EffectiveTime) values
	('T00001', '00112233445566778899AABBCCDDEEFF0011223344556677', '2020-01-01');

insert into BroadBandAccount (BroadBandAccount, ProvinceID) values ('zjbb0001', 'ZJ'), ('zjbb0002', 'ZJ'), ('zjbb0003', 'ZJ'), ('shbb0001', 'SH');

insert into [User] (UserId, UserAccount, EncryptedPassword, NickName, UserType, AuthType, PaymentAuthType, BroadBandwidthAccount) values
	(10001, 'alice@zj.chinavnet.com', 'zv1LzYbKPW2dEGRZOHC0zU/bP+8BNrHENoTLf1iikDY=', '小丽', '00', '00', '00', null),
	(10002, 'carol@zj.chinavnet.com', 'pDVHNY9u2hox81LDiNkpDSlubI5kNu3OgdpV5xC5gvY=', '卡罗', '02', '01', '02', 'zjbb0001'),
	(10003, 'dave@zj.chinavnet.com', 'YvYz8BCl3+OyIyButOzd+yQj9g1k8L7S7X4rEkrDhss=', 'dave', '01', '00', '00', 'zjbb0002'),
	(10004, 'eve@zj.chinavnet.com', 'CA91D6A6C2740A9478F0D4F6BA794F86F1A9435E', 'eve', '00', '00', '00', null);

insert into Subscription (UserId, ServiceID, ServiceItemID, SPID, StartTime, EndTime) values
	(10001, 'SP0000010001', '01', 'SP000001', '2024-01-01 00:00:00', '2030-12-31 00:00:00'),
	(10001, 'SP0000010002', null, 'SP000001', '2024-06-01 00:00:00', '2031-06-01 00:00:00'),
	(10001, 'SP0000030001', '07', 'SP000003', '2024-01-01 00:00:00', '2030-01-01 00:00:00'),
	(10002, 'SP0000030002', '08', 'SP000003', '2025-01-01 00:00:00', '2035-01-01 00:00:00');
