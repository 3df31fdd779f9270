#!/usr/bin/env bash
# The directory that stands in for Active Directory: Debian's slapd (OpenLDAP) on 127.0.0.1,
# with the AD attributes and classes of ldap/ad.ldif and the users and groups of ldap/sep.ldif.
# Installs slapd where missing, writes its configuration and database under bin/ldap of the work
# tree on the first run, starts it when it does not answer, and loads the entries.
# `scripts/ldap.sh stop` stops the slapd it started.
# Settings (environment): SEP_LDAP_HOST, SEP_LDAP_PORT, SEP_LDAP_ADMIN_PASSWORD, SEP_LDAP_DIR.
set -euo pipefail

ROOT="$(cd "$(dirname "$0")/.." && pwd)"
LDAP_HOST="${SEP_LDAP_HOST:-127.0.0.1}"
LDAP_PORT="${SEP_LDAP_PORT:-3890}"
SUFFIX="dc=sep,dc=test"
ADMIN_PASSWORD="${SEP_LDAP_ADMIN_PASSWORD:-secret}"
DIR="${SEP_LDAP_DIR:-$ROOT/bin/ldap}"
URL="ldap://$LDAP_HOST:$LDAP_PORT"

if [ "${1:-}" = "stop" ]; then
    [ -f "$DIR/slapd.pid" ] && kill "$(cat "$DIR/slapd.pid")" 2>/dev/null || true
    exit 0
fi

if [ ! -x /usr/sbin/slapd ] || ! command -v ldapadd >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq --no-install-recommends slapd ldap-utils >/dev/null
fi
PATH="$PATH:/usr/sbin"

answers() { ldapsearch -x -H "$URL" -b "" -s base namingContexts >/dev/null 2>&1; }
answers && exit 0

if [ ! -d "$DIR/slapd.d" ]; then
    mkdir -p "$DIR/slapd.d" "$DIR/data"
    cat > "$DIR/config.ldif" <<CONFIG
dn: cn=config
objectClass: olcGlobal
cn: config
olcPidFile: $DIR/slapd.pid
olcArgsFile: $DIR/slapd.args
# The services bind as their process, which a domain knows; here that is an anonymous bind from
# 127.0.0.1, which the access rules below let write.
olcAllows: update_anon

dn: cn=module{0},cn=config
objectClass: olcModuleList
cn: module{0}
olcModulePath: /usr/lib/ldap
olcModuleLoad: back_mdb
olcModuleLoad: memberof

dn: cn=schema,cn=config
objectClass: olcSchemaConfig
cn: schema

include: file:///etc/ldap/schema/core.ldif
include: file:///etc/ldap/schema/cosine.ldif
include: file:///etc/ldap/schema/inetorgperson.ldif
include: file://$ROOT/scripts/ldap/ad.ldif

dn: olcDatabase={-1}frontend,cn=config
objectClass: olcDatabaseConfig
objectClass: olcFrontendConfig
olcDatabase: {-1}frontend
olcDefaultSearchBase: $SUFFIX

dn: olcDatabase={0}config,cn=config
objectClass: olcDatabaseConfig
olcDatabase: {0}config
olcAccess: {0}to * by dn.exact=gidNumber=0+uidNumber=0,cn=peercred,cn=external,cn=auth manage by * none

dn: olcDatabase={1}mdb,cn=config
objectClass: olcDatabaseConfig
objectClass: olcMdbConfig
olcDatabase: {1}mdb
olcSuffix: $SUFFIX
olcRootDN: cn=admin,$SUFFIX
olcRootPW: $ADMIN_PASSWORD
olcDbDirectory: $DIR/data
olcDbIndex: objectClass eq
olcDbIndex: sAMAccountName,userPrincipalName,cn,displayName eq,sub
olcAccess: {0}to attrs=userPassword by peername.ip=127.0.0.1 =wx by anonymous auth by self write by * none
olcAccess: {1}to * by peername.ip=127.0.0.1 write by * read

dn: olcOverlay={0}memberof,olcDatabase={1}mdb,cn=config
objectClass: olcConfig
objectClass: olcMemberOf
objectClass: olcOverlayConfig
olcOverlay: {0}memberof
olcMemberOfGroupOC: group
olcMemberOfMemberAD: member
olcMemberOfMemberOfAD: memberOf
olcMemberOfRefInt: TRUE
CONFIG
    slapadd -n0 -F "$DIR/slapd.d" -l "$DIR/config.ldif" >/dev/null
    LOAD=1
fi

setsid slapd -h "$URL/" -F "$DIR/slapd.d" </dev/null >/dev/null 2>&1
for _ in $(seq 1 50); do
    answers && break
    sleep 0.2
done
answers

# The entries go in over LDAP, so that the memberof overlay writes memberOf for each member.
if [ "${LOAD:-0}" = 1 ]; then
    ldapadd -x -H "$URL" -D "cn=admin,$SUFFIX" -w "$ADMIN_PASSWORD" -f "$ROOT/scripts/ldap/sep.ldif" >/dev/null
fi
