#!/usr/bin/python3
# Stand-in for the managed servers that the module reaches over SSH: each server's management
# processor command line, its virtual serial port with the boot environment's command prompt, and
# the settings tool that the boot environment's scripts run (CONREP_GET, CONREP_SET, RCU_GET). It
# reads and writes the files in the folder that the module shared (see stubs/bin/net.exe), under
# the names the module builds by joining strings with '\'.
#
# Usage: managed_server.py SCRATCH_FOLDER   (serves every server listed in servers/servers.json)
import json
import os
import re
import shutil
import socket
import sys
import threading
import xml.etree.ElementTree as ET

import paramiko

HERE = os.path.dirname(os.path.abspath(__file__))
STATE = os.environ.get("SELVIDOR_STUBS_STATE", "/tmp/selvidor-stubs")
CLI_PROMPT = "</>hpiLO-> "
CONSOLE_PROMPT = "X:\\windows\\system32>"


def load_definitions():
    """Values each Section takes: Section name -> list of values (no entry: any value)."""
    root = ET.parse(os.path.join(HERE, "servers", "definitions.xml")).getroot()
    return {s.get("name"): [v.text or "" for v in s.findall("value")] for s in root.findall("Section")}


class Server:
    """One managed server: its login, processor, PCI devices and stored settings."""

    def __init__(self, entry, scratch):
        self.address = entry["address"]
        self.username = entry["username"]
        self.password = entry["password"]
        self.processor = entry["processor"]
        self.folder = os.path.join(scratch, self.address)
        os.makedirs(self.folder, exist_ok=True)
        self.files = {}
        for kind in ("settings", "hprcu", "pci"):
            if entry.get(kind):
                target = os.path.join(self.folder, os.path.basename(entry[kind]))
                if kind == "pci":
                    shutil.copyfile(os.path.join(HERE, "servers", entry[kind]), target)
                else:
                    ET.parse(os.path.join(HERE, "servers", entry[kind])).write(target, encoding="UTF-8", xml_declaration=True)
                self.files[kind] = target
        self.lock = threading.Lock()

    def read(self, kind):
        with open(self.files[kind], "rb") as f:
            return f.read()

    def load_settings(self, data_file, definitions):
        """Loads a settings file into the stored settings; returns the error lines (none: stored)."""
        errors = []
        try:
            incoming = ET.parse(data_file).getroot()
        except (ET.ParseError, OSError) as e:
            return ["ERROR: Unable to parse the data file: %s" % e]
        with self.lock:
            tree = ET.parse(self.files["settings"])
            stored = {s.get("name"): s for s in tree.getroot().findall("Section")}
            for section in incoming.findall("Section"):
                name = section.get("name")
                if name not in stored:
                    errors.append("ERROR: Section '%s' is not supported on this platform." % name)
                    continue
                value = (section.text or "").strip()
                allowed = definitions.get(name)
                if allowed and len(section) == 0 and value not in allowed:
                    errors.append("ERROR: Invalid value '%s' for Section '%s'." % (value, name))
            if errors:
                return errors
            for section in incoming.findall("Section"):
                target = stored[section.get("name")]
                target.text = section.text
                target[:] = list(section)
            tree.write(self.files["settings"], encoding="UTF-8", xml_declaration=True)
        return []


def share_folder(unc):
    """The local folder that \\\\HOST\\NAME was shared from, as net.exe recorded it."""
    name = unc.lstrip("\\").split("\\")[1]
    with open(os.path.join(STATE, "shares", name.lower())) as f:
        return f.read().strip()


def write(path, data):
    with open(path, "wb") as f:
        f.write(data if isinstance(data, bytes) else data.encode())


def run_script(server, definitions, words):
    """Runs ForCheckEnv.bat or ForGetSet.bat as the boot environment does; returns its output."""
    script, stamp = words[0], words[2]
    share = share_folder(script)
    base = share + "\\min_conrep\\"
    if script.lower().endswith("\\scripts\\forcheckenv.bat"):
        write(base + "env" + stamp + ".txt", "PNAME=%s\r\n" % server.processor)
        write(base + "pci_info" + stamp + ".reg", server.read("pci") if "pci" in server.files else b"")
    else:
        mode = words[3].upper()
        if mode == "CONREP_GET":
            with server.lock:
                write(base + "conrep" + stamp + ".dat", server.read("settings"))
            write(base + "conrep_output" + stamp + ".txt",
                  "Saving configuration data to %sconrep%s.dat\r\nConrep Return Code: 0\r\n" % (base, stamp))
        elif mode == "CONREP_SET":
            output = base + "conrep_output" + stamp + ".txt"
            if os.path.exists(output):
                os.remove(output)
            errors = server.load_settings(base + "conrep" + stamp + ".dat", definitions)
            write(output, "Loading configuration data from %sconrep%s.dat\r\n%s\r\nConrep Return Code: %d\r\n"
                  % (base, stamp, "\r\n".join(errors), 1 if errors else 0))
        elif mode == "RCU_GET" and "hprcu" in server.files:
            write(base + "rcu" + stamp + ".dat", server.read("hprcu"))
            write(base + "rcu_output" + stamp + ".txt", "Hprcu Return Code: 0\r\n")
        else:
            return "The settings tool is not available for %s.\r\n" % mode
    write(base + stamp + ".flag.txt", "done\r\n")
    return ""


def console_command(server, definitions, line):
    words = line.split()
    if not words or words[0].lower() == "cls":
        return ""
    if line.lower().startswith("echo | net use"):
        unc = words[5]
        share_folder(unc)
        return "Drive Z: is now connected to %s.\r\n\r\nThe command completed successfully.\r\n\r\n" % unc
    if words[0].lower().endswith(".bat") and words[0].startswith("\\\\"):
        return run_script(server, definitions, words)
    return "'%s' is not recognized as an internal or external command,\r\noperable program or batch file.\r\n" % words[0]


class Login(paramiko.ServerInterface):
    def __init__(self, server):
        self.server = server

    def check_auth_password(self, username, password):
        if username == self.server.username and password == self.server.password:
            return paramiko.AUTH_SUCCESSFUL
        return paramiko.AUTH_FAILED

    def get_allowed_auths(self, username):
        return "password"

    def check_channel_request(self, kind, chanid):
        return paramiko.OPEN_SUCCEEDED if kind == "session" else paramiko.OPEN_FAILED_ADMINISTRATIVELY_PROHIBITED

    def check_channel_pty_request(self, *args):
        return True

    def check_channel_shell_request(self, channel):
        return True


def session(server, definitions, host_key, client):
    transport = paramiko.Transport(client)
    transport.add_server_key(host_key)
    try:
        transport.start_server(server=Login(server))
        channel = transport.accept(60)
        if channel is None:
            return
        channel.send("\r\nUser:%s logged-in to %s.\r\niLO 4 Advanced 2.50 at  Sep 23 2016\r\n"
                     "Server Name: %s\r\n\r\n%s" % (server.username, server.address, server.address, CLI_PROMPT))
        console = False
        pending = ""
        while True:
            data = channel.recv(4096)
            if not data:
                break
            pending += data.decode("utf-8", "replace")
            while re.search("[\r\n]", pending):
                line, pending = re.split("\r\n|\r|\n", pending, 1)
                line = line.strip()
                if console:
                    try:
                        output = console_command(server, definitions, line)
                    except (OSError, IndexError) as e:
                        output = "The network path was not found. (%s)\r\n" % e
                    channel.send(line + "\r\n" + output + "\r\n" + CONSOLE_PROMPT)
                elif line == "vsp":
                    console = True
                    channel.send("vsp\r\n\r\nStarting virtual serial port.\r\nPress 'ESC (' to return to the CLI Session.\r\n\r\n" + CONSOLE_PROMPT)
                elif line == "exit":
                    return
                elif line:
                    channel.send(line + "\r\nstatus=2\r\nstatus_tag=COMMAND PROCESSING FAILED\r\n\r\n" + CLI_PROMPT)
                else:
                    channel.send("\r\n" + CLI_PROMPT)
    except (paramiko.SSHException, EOFError, OSError):
        pass
    finally:
        transport.close()


def serve(server, definitions, host_key):
    listener = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
    listener.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    listener.bind((server.address, 22))
    listener.listen(16)
    while True:
        client, _ = listener.accept()
        threading.Thread(target=session, args=(server, definitions, host_key, client), daemon=True).start()


def main():
    scratch = sys.argv[1]
    with open(os.path.join(HERE, "servers", "servers.json")) as f:
        entries = json.load(f)
    definitions = load_definitions()
    host_key = paramiko.RSAKey.generate(2048)
    threads = [threading.Thread(target=serve, args=(Server(e, scratch), definitions, host_key), daemon=True)
               for e in entries]
    for t in threads:
        t.start()
    print("ready", flush=True)
    for t in threads:
        t.join()


if __name__ == "__main__":
    main()
