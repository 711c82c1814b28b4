#!/usr/bin/env python3
"""Substituto do servidor de atualização do launcher (http://www.game-updates.example/update).

Serve a pasta deste arquivo: /update/versao.txt, /update/news.json e /update/2.zip vêm de
stubs/update/. É usado como proxy HTTP (http_proxy, ou WebRequest.DefaultWebProxy nos testes):
a linha do pedido traz a URL inteira, e o caminho dela escolhe o arquivo.
Uso: update_server.py PORTA (0 escolhe uma porta livre); imprime a porta em que escuta, em 127.0.0.1.
"""
import functools, http.server, os, sys, threading, time, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)


server = http.server.ThreadingHTTPServer(
    ("127.0.0.1", int(sys.argv[1])),
    functools.partial(Handler, directory=os.path.dirname(os.path.abspath(__file__))))
print(server.server_address[1], flush=True)


def vigiar(pai=os.getppid()):
    # Termina junto com quem o iniciou (os testes, o start.sh)
    while os.getppid() == pai:
        time.sleep(1)
    os._exit(0)


threading.Thread(target=vigiar, daemon=True).start()
server.serve_forever()
