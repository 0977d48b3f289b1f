#!/usr/bin/env python3
"""Packs the settings data for the game: each Assets/Settings/<key>.json (a settings envelope,
JSON as ZJsonSerializer reads it) becomes Assets/Resources/<key>.bytes, a zip archive of one
entry as ZZipJsonSerializer reads it. settings_version.json (version and keys) is packed the
same way; its key list is rewritten from the envelopes found."""
import json, os, zipfile, io

root = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
src = os.path.join(root, "Assets", "Settings")
dst = os.path.join(root, "Assets", "Resources")
os.makedirs(dst, exist_ok=True)

def pack(name, text):
    buf = io.BytesIO()
    with zipfile.ZipFile(buf, "w", zipfile.ZIP_DEFLATED) as z:
        info = zipfile.ZipInfo("data.json", date_time=(2020, 1, 1, 0, 0, 0))
        info.compress_type = zipfile.ZIP_DEFLATED
        z.writestr(info, text.encode("utf-8"))
    with open(os.path.join(dst, name + ".bytes"), "wb") as f:
        f.write(buf.getvalue())

keys = []
for file in sorted(os.listdir(src)):
    if not file.endswith(".json") or file == "settings_version.json":
        continue
    text = open(os.path.join(src, file), encoding="utf-8").read()
    envelope = json.loads(text)
    key = envelope["key"]
    if key + ".json" != file:
        raise SystemExit("%s holds key %s" % (file, key))
    # The envelope's type goes first, where the JSON reader looks for it.
    envelope = dict([("$type", "FenriNo.AppLogic.Settings.Common.ZSettingsEnvelope, FenriNo")] +
                    [(k, v) for k, v in envelope.items() if k != "$type"])
    pack(key, json.dumps(envelope, ensure_ascii=False))
    keys.append(key)

version_path = os.path.join(src, "settings_version.json")
version = json.load(open(version_path))["version"] if os.path.exists(version_path) else 1
json.dump({"version": version, "keys": keys}, open(version_path, "w"), indent=2)
pack("settings_version", json.dumps({"version": version, "keys": keys}))
print("packed %d settings, version %d" % (len(keys), version))
