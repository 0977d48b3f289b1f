#!/usr/bin/env python3
"""Keeps the not-yet-built list of game/Game.csproj: builds the game, and leaves out each
first-commit file that fails until the game builds. --reset first empties the list, so that
every file that compiles now comes back into the build. --any also leaves out new files that
fail because a first-commit file they need is not built yet."""
import os, re, subprocess, sys

root = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
proj = os.path.join(root, "game", "Game.csproj")
begin, end = "<!-- not yet built -->", "<!-- end of not yet built -->"
first = subprocess.run(["git", "rev-list", "--max-parents=0", "HEAD"], cwd=root,
                       capture_output=True, text=True).stdout.split()[-1]
# The first commit's files where they stand now: every tracked file but those added since (moves kept).
first_files = set(subprocess.run(["git", "ls-files"], cwd=root, capture_output=True, text=True).stdout.split("\n")) - \
    set(subprocess.run(["git", "diff", "-M", "--diff-filter=A", "--name-only", first, "HEAD"], cwd=root,
                       capture_output=True, text=True).stdout.split("\n"))

def read():
    text = open(proj).read()
    a, b = text.index(begin), text.index(end)
    listed = re.findall(r'<Compile Remove="\.\.\\([^"]+)"', text[a:b])
    return text, [p.replace("\\", "/") for p in listed]

def write(paths):
    text, _ = read()
    a, b = text.index(begin) + len(begin), text.index(end)
    lines = "".join('\n    <Compile Remove="..\\%s" />' % p.replace("/", "\\") for p in sorted(set(paths)))
    open(proj, "w").write(text[:a] + "\n  <ItemGroup>" + lines + "\n  </ItemGroup>\n  " + text[b:])

paths = [] if "--reset" in sys.argv else read()[1]
write(paths)
while True:
    out = subprocess.run(["dotnet", "build", proj, "-nologo", "-clp:NoSummary", "-v:q"],
                         cwd=root, capture_output=True, text=True).stdout
    errors = [l for l in out.splitlines() if ": error " in l]
    if not errors:
        break
    failing = set()
    for l in errors:
        m = re.match(r"\s*(/[^(]+\.cs)\(\d+,\d+\): error", l)
        rel = os.path.relpath(m.group(1), root) if m else None
        if rel is None or (rel not in first_files and "--any" not in sys.argv):
            sys.exit("not a first-commit file, mend it (or wait for what it needs with --any):\n" + l)
        failing.add(rel)
    print("leaving out %d more" % len(failing), flush=True)
    paths += failing
    write(paths)
print("game builds; %d files not yet built" % len(set(paths)))
