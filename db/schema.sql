-- SylaFen database schema for the SQL Server stand-in (stubs/SqlClient): one plain CREATE TABLE
-- per table the code reads or writes, with the columns the code names. Sections by part (shared/PARTS.md),
-- each table once, in the section of the part that first needed it.

-- part START

-- part CORE

-- part HELPERS

-- part DN0

-- part DN1

-- part CAR

-- part SALEBUY

-- part CHULSTOCK

-- part MISC

