#!/usr/bin/env python3
# Stand-in for the program's update and upload server, on 127.0.0.1.
# Usage: server.py PORT FOLDER
# GET serves the files of FOLDER (urls.xml, the update manifest, update files). A POST to
# /UploadNotFixedRes (NetUtil.UPLOAD_NO_TFIXED_RES) stores the uploaded file in FOLDER as
# uploads/<from>_<n>_<file name> and answers {"Code": 1014}; a request without a file gets 1015.
import email.parser, email.policy, functools, json, os, sys
from http.server import SimpleHTTPRequestHandler, ThreadingHTTPServer

UPLOAD_API = "/UploadNotFixedRes"


class Handler(SimpleHTTPRequestHandler):
    def do_POST(self):
        if self.path.split("?")[0] != UPLOAD_API:
            self.send_error(404)
            return
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        head = b"Content-Type: " + self.headers.get("Content-Type", "").encode() + b"\r\n\r\n"
        msg = email.parser.BytesParser(policy=email.policy.default).parsebytes(head + body)
        fields, upload = {}, None
        for part in msg.iter_parts() if msg.is_multipart() else []:
            name = part.get_param("name", header="content-disposition")
            if part.get_filename():
                upload = (part.get_filename(), part.get_payload(decode=True))
            elif name:
                fields[name] = part.get_content().strip()
        if upload is None:
            answer = {"Code": 1015, "Message": "no file"}
        else:
            folder = os.path.join(self.directory, "uploads")
            os.makedirs(folder, exist_ok=True)
            base = upload[0].replace("\\", "/").split("/")[-1]
            n = len(os.listdir(folder)) + 1
            target = os.path.join(folder, "%s_%d_%s" % (fields.get("from", "unknown"), n, base))
            with open(target, "wb") as f:
                f.write(upload[1])
            answer = {"Code": 1014, "Message": "uploaded"}
        data = json.dumps(answer).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    port, folder = int(sys.argv[1]), os.path.abspath(sys.argv[2])
    server = ThreadingHTTPServer(("127.0.0.1", port), functools.partial(Handler, directory=folder))
    print("serving %s on 127.0.0.1:%d" % (folder, port), flush=True)
    server.serve_forever()
