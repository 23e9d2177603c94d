// Stand-in for the EV3 brick: SSH on 127.0.0.1:22, running mkdir -p and scp -t on FOLDER as `/`.
const { Server } = require('ssh2');
const fs = require('fs');
const [root, user = 'root', password = ''] = process.argv.slice(2);
const key = require('crypto').generateKeyPairSync('rsa', { modulusLength: 2048 }).privateKey;

function finish(stream, status) {
    stream.exit(status);
    stream.end();
}

// SCP's sink: each line, and each file's bytes with their closing zero byte, are answered with 0.
function scpSink(stream, dir) {
    let buffer = Buffer.alloc(0), file = null;
    stream.write('\0');
    stream.on('data', (chunk) => {
        buffer = Buffer.concat([buffer, chunk]);
        for (let end; (end = file ? file.size : buffer.indexOf('\n')) >= 0 && buffer.length > end;) {
            const head = buffer.subarray(0, end);
            buffer = buffer.subarray(end + 1);
            if (file) {
                try {
                    fs.writeFileSync(root + dir + '/' + file.name, head);
                } catch (e) {
                    stream.write('\x01scp: ' + e.message + '\n');
                    return finish(stream, 1);
                }
                file = null;
            } else {
                const c = /^C\d+ (\d+) (.+)/.exec(head);
                file = c && { size: +c[1], name: c[2] };
            }
            stream.write('\0');
        }
    });
    stream.on('end', () => stream.writable && finish(stream, 0));
}

new Server({ hostKeys: [key.export({ type: 'pkcs1', format: 'pem' })] }, (client) => {
    client.on('authentication', (ctx) => {
        const valid = ctx.username === user && ctx.password === password;
        valid ? ctx.accept() : ctx.reject(['password']);
    });
    client.on('session', (accept) => accept().on('exec', (accept, reject, info) => {
        const stream = accept();
        const mkdir = /^mkdir -p '((?:[^']|'\\'')*)'$/.exec(info.command);
        const scp = /^scp -t -d "(.*)"$/.exec(info.command);
        if (scp) return scpSink(stream, scp[1].replace(/\\(.)/g, '$1'));
        if (!mkdir) return finish(stream, 127);
        try {
            fs.mkdirSync(root + mkdir[1].replace(/'\\''/g, "'"), { recursive: true });
            finish(stream, 0);
        } catch (e) {
            stream.stderr.write(e.message + '\n');
            finish(stream, 1);
        }
    }));
}).listen(22, '127.0.0.1', () => console.log('EV3 stand-in listening on 127.0.0.1:22'));
