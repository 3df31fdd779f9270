#!/usr/bin/env bash
# MariaDB for the stores: installs Debian's mariadb-server where missing, starts it on 127.0.0.1 when
# it is not running, and creates the stores' database and user that the connection strings name.
# The MySql.Data 6.9 connector that the EF6 provider needs opens connections only when the server
# runs with old_mode UTF8_IS_UTF8MB3,NO_NULL_COLLATION_IDS.
# Settings (environment): SEP_DB_HOST, SEP_DB_PORT, SEP_DB_NAME, SEP_DB_USER, SEP_DB_PASSWORD.
set -euo pipefail

DB_HOST="${SEP_DB_HOST:-127.0.0.1}"
DB_PORT="${SEP_DB_PORT:-3306}"
DB_NAME="${SEP_DB_NAME:-dbo}"
DB_USER="${SEP_DB_USER:-sep}"
DB_PASSWORD="${SEP_DB_PASSWORD:-sep}"
OLD_MODE="UTF8_IS_UTF8MB3,NO_NULL_COLLATION_IDS"

if ! command -v mariadbd >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi

sql() { mariadb --protocol=socket -uroot "$@"; }

if ! mariadb-admin --protocol=tcp -h"$DB_HOST" -P"$DB_PORT" ping >/dev/null 2>&1 \
    && ! mariadb-admin --protocol=socket -uroot ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld
    chown mysql:mysql /run/mysqld
    if [ ! -d /var/lib/mysql/mysql ]; then
        mariadb-install-db --user=mysql --datadir=/var/lib/mysql >/dev/null
    fi
    setsid mariadbd --user=mysql --bind-address="$DB_HOST" --port="$DB_PORT" \
        --old-mode="$OLD_MODE" </dev/null >/var/log/sep-mariadb.log 2>&1 &
    for _ in $(seq 1 60); do
        mariadb-admin --protocol=socket -uroot ping >/dev/null 2>&1 && break
        sleep 0.5
    done
fi

# A server started elsewhere gets the mode too.
sql -e "SET GLOBAL old_mode='$OLD_MODE';"
sql -e "CREATE DATABASE IF NOT EXISTS \`$DB_NAME\`;
CREATE USER IF NOT EXISTS '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASSWORD';
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASSWORD';
GRANT ALL PRIVILEGES ON \`$DB_NAME\`.* TO '$DB_USER'@'127.0.0.1';
GRANT ALL PRIVILEGES ON \`$DB_NAME\`.* TO '$DB_USER'@'localhost';"

# The stores' schema, with every migration of 013 recorded as applied (see the README: the
# migrations' own SQL is T-SQL). Loaded once, into a database without a migration history.
SCHEMA_DIR="$(cd "$(dirname "$0")/.." && pwd)/013_LANDETROSEPStoreRepo/sql"
if [ -z "$(sql -N -e "SHOW TABLES FROM \`$DB_NAME\` LIKE '__MigrationHistory';")" ]; then
    cat "$SCHEMA_DIR"/*.sql | sql "$DB_NAME"
fi
# The function the EF provider for MySQL calls for DbFunctions.TruncateTime (the antivirus summaries).
sql "$DB_NAME" -e "CREATE FUNCTION IF NOT EXISTS TruncateTime(value DATETIME) RETURNS DATE DETERMINISTIC RETURN DATE(value);"

# The report store's schema (028), loaded once in the same way.
REPORTING_SQL="$(cd "$(dirname "$0")/.." && pwd)/028_LANDETROSEPCoreReportingDal/sql/Reporting.sql"
if [ -z "$(sql -N -e "SHOW TABLES FROM \`$DB_NAME\` LIKE 'ReportConfigurations';")" ]; then
    sql "$DB_NAME" < "$REPORTING_SQL"
fi
