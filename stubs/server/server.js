// Stand-in for the game's socket.io server: rooms, player positions and infos, level results,
// ping and the online counts. One process serves each port named on the command line.
const http = require('http');
const { Server } = require('socket.io');

const ROOM_LIMIT = parseInt(process.env.ROOM_LIMIT || '10', 10);
const ports = process.argv.slice(2).map(Number);

function serve(port) {
  const io = new Server({ cors: { origin: '*' } });
  const players = new Map(); // socket id -> { room, pos, info }

  const inRoom = (room) => [...players].filter(([, p]) => p.room === room);
  const gameRooms = () => new Set([...players.values()].map((p) => p.room).filter((r) => r && r !== 'menu'));
  const countBy = (part) => {
    const res = {};
    for (const room of gameRooms()) {
      const key = part(room);
      res[key] = (res[key] || 0) + inRoom(room).length;
    }
    return res;
  };

  io.on('connection', (socket) => {
    const me = { room: null, pos: null, info: null };
    players.set(socket.id, me);
    socket.emit('register', { id: socket.id });

    const leave = () => {
      if (!me.room) return;
      socket.leave(me.room);
      io.to(me.room).emit('leaveroom', { id: socket.id });
    };

    socket.on('joinroom', (data) => {
      const room = data && data.room;
      if (!room) return;
      leave();
      me.room = null;
      if (room !== 'menu' && inRoom(room).length >= ROOM_LIMIT) {
        socket.emit('info', { msg: `${room} is full (${ROOM_LIMIT} players)`, time: 5, hide: false });
        socket.emit('dc', {});
        return;
      }
      me.room = room;
      socket.join(room);
      socket.emit('connectToRoom', { room });
      socket.emit('info', { msg: `${room}: ${inRoom(room).length} players`, time: 3, hide: true });
    });

    socket.on('move', (data) => {
      me.pos = { id: socket.id, x: data.x, y: data.y, z: data.z, ry: data.ry, rw: data.rw };
      if (!me.room) return;
      const res = {};
      for (const [id, p] of inRoom(me.room)) if (p.pos) res[id] = p.pos;
      io.to(me.room).emit('playersPos', { res });
    });

    socket.on('playerinfo', (data) => {
      me.info = { nick: data.nick, rank_str: data.rank_str, rank_id: data.rank_id, score: data.score };
      if (!me.room) return;
      const res = {};
      for (const [id, p] of inRoom(me.room)) if (p.info) res[id] = p.info;
      io.to(me.room).emit('playersinfo', { res });
    });

    socket.on('levelcomplete', (data) => {
      if (me.room) io.to(me.room).emit('levelcomplete', { res: { nick: data.nick, time: data.time, score: data.score } });
    });

    socket.on('pingg', () => socket.emit('pongg'));
    socket.on('listrooms', () => socket.emit('listrooms', { res: countBy((r) => r.split('/')[0]) }));
    socket.on('listlevels', () => socket.emit('listlevels', { res: countBy((r) => r.split('/')[1] || r) }));
    socket.on('listallgames', () => socket.emit('listallgames', { res: countBy((r) => r) }));

    socket.on('disconnect', () => {
      leave();
      if (me.room) io.to(me.room).emit('disconnected', { id: socket.id });
      players.delete(socket.id);
    });
  });

  setInterval(() => {
    io.to('menu').emit('onlineinfo', { total: players.size, roomlimit: String(ROOM_LIMIT), map: countBy((r) => r) });
  }, 1000);

  const srv = http.createServer();
  io.attach(srv);
  srv.listen(port, '127.0.0.1');
  console.log(`game server stand-in listening on 127.0.0.1:${port}`);
}

(ports.length ? ports : [3000]).forEach(serve);
