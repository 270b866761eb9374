#!/usr/bin/python3
# Stand-in for the vendor's update site (www.vendor.example, CommonConstants.updateHelpURL), which
# cannot be reached here. The module reaches it through the standard proxy setting
# (http_proxy=http://127.0.0.1:PORT), so each request names the site's full URL; the stand-in
# serves the files of a folder as the site's root. stubs/update_site/ publishes the module's
# current module-information file: info/powershell-updatehelp/SelviDor_<GUID>_ModuleInfo.xml.
#
# Usage: update_site.py [PORT [FOLDER]]   (defaults: 18080 and stubs/update_site/)
import functools
import http.server
import os
import sys
import urllib.parse

HERE = os.path.dirname(os.path.abspath(__file__))


class SiteHandler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        # Through a proxy the request line holds http://host/path; only the path names a file.
        return super().translate_path(urllib.parse.urlsplit(path).path)

    def log_message(self, format, *args):
        pass  # quiet: the README's start command runs it beside an interactive PowerShell


def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 18080
    folder = sys.argv[2] if len(sys.argv) > 2 else os.path.join(HERE, "update_site")
    handler = functools.partial(SiteHandler, directory=folder)
    http.server.ThreadingHTTPServer(("127.0.0.1", port), handler).serve_forever()


if __name__ == "__main__":
    main()
