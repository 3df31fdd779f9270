#!/usr/bin/env bash
# Builds the plug-in host (058_MLSvc) with its plug-ins and starts it in console mode under Mono.
# The host loads the plug-ins listed in 058_MLSvc/Settings/ASettings.xml; Enter stops them.
set -e
cd "$(dirname "$0")"

dotnet build 058_MLSvc/ML.Svc.csproj -nologo -v q

# ---- Services the plug-ins need (MariaDB, the LDAP directory, the SMTP listener, the stand-in
# ---- agent) and the web console, all on 127.0.0.1: start each one here, before the host, and stop it in
# ---- stop_services, which runs when the host has exited.
mkdir -p bin
bash scripts/mariadb.sh
bash scripts/ldap.sh
python3 scripts/smtp_listener.py --host 127.0.0.1 --port "${SEP_SMTP_PORT:-2525}" --out bin/received-mail >/dev/null &
SMTP_PID=$!
# The maker's message and update servers (stubs/VendorDownloads, served as static files on
# 127.0.0.1:${SEP_DOWNLOADS_PORT:-8799}, the port of CustomMessagesCallHomeURL and LANGuardUrl in the
# host's App.config).
python3 -m http.server "${SEP_DOWNLOADS_PORT:-8799}" --bind 127.0.0.1 --directory stubs/VendorDownloads >bin/vendor-downloads.log 2>&1 &
DOWNLOADS_PID=$!
# The maker's call-home and log-collector servers (stubs/UploadReceiver, on
# 127.0.0.1:${SEP_CALLHOME_PORT:-8790}, the port of CallHomeURL in the host's App.config and of the
# troubleshooter's upload Url), each upload kept as a file in bin/uploads.
python3 stubs/UploadReceiver/upload_receiver.py --host 127.0.0.1 --port "${SEP_CALLHOME_PORT:-8790}" --out bin/uploads >bin/upload-receiver.log 2>&1 &
RECEIVER_PID=$!
# The stand-in agent (stubs/Agent) polls the controller endpoint that the controller manager opens
# (Settings/PlatformSettings.xml, port 8095; its ServerUrl in StandInAgent.exe.config), retrying
# until the host is up.
dotnet build stubs/Agent/Agent.csproj -nologo -v q
mono stubs/Agent/bin/Debug/StandInAgent.exe </dev/null >bin/standin-agent.log 2>&1 &
AGENT_PID=$!
# The web console (LANDETRO.SEP.UI.Web) served by the IIS stand-in (stubs/WebHost) on
# 127.0.0.1:${SEP_WEB_PORT:-8080}; its gateway reaches the host's services once the host is up.
dotnet build LANDETRO.SEP.UI.Web/LANDETRO.SEP.UI.Web.csproj -nologo -v q
dotnet build stubs/WebHost/WebHost.csproj -nologo -v q
mono stubs/WebHost/bin/Debug/WebHost.exe LANDETRO.SEP.UI.Web "http://127.0.0.1:${SEP_WEB_PORT:-8080}/" </dev/null >bin/web-console.log 2>&1 &
WEB_PID=$!
ROOT="$(pwd)"
stop_services() {
    kill "$SMTP_PID" 2>/dev/null || true
    kill "$DOWNLOADS_PID" 2>/dev/null || true
    kill "$RECEIVER_PID" 2>/dev/null || true
    kill "$AGENT_PID" 2>/dev/null || true
    kill "$WEB_PID" 2>/dev/null || true
    bash "$ROOT/scripts/ldap.sh" stop
}
trap stop_services EXIT
# ---- end of services

# The platform-updates check's native update engine (stubs/UpdaterAPI) reads its updates and keeps
# its state in these folders.
export UPDATERAPI_UPDATES_DIR="$ROOT/bin/updates" UPDATERAPI_STATE_DIR="$ROOT/bin/updater-state"
mkdir -p "$UPDATERAPI_UPDATES_DIR" "$UPDATERAPI_STATE_DIR"
cd 058_MLSvc/bin/Debug
mono ML.Svc.exe
