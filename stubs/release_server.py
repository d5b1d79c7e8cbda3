#!/usr/bin/env python3
"""Stand-in for the release server: lays out a release folder and serves it over HTTP on 127.0.0.1.

The folder gets Client.jar (any bytes stand in for the client), jre.zip holding jre/bin/javaw.exe
(stubs/javaw.cs built with Mono's mcs), the launcher build from src/bin/Debug/net48, and
Bootstrap.xml listing client, jre and launcher with each file's lowercase SHA-256.

usage: release_server.py FOLDER PORT [--newer-launcher] [--wrong-checksum NAME] [--unserved NAME]
"""
import argparse, functools, hashlib, http.server, os, subprocess, zipfile

here = os.path.dirname(os.path.abspath(__file__))
parser = argparse.ArgumentParser()
parser.add_argument("folder")
parser.add_argument("port", type=int)
parser.add_argument("--newer-launcher", action="store_true", help="serve the launcher build with bytes appended")
parser.add_argument("--wrong-checksum", choices=["client", "jre", "launcher"], help="list a checksum that does not match")
parser.add_argument("--unserved", choices=["client", "jre", "launcher"], help="list it but serve no file")
args = parser.parse_args()
os.makedirs(args.folder, exist_ok=True)

def place(name):
    return os.path.join(args.folder, name)

with open(place("Client.jar"), "wb") as f:
    f.write(b"client stand-in\n")

subprocess.run(["mcs", "-nologo", "-out:" + place("javaw.exe"), os.path.join(here, "javaw.cs")], check=True)
with zipfile.ZipFile(place("jre.zip"), "w") as z:
    z.write(place("javaw.exe"), "jre/bin/javaw.exe")
os.remove(place("javaw.exe"))

with open(os.path.join(here, "..", "src", "bin", "Debug", "net48", "Launcher.exe"), "rb") as f:
    launcher = f.read()
with open(place("Launcher.exe"), "wb") as f:
    f.write(launcher + (b"\0newer build" if args.newer_launcher else b""))

url = "http://127.0.0.1:%d/" % args.port
objects = ""
for name, path in (("client", "Client.jar"), ("jre", "jre.zip"), ("launcher", "Launcher.exe")):
    with open(place(path), "rb") as f:
        checksum = hashlib.sha256(f.read()).hexdigest()
    if name == args.wrong_checksum:
        checksum = "0" * 64
    objects += ("  <object>\n    <name>%s</name>\n    <path>%s%s</path>\n    <checksum>%s</checksum>\n"
                "  </object>\n" % (name, url, path, checksum))
    if name == args.unserved:
        os.remove(place(path))
with open(place("Bootstrap.xml"), "w") as f:
    f.write('<?xml version="1.0" encoding="utf-8"?>\n<bootstrap>\n%s</bootstrap>\n' % objects)

handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=args.folder)
server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), handler)
print("Serving %s at %sBootstrap.xml" % (args.folder, url), flush=True)
server.serve_forever()
