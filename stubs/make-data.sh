#!/usr/bin/env bash
# Stands in for the program's installer: lays out the data folder tree the library expects
# (the real installer ships Access .mdb files; here every ".mdb" is an SQLite database built
# from data/*.sql, opened by the OleDb stand-in in stubs/OleDb).
#
# Usage: stubs/make-data.sh [root]
#   root defaults to the program's GlobalSettingsPath under Mono:
#   /usr/share/VEST/HyDraw Library Manager 2026  (CommonApplicationData + \VEST\HyDraw Library Manager 2026)
# Creates (existing .mdb files are replaced):
#   <root>/Data/HyDrawData.mdb, <root>/Data/ComponentData.mdb,
#   <root>/Data/HydraulicGenericData.mdb          (symbol library named in LibraryDetails)
#   <root>/Subsystems/MenuData/SubSystemData.mdb
#   <root>/Subsystems/Symbols/{dwg,gif,vss}, <root>/Subsystems/Symbols/001/{001dwg,001gif}
#   <root>/Migration/*.xml                        (copied from data/Migration)
#   <root>/Server/{ComponentData,HyDrawData,HydraulicGenericData,SubsystemData}.mdf: the SQL Server
#     catalogs (settings SQLComponentData, SQLHyDrawData; LibraryDetails.DatabaseName) for the
#     stand-in in stubs/OleDb/TSql.cs (appSetting SQLServerStandInFolder = <root>/Server); Yes/No
#     stored as SQL Server's bit holds it (1/0).
# Needs the sqlite3 command-line tool (Debian package sqlite3).
set -euo pipefail

root="${1:-/usr/share/VEST/HyDraw Library Manager 2026}"
data="$(cd "$(dirname "${BASH_SOURCE[0]}")/../data" && pwd)"

command -v sqlite3 >/dev/null || { echo "make-data.sh: sqlite3 not found (apt-get install sqlite3)" >&2; exit 1; }

# make_db <sql file> <target .mdb>
make_db() {
    rm -f -- "$2"
    sqlite3 -bail "$2" < "$1"
}

# make_catalog <sql file> <catalog>
make_catalog() {
    make_db "$1" "$root/Server/$2.mdf"
    sqlite3 "$root/Server/$2.mdf" "SELECT 'UPDATE [' || m.name || '] SET [' || c.name || '] = 1 WHERE [' || c.name || '] = -1;'
        FROM sqlite_master m JOIN pragma_table_info(m.name) c WHERE m.type = 'table' AND c.type = 'BOOLEAN'" | sqlite3 -bail "$root/Server/$2.mdf"
}

mkdir -p "$root/Data" "$root/Server" "$root/Subsystems/MenuData" "$root/Migration" \
         "$root/Subsystems/Symbols/dwg" "$root/Subsystems/Symbols/gif" "$root/Subsystems/Symbols/vss" \
         "$root/Subsystems/Symbols/001/001dwg" "$root/Subsystems/Symbols/001/001gif"

make_db "$data/HyDrawData.sql"    "$root/Data/HyDrawData.mdb"
make_db "$data/ComponentData.sql" "$root/Data/ComponentData.mdb"
make_db "$data/Library.sql"       "$root/Data/HydraulicGenericData.mdb"
make_db "$data/SubSystemData.sql" "$root/Subsystems/MenuData/SubSystemData.mdb"
make_catalog "$data/ComponentData.sql" ComponentData
make_catalog "$data/HyDrawData.sql"    HyDrawData
make_catalog "$data/Library.sql"       HydraulicGenericData
make_catalog "$data/SubSystemData.sql" SubsystemData

cp -f -- "$data"/Migration/*.xml "$root/Migration/"

echo "make-data.sh: data laid out under $root"
