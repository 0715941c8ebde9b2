-- The database the SSO library calls, in PostgreSQL (reached through the SQL Server stand-in,
-- stubs/SqlServer). Tables and procedures live in schema dbo. A stored procedure is a function
-- of the same name: its IN arguments are the procedure's input parameters, its OUT and INOUT
-- arguments the output parameters; a set-returning function gives the procedure's result set and
-- a function returning int gives its return value.
create schema if not exists dbo;
set search_path = dbo, public;
do $$ begin execute 'alter database ' || quote_ident(current_database()) || ' set search_path = dbo, public'; end $$;

create or replace function getdate() returns timestamp language sql as $$ select localtimestamp $$;

-- ------------------------------------------------------------------------------------ tables
create table Province (
	ProvinceID		varchar(2) primary key,
	ProvinceCode	varchar(10) not null,
	ProvinceName	varchar(50) not null,
	ProvinceType	varchar(2) not null default '1',
	InterfaceURL	varchar(256),
	InterfaceV11URL	varchar(256)
);

create table ServiceProvider (
	SPID		varchar(8) primary key,
	SPName		varchar(100) not null default '',
	ProvinceID	varchar(2) not null default 'ZJ'
);

-- KeyStatus: '1' written, not yet in use; '0' the SP's current key; '2' expired
create table SpKeyHistory (
	SequenceID			serial primary key,
	SPID				varchar(8) not null,
	CommunicationKey	varchar(48) not null,
	EffectiveDate		timestamp,
	ExpireDate			timestamp,
	KeyStatus			char(1) not null default '1'
);

-- VNet keys shared by the center's servers; the newest effective, unexpired one is current
create table VnetKeyHistory (
	KeyNo			serial primary key,
	SecretID		char(6) not null unique,
	Secret			varchar(48) not null,
	SenderID		varchar(2),
	UpdateType		varchar(2),
	GenerateTime	timestamp not null default getdate(),
	EffectiveTime	timestamp not null default getdate(),
	ExpireTime		timestamp
);
create sequence VnetKeySecretID;

create table UserType (
	UserType	varchar(2) primary key,
	TypeName	varchar(50) not null
);
insert into UserType values ('00', '普通用户'), ('01', '宽带用户'), ('02', '宽带绑定用户');

create table "user" (
	UserId					serial primary key,
	UserAccount				varchar(65) not null unique,
	EncryptedPassword		varchar(50) not null,
	NickName				varchar(20) not null default '',
	UserType				varchar(2) not null default '00' references UserType,
	AuthType				varchar(2) not null default '00',
	PaymentAuthType			varchar(2) not null default '00',
	BroadBandwidthAccount	varchar(40)
);

create table BroadBandAccount (
	BroadBandAccount	varchar(40) primary key,
	ProvinceID			varchar(2) not null default 'ZJ'
);

-- a user's subscriptions; ServiceID starts with the SP's 8-character SPID
create table Subscription (
	UserId			int not null references "user",
	ServiceID		varchar(20) not null,
	ServiceItemID	varchar(20),
	SPID			varchar(8) not null references ServiceProvider,
	StartTime		timestamp not null,
	EndTime			timestamp not null,
	check (left(ServiceID, 8) = SPID)
);

create table OldUserMigrationLog (
	UserId			int not null,
	MigrationDate	timestamp not null
);

create table UserActionLog (
	UserID		char(11),
	ActionCode	char(3),
	Description	varchar(500),
	LogTime		timestamp
);

-- ------------------------------------------------------------------------------------ users
create function Up_sso_GetUserInfoWithAuthentication(UserAccount varchar, EncryptedPassword varchar,
	out UserID varchar, out NickName varchar, out Result int, out "desc" varchar)
language plpgsql as $$
declare u record;
begin
	select * into u from "user" x where x.UserAccount = $1;
	if not found then
		Result := -1; "desc" := '用户不存在';
	elsif u.EncryptedPassword <> $2 then
		Result := -2; "desc" := '密码错误';
	else
		UserID := u.UserId; NickName := u.NickName; Result := 0; "desc" := '认证成功';
	end if;
end $$;

-- called with the account (UserID comes back) or with the UserID (the account comes back)
create function Up_sso_GetUserInfoWithoutAuthentication(inout UserAccount varchar default null,
	inout UserID varchar default null, EncryptedPassword varchar default null,
	out NickName varchar, out Result int, out "desc" varchar)
language plpgsql as $$
declare u record;
begin
	if coalesce($1, '') <> '' then
		select * into u from "user" x where x.UserAccount = $1;
	else
		select * into u from "user" x where x.UserId::varchar = $2;
	end if;
	if not found then
		UserAccount := null; UserID := null; Result := -1; "desc" := '用户不存在';
	else
		UserAccount := u.UserAccount; UserID := u.UserId; NickName := u.NickName;
		Result := 0; "desc" := '成功';
	end if;
end $$;

create function Up_sso_GetUserInfoWithBroadBandAccountext(BroadBandAccount varchar,
	out UserID varchar, out UserAccount varchar, out EncryptedPwd varchar, out NickName varchar,
	out AuthType varchar, out PaymentAuthType varchar, out Result int, out "desc" varchar)
language plpgsql as $$
declare u record;
begin
	select * into u from "user" x where x.BroadBandwidthAccount = $1;
	if not found then
		Result := -1; "desc" := '宽带帐号没有对应的用户';
	else
		UserID := u.UserId; UserAccount := u.UserAccount; EncryptedPwd := u.EncryptedPassword;
		NickName := u.NickName; AuthType := u.AuthType; PaymentAuthType := u.PaymentAuthType;
		Result := 0; "desc" := '成功';
	end if;
end $$;

create function Up_sso_GetUserInfoWithBroadBandAccount(BroadBandAccount varchar,
	out UserID varchar, out UserAccount varchar, out EncryptedPwd varchar, out NickName varchar,
	out Result int, out "desc" varchar)
language sql as $$
	select x.UserID, x.UserAccount, x.EncryptedPwd, x.NickName, x.Result, x."desc"
	from Up_sso_GetUserInfoWithBroadBandAccountext($1) x
$$;

create function Up_sso_GetUserType(UserAccount varchar, out UserType varchar, out Result int, out "desc" varchar)
language plpgsql as $$
begin
	select x.UserType, t.TypeName into UserType, "desc"
	from "user" x join UserType t on t.UserType = x.UserType where x.UserAccount = $1;
	if not found then
		Result := -1; "desc" := '用户不存在';
	else
		Result := 0;
	end if;
end $$;

create function Up_sso_GetUserTypeByUserID(UserID varchar, out UserType varchar)
language sql as $$ select x.UserType from "user" x where x.UserId::varchar = $1 $$;

-- Result 1: the account is one of ZJ's broadband accounts
create function Up_sso_IsZJBandAccount(UserAccount varchar, out Result int, out "desc" varchar)
language sql as $$
	select case when b.BroadBandAccount is null then 0 else 1 end,
		case when b.BroadBandAccount is null then '不是浙江宽带帐号' else '浙江宽带帐号' end
	from (select 1) one left join BroadBandAccount b on b.BroadBandAccount = $1 and b.ProvinceID = 'ZJ'
$$;

-- Result 1: the broadband account is already bound to a user
create function Up_sso_IsEngrossBandAccount(UserAccount varchar, out Result int, out "desc" varchar)
language sql as $$
	select case when n = 0 then 0 else 1 end, case when n = 0 then '宽带帐号未被占用' else '宽带帐号已被占用' end
	from (select count(*) n from "user" x where x.BroadBandwidthAccount = $1) c
$$;

-- ------------------------------------------------------------------------------------ profiles
create function up_sso_GetProfileDataByUserIDandSPID(UserID varchar, SPID varchar)
returns table ("ServiceID" varchar, "ServiceItemID" varchar, "UserID" varchar, "SPID" varchar,
	"ProvinceID" varchar, "StartTime" timestamp, "EndTime" timestamp)
language sql as $$
	select s.ServiceID, s.ServiceItemID, s.UserId::varchar, s.SPID, p.ProvinceID, s.StartTime, s.EndTime
	from Subscription s join ServiceProvider p on p.SPID = s.SPID
	where s.UserId::varchar = $1 and s.SPID = $2
	order by s.ServiceID
$$;

-- the user's subscriptions to the SPs of the sender's province
create function up_sso_GetProfileDataByUserIDandSenderID(UserID varchar, SenderID varchar)
returns table ("ServiceID" varchar, "ServiceItemID" varchar, "UserID" varchar, "SPID" varchar,
	"ProvinceID" varchar, "StartTime" timestamp, "EndTime" timestamp)
language sql as $$
	select s.ServiceID, s.ServiceItemID, s.UserId::varchar, s.SPID, p.ProvinceID, s.StartTime, s.EndTime
	from Subscription s join ServiceProvider p on p.SPID = s.SPID
	where s.UserId::varchar = $1 and p.ProvinceID = $2
	order by s.ServiceID
$$;

-- ------------------------------------------------------------------------------------ VNet keys
create function up_sso_ReadVnetKEYfromDB(out vnetkey varchar, out NewSecretID char(6))
language sql as $$
	select k.Secret, k.SecretID from VnetKeyHistory k
	where k.EffectiveTime <= getdate() and (k.ExpireTime is null or k.ExpireTime > getdate())
	order by k.KeyNo desc limit 1
$$;

-- the key that was current before the current one, while it has not expired
create function up_sso_ReadOldVnetKEYfromDB(out vnetkey varchar, out NewSecretID char(6))
language sql as $$
	select k.Secret, k.SecretID from VnetKeyHistory k
	where k.ExpireTime > getdate() and k.EffectiveTime <= getdate()
		and k.SecretID <> coalesce((select c.NewSecretID from up_sso_ReadVnetKEYfromDB() c), '')
	order by k.KeyNo desc limit 1
$$;

create function up_sso_ReplaceVnetKEYtoDB(SenderID varchar, "timestamp" timestamp, NewSecretID varchar,
	NewSecret varchar, UpdateType varchar, OldSecretExpireTime timestamp)
returns void language sql as $$
	update VnetKeyHistory set ExpireTime = $6
	where SecretID = (select c.NewSecretID from up_sso_ReadVnetKEYfromDB() c);
	insert into VnetKeyHistory (SecretID, Secret, SenderID, UpdateType, GenerateTime, EffectiveTime)
	values ($3, $4, $1, $5, $2, getdate());
$$;

create function up_sso_WriteVnetKEYtoDB(vnetkey varchar, GenerateTime timestamp, EffectiveTime timestamp, ExpireTime timestamp)
returns void language sql as $$
	insert into VnetKeyHistory (SecretID, Secret, GenerateTime, EffectiveTime, ExpireTime)
	values (lpad(nextval('VnetKeySecretID')::text, 6, '0'), $1, $2, $3, $4);
$$;

-- ------------------------------------------------------------------------------------ SP keys
create function up_sso_WriteSPKEYtoDB(CommunicationKey varchar, EffectiveDate timestamp, ExpireDate timestamp, spid varchar)
returns void language sql as $$
	insert into SpKeyHistory (SPID, CommunicationKey, EffectiveDate, ExpireDate, KeyStatus)
	values ($4, $1, $2, $3, '1');
$$;

-- flag '0': the key is now the SP's key (its former key expires); '1': no such key
create function up_sso_ActiveSPKEY(spid varchar, CommunicationKEY varchar, out flag char(1))
language plpgsql as $$
begin
	if not exists (select 1 from SpKeyHistory k where k.SPID = $1 and k.CommunicationKey = $2 and k.KeyStatus <> '2') then
		flag := '1';
		return;
	end if;
	update SpKeyHistory k set KeyStatus = '2' where k.SPID = $1 and k.KeyStatus = '0' and k.CommunicationKey <> $2;
	update SpKeyHistory k set KeyStatus = '0' where k.SPID = $1 and k.CommunicationKey = $2;
	flag := '0';
end $$;

create function up_sso_ExpireSPKEY(SequenceID int)
returns void language sql as $$ update SpKeyHistory set KeyStatus = '2' where SequenceID = $1 $$;

-- return value 1: the SP is one of ZJ's
create function up_sso_MatchingSPID(SPID varchar) returns int
language sql as $$ select count(*)::int from ServiceProvider p where p.SPID = $1 and p.ProvinceID = 'ZJ' $$;

-- ------------------------------------------------------------------------------------ provinces
create function up_sso_GetProvinceDataV11()
returns table ("ProvinceID" varchar, "ProvinceCode" varchar, "ProvinceName" varchar, "ProvinceType" varchar,
	"InterfaceURL" varchar, "InterfaceV11URL" varchar)
language sql as $$
	select p.ProvinceID, p.ProvinceCode, p.ProvinceName, p.ProvinceType, p.InterfaceURL, p.InterfaceV11URL
	from Province p order by p.ProvinceID
$$;

create function up_spp_getpartprovince(provinceID varchar)
returns table ("ProvinceID" varchar, "ProvinceCode" varchar, "ProvinceName" varchar, "ProvinceType" varchar,
	"InterfaceURL" varchar, "InterfaceV11URL" varchar)
language sql as $$ select * from up_sso_GetProvinceDataV11() p where p."ProvinceID" = $1 $$;
