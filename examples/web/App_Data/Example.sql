-- Rows for trying the example site: SP EX000001 and its key, the user demo@zj.chinavnet.com
-- (password demo-pw) with a subscription, and a VNet key. Loaded by stubs/start.
delete from Subscription where UserId = 90001;
delete from "user" where UserId = 90001;
delete from SpKeyHistory where SPID = 'EX000001';
delete from ServiceProvider where SPID = 'EX000001';

insert into ServiceProvider (SPID, SPName, ProvinceID) values ('EX000001', '示例SP', 'ZJ');
insert into SpKeyHistory (SPID, CommunicationKey, EffectiveDate, ExpireDate, KeyStatus)
	values ('EX000001', '3E8A1C5F7B2D9046E1A3C5B7D9F20486A2C4E6F8B0D1E3A5', '2020-01-01', '2099-01-01', '0');
insert into "user" (UserId, UserAccount, EncryptedPassword, NickName)
	values (90001, 'demo@zj.chinavnet.com', 'Ogz7WeU+eQYRGRfpu7AEurUpJOnbGpAaVgSdpEn26jM=', '示例用户');
insert into Subscription (UserId, ServiceID, ServiceItemID, SPID, StartTime, EndTime)
	values (90001, 'EX0000010001', '01', 'EX000001', '2024-01-01', '2034-01-01');
insert into VnetKeyHistory (SecretID, Secret, EffectiveTime)
	select 'EX0001', 'B4D6F8A0C2E41357A9C1E3F5B7D90246C8E0A2B4D6F81357', '2020-01-01'
	where not exists (select 1 from VnetKeyHistory where SecretID = 'EX0001');
