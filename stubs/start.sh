#!/usr/bin/env bash
# Starts the updater against stand-ins on this machine: the config server (Python's http.server on 127.0.0.1:8765,
# serving stubs/i2infoapi/), the trading client and its installer (stubs/Client.cs), and the installer's
# registration of the client's key. Usage: bash stubs/start.sh [arguments for the client]
set -eu
stubs=$(cd "$(dirname "$0")" && pwd)
api=$stubs/i2infoapi
out=$stubs/../src/bin/Debug/net48
dotnet build "$stubs/../src/Updater.csproj" -nologo -v q >&2

# The names that i2info.ashx gives, and the registry key's name as VersionChecker computes it.
read -r key client zip setup < <(python3 - "$api/i2info.ashx" "$stubs/../src/EnumBroker.cs" <<'PY'
import re, sys, xml.etree.ElementTree as ET
c = {e.tag: e.get('value') for e in ET.parse(sys.argv[1]).getroot()}
brokers = {v: k for k, v in re.findall(r'(\w+) = (\d+)', open(sys.argv[2]).read())}
m = re.search(r'brokerid=(\w+)', c['clientargs'])
key = c.get('broker') or c['clientname'] + (brokers.get(m.group(1), m.group(1)) if m else '')
print(key, c['clientname'], c['clienturl'].split('/')[-1], c['updatername'])
PY
)

tmp=$(mktemp -d)
mcs -out:"$tmp/$client.exe" "$stubs/Client.cs"
(cd "$tmp" && python3 -m zipfile -c "$api/$zip" "$client.exe")
cp "$tmp/$client.exe" "$api/$setup"
rm -rf "$tmp"

reg=~/.mono/registry/CurrentUser/software/classes/${key,,}
if [ ! -d "$reg" ]; then
  mkdir -p "$reg"
  printf '<values>\n<value name="CurrentVersion"\ntype="string">1.0.0</value>\n</values>\n' > "$reg/values.xml"
fi

url=http://127.0.0.1:8765/i2infoapi/i2info.ashx
printf 'i2info.production=%s\ni2info.test=%s\ni2info=P\n' "$url" "$url" > "$out/app.properties"

python3 -m http.server 8765 --bind 127.0.0.1 --directory "$stubs" > /dev/null 2>&1 &
server=$!
trap 'kill $server' EXIT
until python3 -c "import urllib.request; urllib.request.urlopen('$url')" 2> /dev/null; do sleep 0.2; done

cd /
if [ -n "${DISPLAY:-}" ]; then mono "$out/Updater.exe" "$@"; else xvfb-run -a mono "$out/Updater.exe" "$@"; fi
