#!/usr/bin/env python3
"""Makes the Resource class from Resources/ as the Xamarin build would: Debian's aapt gives R.java,
this turns it into C# (namespace DalveVel.Android, class Resource with Id, Layout, Drawable, ...).
aapt wants lower-case file names, so the files are staged lower-cased and their names given back.
usage: resource_designer.py RESOURCES_DIR OBJ_DIR OUT_CS"""
import os, re, shutil, subprocess, sys

res, obj, out = sys.argv[1:4]
stage = os.path.join(obj, 'res')
shutil.rmtree(stage, ignore_errors=True)
names = {}
for kind in sorted(os.listdir(res)):
    src = os.path.join(res, kind)
    if not os.path.isdir(src):
        continue
    os.makedirs(os.path.join(stage, kind))
    for f in os.listdir(src):
        shutil.copy(os.path.join(src, f), os.path.join(stage, kind, f.lower()))
        names[os.path.splitext(f)[0].lower()] = os.path.splitext(f)[0]
gen = os.path.join(obj, 'gen')
shutil.rmtree(gen, ignore_errors=True)
os.makedirs(gen)
subprocess.run(['aapt', 'package', '-f', '-m', '-J', gen, '-M', os.path.join(res, 'AndroidManifest.xml'), '-S', stage,
                '-I', '/usr/share/android-framework-res/framework-res.apk'], check=True)
java = open(next(os.path.join(d, f) for d, _, fs in os.walk(gen) for f in fs if f == 'R.java')).read()
cs = ['// Made by build/resource_designer.py from Resources/ at build time.', 'namespace DalveVel.Android', '{',
      '    public partial class Resource', '    {']
for kind, body in re.findall(r'public static final class (\w+) \{(.*?)\}', java, re.S):
    fields = re.findall(r'public static final int (\w+)=(0x[0-9a-f]+);', body)
    if not fields:
        continue
    cs.append(f'        public partial class {"Attribute" if kind == "attr" else kind[0].upper() + kind[1:]}')
    cs.append('        {')
    for name, value in fields:
        if kind in ('layout', 'drawable', 'mipmap'):
            name = names.get(name, name)
        cs.append(f'            public const int {name} = {int(value, 16)};')
    cs.append('        }')
cs += ['    }', '}', '']
open(out, 'w').write('\n'.join(cs))
