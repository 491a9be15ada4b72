CREATE TABLE IF NOT EXISTS store (
    storeid serial PRIMARY KEY,
    storename text NOT NULL,
    enterprisename text NOT NULL
);
