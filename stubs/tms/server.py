#!/usr/bin/env python3
"""Stand-in for the TMS SOAP service (RAAdminServiceSoap): a small HTTPS SOAP 1.1 server on localhost.

It answers the six operations the program calls from a JSON data file keyed by token serial:
  {"<token serial>": {"sopin": "...", "unlock": "<request key>" or null,
                      "requests": [{"certificateID", "serviceID", "serviceCode", "certificateSN",
                                    "certificateSNold", "cert": "<new certificate, base64 DER>"}]}}
The file is read for each call and written back when a request is cleared. A serial it does not know has no work.
Usage: server.py DATA.json PORT CERT.pem KEY.pem
"""
import http.server
import json
import ssl
import sys
import xml.etree.ElementTree as ET
from xml.sax.saxutils import escape

DATA, PORT, CERT, KEY = sys.argv[1], int(sys.argv[2]), sys.argv[3], sys.argv[4]
COLUMNS = ["certificateID", "serviceID", "serviceCode", "certificateSN", "certificateSNold"]


def load():
    with open(DATA) as f:
        return json.load(f)


def save(data):
    with open(DATA, "w") as f:
        json.dump(data, f, indent=2)


def token(data, serial):
    return data.get(serial, {"sopin": None, "unlock": None, "requests": []})


def get_unlock_pin(formFactorSN):
    return token(load(), formFactorSN).get("unlock") or ""


def get_sopin(formFactorSN, serviceID):
    t = token(load(), formFactorSN)
    return t["sopin"] if t.get("unlock") and t["unlock"] == serviceID else ""


def set_unlock_result(formFactorSN, serviceID):
    data = load()
    t = data.get(formFactorSN)
    if not t or t.get("unlock") != serviceID:
        return "0"
    t["unlock"] = None
    save(data)
    return "1"


def get_service_extend_customer_change(serialToken):
    rows = "".join(
        '<Table diffgr:id="Table%d" msdata:rowOrder="%d">%s</Table>'
        % (i + 1, i, "".join("<%s>%s</%s>" % (c, escape(str(r.get(c, ""))), c) for c in COLUMNS))
        for i, r in enumerate(token(load(), serialToken)["requests"]))
    fields = "".join('<xs:element name="%s" type="xs:string" minOccurs="0"/>' % c for c in COLUMNS)
    return ('<xs:schema id="NewDataSet" xmlns="" xmlns:xs="http://www.w3.org/2001/XMLSchema" '
            'xmlns:msdata="urn:schemas-microsoft-com:xml-msdata">'
            '<xs:element name="NewDataSet" msdata:IsDataSet="true" msdata:MainDataTable="Table" '
            'msdata:UseCurrentLocale="true"><xs:complexType><xs:choice minOccurs="0" maxOccurs="unbounded">'
            '<xs:element name="Table"><xs:complexType><xs:sequence>%s</xs:sequence></xs:complexType>'
            '</xs:element></xs:choice></xs:complexType></xs:element></xs:schema>'
            '<diffgr:diffgram xmlns:msdata="urn:schemas-microsoft-com:xml-msdata" '
            'xmlns:diffgr="urn:schemas-microsoft-com:xml-diffgram-v1"><NewDataSet xmlns="">%s</NewDataSet>'
            '</diffgr:diffgram>' % (fields, rows))


def get_cert(serviceID):
    for t in load().values():
        for r in t["requests"]:
            if r["serviceID"] == serviceID:
                return r["cert"]
    return ""


def update_users_extend_customer_change(certID, serialToken, serialCert, serviceID):
    data = load()
    requests = data.get(serialToken, {}).get("requests", [])
    left = [r for r in requests if r["serviceID"] != serviceID]
    if len(left) == len(requests):
        return "0"
    data[serialToken]["requests"] = left
    save(data)
    return "1"


OPERATIONS = {
    "GetUnlockPin": (get_unlock_pin, False),
    "GetSOPIN": (get_sopin, False),
    "SetUnlockResult": (set_unlock_result, False),
    "GetServiceExtendCustomerChange": (get_service_extend_customer_change, True),
    "GetCert": (get_cert, False),
    "UpdateUsersExtendCustomerChange": (update_users_extend_customer_change, False),
}


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        body = ET.fromstring(self.rfile.read(int(self.headers["Content-Length"])))
        call = next(iter(next(e for e in body.iter() if e.tag.endswith("}Body"))))
        name = call.tag.split("}")[-1]
        args = {a.tag.split("}")[-1]: a.text or "" for a in call}
        print(name, args, flush=True)
        operation, is_xml = OPERATIONS[name]
        result = operation(**args)
        reply = ('<?xml version="1.0" encoding="utf-8"?><s:Envelope xmlns:s="http://schemas.xmlsoap.org/soap/envelope/">'
                 '<s:Body><%sResponse xmlns="http://tempuri.org/"><%sResult>%s</%sResult></%sResponse></s:Body></s:Envelope>'
                 % (name, name, result if is_xml else escape(result), name, name)).encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

    def log_message(self, *args):
        pass


server = http.server.ThreadingHTTPServer(("localhost", PORT), Handler)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(CERT, KEY)
server.socket = context.wrap_socket(server.socket, server_side=True)
print("TMS stand-in on https://localhost:%d/TokenService.asmx, data %s" % (PORT, DATA), flush=True)
server.serve_forever()
