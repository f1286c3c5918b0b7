#!/usr/bin/env python3
# Lists the prefabs that the given src files open by path (LocalDefine.GetPopupPrefab / ResourceLoad / Resources.Load("UI/..."))
# with the component each caller GetComponent<>s on the instantiated object (the first such call within 12 lines, before the next open).
# usage: player/prefabs.py src/cLobby.cs ...   prints: path<TAB>Component<TAB>file:line
import re, sys
call = re.compile(r'(?:GetPopupPrefab|GetLoadingFullScreensPrefab)\s*\(\s*"([^"]+)"|(?:ResourceLoad|Resources\.Load)\s*\(\s*"(UI/[^"]+)"')
comp = re.compile(r'GetComponent(?:InChildren)?\s*<\s*([A-Za-z_][A-Za-z0-9_.]*)\s*>')
for f in sys.argv[1:]:
    lines = open(f, encoding='utf-8-sig', errors='replace').read().split('\n')
    for i, l in enumerate(lines):
        for m in call.finditer(l):
            path = m.group(2) or 'UI/' + m.group(1)
            found = None
            for j in range(i, min(i + 12, len(lines))):
                if j > i and call.search(lines[j]): break
                c = comp.search(lines[j][m.end():] if j == i else lines[j])
                if c: found = c.group(1); break
            print('%s\t%s\t%s:%d' % (path, found or '-', f, i + 1))
