-- Stand-in for SQL Server: the sample database, made anew in PostgreSQL, with the T-SQL that
-- BralaTix uses. Run as the postgres superuser: psql -v ON_ERROR_STOP=1 -f setup.sql
DROP DATABASE IF EXISTS bralatix;
DROP ROLE IF EXISTS bralatix;
DROP ROLE IF EXISTS raporty;
-- The login of the parameters files, and the application role that sp_setapprole switches to.
CREATE ROLE bralatix LOGIN PASSWORD 'bralatix';
CREATE ROLE raporty LOGIN PASSWORD 'raporty';
CREATE DATABASE bralatix;
-- dbo comes before pg_catalog, so that its count(*) and + are found first.
ALTER DATABASE bralatix SET search_path = dbo, pg_catalog, public;
\connect bralatix
CREATE SCHEMA dbo;
GRANT USAGE ON SCHEMA dbo TO bralatix, raporty;

-- T-SQL: count(*) gives an int, + joins text, space(n) gives n spaces.
CREATE FUNCTION dbo.int_inc(integer) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT $1 + 1';
CREATE AGGREGATE dbo.count(*) (SFUNC = dbo.int_inc, STYPE = integer, INITCOND = 0);
CREATE FUNCTION dbo.text_plus(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1 || $2';
CREATE OPERATOR dbo.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = dbo.text_plus);
CREATE FUNCTION dbo.space(integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT repeat('' '', $1)';

CREATE TABLE dbo.firma (nazwa1 varchar(60), nazwa2 varchar(60));
INSERT INTO dbo.firma VALUES ('Przedsiębiorstwo Handlowe   ', 'Brala sp. z o.o.  ');

CREATE TABLE dbo.etapyprodukcji (symbetapu varchar(10) PRIMARY KEY, nazwa varchar(60));
INSERT INTO dbo.etapyprodukcji VALUES ('CIE', 'Cięcie'), ('SZY', 'Szycie'), ('PAK', 'Pakowanie'), ('XXX', 'Etap do usunięcia');

-- Readable only by the application role.
CREATE TABLE dbo.sejf (obiekt varchar(30), klasa varchar(20), wartosc varchar(100));
INSERT INTO dbo.sejf VALUES ('WALUTA', 'PARAMETR', 'PLN'), ('KONTO', 'PARAMETR', 'C''13100'), ('MIEJSCA', 'PARAMETR', '2');

GRANT SELECT, INSERT, UPDATE, DELETE ON dbo.firma, dbo.etapyprodukcji TO bralatix, raporty;
REVOKE ALL ON dbo.sejf FROM PUBLIC;
GRANT SELECT ON dbo.sejf TO raporty;
