#!/usr/bin/env bash
# Starts Program: builds the solution, lays out the site folder (Global.asax, Web.config, bin/,
# confusedModules/<Module>/), then starts the SQL Server and licence-server stand-ins and the host
# that stands in for IIS. The API answers on http://127.0.0.1:$PORT/ (default 8080).
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-8080}; SQL_PORT=${SQL_PORT:-14330}; LICENCE_PORT=${LICENCE_PORT:-14331}
SECRET=${SECRET:-$(head -c 30 /dev/urandom | base64 | tr '+/' '-_')}
SITE=${SITE:-$PWD/site}
export MONO_IOMAP=all
[ "${NO_BUILD:-}" = 1 ] || dotnet build Program.sln -c Release
out() { echo "$1/bin/Release"; }

rm -rf "$SITE"; mkdir -p "$SITE/bin"
cp BudgetModule/site/Global.asax "$SITE/"
sed -e "s/@SQL_PORT@/$SQL_PORT/g" -e "s/@LICENCE_PORT@/$LICENCE_PORT/g" -e "s/@SECRET@/$SECRET/g" \
  BudgetModule/site/Web.config > "$SITE/Web.config"
cp "$(out BudgetModule)"/*.dll "$SITE/bin/"
module() { local name=$1 dir=$2; shift 2; mkdir -p "$SITE/confusedModules/$name"
  for f in "$@"; do cp "$(out "$dir")/$f" "$SITE/confusedModules/$name/"; cp -n "$(out "$dir")/$f" "$SITE/bin/"; done; }
module Diagnostics DiagnosticsBLL Diagnostics.BLL.dll
module TaskModule TaskModuleAPI TaskModule.API.dll TaskModule.BLL.dll
module ReportModule ReportModuleApiApi ReportModuleApi.Api.dll ReportContracts.dll DevExpress.Stub.dll DocumentFormat.OpenXml.dll
module ReportModule ReportModuleApiMEF ReportModuleApi.MEF.dll
module DimensionBackEnd DimensionBackEnd DimensionBackEnd.dll
module WorkflowManagement WorkflowManagementBLL WorkflowManagement.BLL.dll
module EvolutionLibrary EvolutionLibrary720Factories EvolutionLibrary.Contracts.dll EvolutionLibrary.700.Services.dll EvolutionLibrary.720.Factories.dll Pastel.Evolution.dll
ln -s bin "$SITE/Bin"

pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
mono "$(out stubs/SqlServer)/SqlServer.exe" "$SQL_PORT" & pids+=($!)
mono "$(out stubs/LicenseServer)/LicenseServer.exe" "$LICENCE_PORT" & pids+=($!)
sleep 1
echo "Program: http://127.0.0.1:$PORT/ (site $SITE)"
mono "$(out stubs/Host)/Host.exe" "$PORT" "$SITE"
