CREATE TABLE IF NOT EXISTS "Configurations" (
    "Id" TEXT NOT NULL PRIMARY KEY,
    "Driver" TEXT NULL,
    "ActionId" TEXT NULL,
    "ActionConfig" TEXT NULL,
    "Properties" TEXT NULL,
    "AutoRead" INTEGER NOT NULL DEFAULT 0
);
