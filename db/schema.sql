-- The back office database: tables, seed rows and stored procedures, in PostgreSQL's dialect (the SQL
-- Server stand-in in stubs/ runs them). Names keep the spelling the pages use.

-- Sign-in: users, companies, segments
create table tbl_master_user (user_id int primary key, user_name varchar(100), user_loginId varchar(50),
    user_password varchar(50), user_company varchar(20), user_lastsegment int, user_branchHierarchy varchar(200));
create table tbl_master_company (cmp_id serial primary key, cmp_internalId varchar(20), cmp_Name varchar(100));
create table tbl_master_segment (seg_id int primary key, seg_name varchar(50));
-- exch_internalId is the session's usersegid, exch_segmentId its ExchangeSegmentID
create table tbl_master_companyExchange (exch_internalId int primary key, exch_compId varchar(20),
    exch_segId int, exch_segmentId int);
create table tbl_master_companyDp (dp_id serial primary key, dp_companyId varchar(20), dp_dpid varchar(20));

insert into tbl_master_company (cmp_internalId, cmp_Name) values ('COR0000001', 'Sample Broking Ltd'), ('COR0000002', 'Sample Depository Ltd');
insert into tbl_master_segment values (1, 'NSE - CM'), (3, 'NSE - FO'), (5, 'MCX - COMM'), (9, 'CDSL');
insert into tbl_master_companyExchange values (1, 'COR0000001', 1, 1), (2, 'COR0000001', 3, 2), (3, 'COR0000001', 5, 18);
insert into tbl_master_companyDp (dp_companyId, dp_dpid) values ('COR0000002', '12033200');
insert into tbl_master_user values (1, 'Administrator', 'admin', 'admin123', 'COR0000001', 5, '1,2'),
    (2, 'F&O Desk', 'fodesk', 'fo123', 'COR0000001', 3, '1');

-- IFS (funds) and client information
create table master_currency (Currency_ID int primary key, Currency_Name varchar(50), Currency_AlphaCode char(5));
create table Master_IFS (IFS_ID serial primary key, IFS_Name varchar(100), IFS_Code varchar(20), IFS_DOInc timestamp,
    IFS_FaceValue numeric(18,2), IFS_Currency int, IFS_Units numeric(18,2), IFS_FundInvested numeric(18,2),
    IFS_CurrentValue numeric(18,2), IFS_NAV numeric(18,4), IFS_CreateUser int, IFS_CreateTime timestamp);
create table tbl_master_contact (cnt_id serial primary key, cnt_internalId varchar(20), cnt_UCC varchar(20),
    cnt_Name varchar(100), cnt_Company varchar(20), cnt_Address varchar(200), cnt_City varchar(50),
    cnt_Phone varchar(20), cnt_Email varchar(100), cnt_PAN varchar(10));

insert into master_currency values (1, 'Indian Rupee', ' INR '), (2, 'US Dollar', 'USD');
insert into Master_IFS (IFS_Name, IFS_Code, IFS_DOInc, IFS_FaceValue, IFS_Currency, IFS_Units, IFS_FundInvested, IFS_CurrentValue, IFS_NAV)
    values ('Growth Fund', 'GF01', '2015-04-01', 10, 1, 500000, 5000000, 6250000, 12.5),
           ('Dollar Income Fund', 'DI02', '2018-11-15', 100, 2, 20000, 2000000, 2100000, 105);
insert into tbl_master_contact (cnt_internalId, cnt_UCC, cnt_Name, cnt_Company, cnt_Address, cnt_City, cnt_Phone, cnt_Email, cnt_PAN)
    values ('CLT0000001', 'UCC001', 'Asha Mehta', 'COR0000001', '12 Park Street', 'Kolkata', '9830000001', 'asha@example.com', 'ABCPM1234K'),
           ('CLT0000002', 'UCC002', 'Ravi Kumar', 'COR0000001', '4 Marine Drive', 'Mumbai', '9820000002', 'ravi@example.com', 'BCDPK2345L');

create function PRC_IFSINSERTUPDATEFETCHDELETE(Action varchar, IFS_ID varchar = null, USERID varchar = null,
    IFS_Name varchar = null, IFS_Code varchar = null, IFS_DOInc varchar = null, IFS_FaceValue varchar = null,
    IFS_Currency varchar = null, IFS_Units varchar = null, IFS_FundInvested varchar = null,
    IFS_CurrentValue varchar = null, IFS_NAV varchar = null) returns int language plpgsql as $$
begin
    if $1 = 'InsertIFS' then
        insert into Master_IFS (IFS_Name, IFS_Code, IFS_DOInc, IFS_FaceValue, IFS_Currency, IFS_Units, IFS_FundInvested,
            IFS_CurrentValue, IFS_NAV, IFS_CreateUser, IFS_CreateTime)
        values ($4, $5, to_timestamp(nullif($6, ''), 'DD-MM-YYYY'), nullif($7, '')::numeric, nullif($8, '')::int,
            nullif($9, '')::numeric, nullif($10, '')::numeric, nullif($11, '')::numeric, nullif($12, '')::numeric,
            $3::int, localtimestamp);
    elsif $1 = 'DeleteIFS' then
        delete from Master_IFS m where m.IFS_ID = $2::int;
    end if;
    return 0;
end $$;

create function ClientInfo(WhichCall varchar, AllClientOrUCC varchar, CompanyID varchar)
    returns table (Client_Name varchar, UCC varchar, PAN varchar, Address varchar, City varchar, Phone varchar, Email varchar)
    language sql as $$
    select cnt_Name, cnt_UCC, cnt_PAN, cnt_Address, cnt_City, cnt_Phone, cnt_Email from tbl_master_contact
    where $1 = 'Contact' and cnt_Company = $3 and ($2 = 'ALL' or cnt_UCC = any (string_to_array($2, ',')))
    order by cnt_Name $$;

-- RMS fees
create table Config_RMSFee (RMSFee_ID serial primary key, RMSFee_CompanyID varchar(20), RMSFee_SegmentID int,
    RMSFee_DateFrom timestamp, RMSFee_Amount numeric(18,2), RMSFee_Slab numeric(18,2), RMSFee_SrvTax char(1),
    RMSFee_ApplicableFor varchar(10), RMSFee_ChargeGroup varchar(20), RMSFee_CreateUser int,
    RMSFee_CreateDateTime timestamp, RMSFee_ModifyUser int, RMSFee_ModifyTime timestamp);
create table Master_MainAccount (MainAccount_ID serial primary key, MainAccount_Name varchar(100),
    MainAccount_AccountCode varchar(20), MainAccount_SubLedgerType varchar(20));
create table Master_SubAccount (SubAccount_ID serial primary key, SubAccount_MainAcReferenceID varchar(20),
    SubAccount_Name varchar(100), SubAccount_Code varchar(20));
create table Master_ChargeGroup (ChargeGroup_ID serial primary key, ChargeGroup_Code varchar(20),
    ChargeGroup_Name varchar(100), ChargeGroup_Type varchar(2));

insert into Master_MainAccount (MainAccount_Name, MainAccount_AccountCode, MainAccount_SubLedgerType)
    values ('Clients Ledger', 'SYSTM00001', 'Custom'), ('RMS Fee Income', 'RMS0000001', 'None'),
           ('Brokers Ledger', 'BRK0000001', 'Brokers');
insert into Master_SubAccount (SubAccount_MainAcReferenceID, SubAccount_Name, SubAccount_Code)
    values ('SYSTM00001', 'Asha Mehta', 'CLT0000001'), ('SYSTM00001', 'Ravi Kumar', 'CLT0000002'),
           ('BRK0000001', 'Sub Broker One', 'SB0001');
insert into Master_ChargeGroup (ChargeGroup_Code, ChargeGroup_Name, ChargeGroup_Type)
    values ('CG001', 'Retail Charges', '2'), ('CG002', 'HNI Charges', '2'), ('SG001', 'Bullion Traders', '1');
insert into Config_RMSFee (RMSFee_CompanyID, RMSFee_SegmentID, RMSFee_DateFrom, RMSFee_Amount, RMSFee_Slab,
    RMSFee_SrvTax, RMSFee_ApplicableFor, RMSFee_ChargeGroup, RMSFee_CreateUser, RMSFee_CreateDateTime)
    values ('COR0000001', 3, '2026-04-01', 25, 100000, 'Y', 'C', 'CG002', 1, '2026-04-01');

create function RMSFee_Insert(RMSFee_CompanyID varchar, RMSFee_SegmentID varchar, RMSFee_ChargeGroup varchar,
    RMSFee_DateFrom timestamp, RMSFee_Slab numeric, RMSFee_Amount numeric, RMSFee_SrvTax varchar,
    RMSFee_ApplicableFor varchar, RMSFee_CreateUser varchar, RMSFee_ModifyUser int, RMSFee_CreateDateTime varchar)
    returns int language sql as $$
    insert into Config_RMSFee (RMSFee_CompanyID, RMSFee_SegmentID, RMSFee_ChargeGroup, RMSFee_DateFrom, RMSFee_Slab,
        RMSFee_Amount, RMSFee_SrvTax, RMSFee_ApplicableFor, RMSFee_CreateUser, RMSFee_CreateDateTime)
    values ($1, $2::int, $3, $4, $5, $6, $7, $8, $9::int, $11::timestamp);
    select 0 $$;

create function RMSFee_Update(RMSFee_ID int, RMSFee_CompanyID varchar, RMSFee_SegmentID varchar,
    RMSFee_ChargeGroup varchar, RMSFee_DateFrom timestamp, RMSFee_Slab numeric, RMSFee_Amount numeric,
    RMSFee_SrvTax varchar, RMSFee_ApplicableFor varchar, RMSFee_ModifyUser int, RMSFee_ModifyTime varchar)
    returns int language sql as $$
    update Config_RMSFee set RMSFee_CompanyID = $2, RMSFee_SegmentID = $3::int, RMSFee_ChargeGroup = $4,
        RMSFee_DateFrom = $5, RMSFee_Slab = $6, RMSFee_Amount = $7, RMSFee_SrvTax = $8, RMSFee_ApplicableFor = $9,
        RMSFee_ModifyUser = $10, RMSFee_ModifyTime = $11::timestamp
    where Config_RMSFee.RMSFee_ID = $1;
    select 0 $$;

-- Spread rates
create table Master_Products (Products_ID serial primary key, Products_Name varchar(100), Products_ShortName varchar(30));
create table config_spreadrates (SpreadRates_ID serial primary key, SpreadRates_Type varchar(5),
    SpreadRates_CustomerID varchar(100), SpreadRates_SegmentID varchar(10), SpreadRates_Products char(1),
    SpreadRates_ProductID int, SpreadRates_FromDate timestamp, SpreadRates_ToDate timestamp, SpreadRates_Basis char(1),
    SpreadRates_Rate numeric(18,8), SpreadRates_CreateUser int, SpreadRates_CreateDateTime timestamp);

insert into Master_Products (Products_Name, Products_ShortName) values ('Gold Mini', 'GOLDM'), ('Silver Micro', 'SILVERMIC');
insert into config_spreadrates (SpreadRates_Type, SpreadRates_CustomerID, SpreadRates_SegmentID, SpreadRates_Products,
    SpreadRates_ProductID, SpreadRates_FromDate, SpreadRates_Basis, SpreadRates_Rate, SpreadRates_CreateUser)
    values ('C', 'CLT0000001', '3', 'A', 0, '2026-01-01', 'F', 2.5, 1),
           ('C', 'CLT0000001', '3', 'S', 1, '2026-02-01', 'P', 0.05, 1),
           ('G', 'SG001', '3', 'A', 0, '2026-01-01', 'F', 1.75, 1), ('C', 'CLT0000002', '3', 'A', 0, '2026-01-01', 'F', 1, 1);

-- add/edit: 1 when the customer or group already has a rate for that segment, product and date, else 2
create function Insert_SpreadRates(CustomerGroupId varchar, SegmentId varchar, SpreadRateType varchar,
    ProductsType varchar, ProductId int, FromDate varchar, SpreadBasis varchar, SpreadRate varchar,
    SpreadRateId int, AddEdit varchar, CreateUser int) returns int language plpgsql as $$
begin
    if exists (select 1 from config_spreadrates c where c.SpreadRates_CustomerID = $1 and c.SpreadRates_SegmentID = $2
        and c.SpreadRates_ProductID = $5 and c.SpreadRates_FromDate = $6::timestamp and c.SpreadRates_ID <> $9) then
        return 1;
    end if;
    if $10 = 'add' then
        insert into config_spreadrates (SpreadRates_Type, SpreadRates_CustomerID, SpreadRates_SegmentID, SpreadRates_Products,
            SpreadRates_ProductID, SpreadRates_FromDate, SpreadRates_Basis, SpreadRates_Rate, SpreadRates_CreateUser,
            SpreadRates_CreateDateTime)
        values ($3, $1, $2, $4, $5, $6::timestamp, $7, $8::numeric, $11, localtimestamp);
    else
        update config_spreadrates c set SpreadRates_Type = $3, SpreadRates_CustomerID = $1, SpreadRates_SegmentID = $2,
            SpreadRates_Products = $4, SpreadRates_ProductID = $5, SpreadRates_FromDate = $6::timestamp,
            SpreadRates_Basis = $7, SpreadRates_Rate = $8::numeric
        where c.SpreadRates_ID = $9;
    end if;
    return 2;
end $$;

-- fetch: the rate as the edit form shows it
create function Insert_SpreadRates(SpreadRateId int, Segmentname varchar, Companyid varchar, AddEdit varchar)
    returns table (SpreadRates_Products char, ProductsName varchar, SpreadRates_Basis char, SpreadRates_Rate numeric,
        SpreadRates_FromDate timestamp, SpreadRates_ProductID int) language sql as $$
    select c.SpreadRates_Products, p.Products_Name, c.SpreadRates_Basis, c.SpreadRates_Rate, c.SpreadRates_FromDate,
        c.SpreadRates_ProductID
    from config_spreadrates c left join Master_Products p on p.Products_ID = c.SpreadRates_ProductID
    where c.SpreadRates_ID = $1 and $4 = 'fetch' $$;

-- STT (capital market) import
create table Trans_STTCM (STTCM_ID serial primary key, STTCM_Date timestamp, STTCM_CompanyID varchar(20),
    STTCM_SegmentID int, STTCM_RecordType varchar(5), STTCM_Line text, STTCM_ModifyUser int);
create table STTCM_Load (Line text);

create function SP_INSUP_STTCMCSV(Module varchar, Date timestamp, ModifyUser int, ExcSegmt int, Companyid varchar,
    FilePath varchar) returns table (STTCM_Date timestamp, STTCM_RecordType varchar, STTCM_Line text)
    language plpgsql as $$
begin
    if $1 = 'Delete_Stt_ByDate' then
        delete from Trans_STTCM t where t.STTCM_Date = $2 and t.STTCM_CompanyID = $5 and t.STTCM_SegmentID = $4;
    elsif $1 = 'InsertSTTCMDataCSV' then
        truncate STTCM_Load;
        execute format('copy STTCM_Load from %L with (format text, delimiter E''\x01'')', $6);
        insert into Trans_STTCM (STTCM_Date, STTCM_CompanyID, STTCM_SegmentID, STTCM_RecordType, STTCM_Line, STTCM_ModifyUser)
        select $2, $5, $4, split_part(l.Line, ',', 1), l.Line, $3 from STTCM_Load l where l.Line <> '';
    end if;
    return query select t.STTCM_Date, t.STTCM_RecordType, t.STTCM_Line from Trans_STTCM t
        where $1 = 'Select_Stt_ByDate' and t.STTCM_Date = $2 and t.STTCM_CompanyID = $5 and t.STTCM_SegmentID = $4;
end $$;
