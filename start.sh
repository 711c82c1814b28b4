#!/usr/bin/env bash
# Compila o launcher, monta sua pasta em build/Launcher com os substitutos de stubs/
# (servidor de atualização e executáveis do jogo) e o inicia. Porta: PORT (padrão 8765).
set -e
cd "$(dirname "$0")"
dir=build/Launcher
dotnet build src -c Release -o "$dir"

# Executáveis do jogo com os nomes do Form1, e a versão local
grep -oP 'gameExe\w+ = "\K[^"]+' src/Form1.cs | while read -r exe; do cp stubs/game "$dir/$exe"; done
[ -f "$dir/versao.txt" ] || echo 1.0.0 > "$dir/versao.txt"

port=${PORT:-8765}
python3 stubs/update_server.py "$port" &  # Termina junto com este script
cd "$dir"
http_proxy=http://127.0.0.1:$port mono Launcher.exe
