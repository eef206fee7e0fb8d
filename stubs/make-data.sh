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

mkdir -p "$root/Data" "$root/Subsystems/MenuData" "$root/Migration" \
         "$root/Subsystems/Symbols/dwg" "$root/Subsystems/Symbols/gif" "$root/Subsystems/Symbols/vss" \
         "$root/Subsystems/Symbols/001/001dwg" "$root/Subsystems/Symbols/001/001gif"

make_db "$data/HyDrawData.sql"    "$root/Data/HyDrawData.mdb"
make_db "$data/ComponentData.sql" "$root/Data/ComponentData.mdb"
make_db "$data/Library.sql"       "$root/Data/HydraulicGenericData.mdb"
make_db "$data/SubSystemData.sql" "$root/Subsystems/MenuData/SubSystemData.mdb"

cp -f -- "$data"/Migration/*.xml "$root/Migration/"

echo "make-data.sh: data laid out under $root"
