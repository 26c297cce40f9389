-- Made in a new database file by the report service's replacement.
-- GABEW: the bookings of a dye order position; GABBS '13' marks the booking whose date is the actual end date.
CREATE TABLE GABEW (
    GABAUFKRS  TEXT,
    GABAUFLFD  TEXT,
    GABAUFPOS  TEXT,
    GABBS      TEXT,
    GABBUCHDAT INTEGER
);
