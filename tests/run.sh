#!/usr/bin/env bash
# Installs and starts MariaDB and PostgreSQL, makes the sample database weaver on each, runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."

if [ ! -x /etc/init.d/mariadb ] || [ ! -x /etc/init.d/postgresql ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server postgresql
fi
service mariadb start
service postgresql start

TABLES="CREATE TABLE customers (id INT, name VARCHAR(40), joined DATE, balance DECIMAL(10,2));
CREATE TABLE orders (id INT, customer_id INT, item VARCHAR(40), ordered DATE, price DECIMAL(10,2));"

mariadb -e "DROP DATABASE IF EXISTS weaver; CREATE DATABASE weaver;
CREATE OR REPLACE USER weaver@localhost IDENTIFIED BY 'weaver'; GRANT ALL ON weaver.* TO weaver@localhost;"
mariadb weaver -e "$TABLES"

su postgres -c "psql -q" <<'SQL'
DROP DATABASE IF EXISTS weaver; DROP ROLE IF EXISTS weaver;
CREATE ROLE weaver LOGIN PASSWORD 'weaver'; CREATE DATABASE weaver OWNER weaver;
SQL
PGPASSWORD=weaver psql -q -h localhost -U weaver -d weaver -c "$TABLES"

dotnet test tests
