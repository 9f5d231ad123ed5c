-- What SylaFen needs to start and show its menu on the stand-in database (see README).
-- Business rows are not seeded here: tests insert their own. Sections by part.

-- part START

-- part CORE

-- part HELPERS

-- part DN0

-- part DN1

-- part CAR

-- part SALEBUY

-- part CHULSTOCK

-- part MISC

