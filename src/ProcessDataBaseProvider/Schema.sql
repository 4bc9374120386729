CREATE TABLE IF NOT EXISTS WF_PROCESS (
    "Code" TEXT NOT NULL,
    "Version" INTEGER NOT NULL,
    "Deployed" INTEGER NOT NULL DEFAULT 0,
    "Definition" TEXT NOT NULL,
    PRIMARY KEY ("Code", "Version")
);

CREATE TABLE IF NOT EXISTS WF_TASK (
    "ID" TEXT PRIMARY KEY,
    "FlowID" TEXT,
    "ParentID" TEXT,
    "PreviousID" TEXT,
    "UserTask" INTEGER,
    "Type" TEXT,
    "Kind" TEXT,
    "Status" TEXT,
    "ProcessCode" TEXT,
    "ProcessName" TEXT,
    "ProcessVersion" INTEGER,
    "UnitCode" TEXT,
    "UnitName" TEXT,
    "Trigger" TEXT,
    "Entity" TEXT,
    "Data" TEXT,
    "Topics" TEXT,
    "Remark" TEXT,
    "Result" TEXT,
    "CreatorFullID" TEXT,
    "CreatorFullName" TEXT,
    "ExecutorFullID" TEXT,
    "ExecutorFullName" TEXT,
    "Opened" INTEGER,
    "TimedOut" INTEGER,
    "HurryCount" INTEGER,
    "CreateTime" TEXT,
    "FinishTime" TEXT
);

CREATE INDEX IF NOT EXISTS WF_TASK_FLOW ON WF_TASK ("FlowID");
