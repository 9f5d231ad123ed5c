-- SylaFen database procedures for the SQL Server stand-in (stubs/SqlClient): the production database's own
-- stored procedures that the program EXECs, in their plainest working form. Each is
--   CREATE PROCEDURE name @p1 TYPE, @p2 TYPE, ...
--   AS
--   statement; statement; ...            (T-SQL the stand-in rewrites as it does the program's own commands)
--   GO
-- The EXEC's arguments bind to the parameters in order; a body may EXEC another procedure of this file.

-- customer summaries (WJ320/CAR320), customer and slip stamps (WJ030, WJ120/CAR120)



-- daily stock (WJ310/CAR310)



-- tax summaries (WJ324/WJ325/WJ350 and CAR) and moves of summary rows from one code to another



