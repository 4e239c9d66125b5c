// Stand-in for the game's Lobby server: a championship party room kept in memory.
using System.Collections.Generic;
using System.Linq;
using Google.FlatBuffers;
using WR3.Protocol;

namespace GameServer
{
    public class Room
    {
        public const int MaxPlayers = 4;

        public string Number;
        public RoomType Type;
        public RoomState State;
        public bool Locked;
        public string GameType = "";
        public List<string> Maps = new List<string>();
        /// <summary>In the order they came in.</summary>
        public List<LobbyPlayer> Players = new List<LobbyPlayer>();
        public LobbyPlayer Leader;

        public Offset<GameRoom> Write(FlatBufferBuilder b)
        {
            StringOffset number = b.CreateString(Number), gameType = b.CreateString(GameType);
            VectorOffset maps = GameRoom.CreateMapListVector(b, Maps.Select(m => b.CreateString(m)).ToArray());
            VectorOffset players = GameRoom.CreatePlayerListVector(b, Players.Select(p => p.Write(b)).ToArray());
            VectorOffset order = GameRoom.CreatePlayerOrderListVector(b, Players.Select(p => b.CreateString(p.PlayerId)).ToArray());
            return GameRoom.CreateGameRoom(b, number, Type, State, Locked, gameType, maps, players, order);
        }
    }
}
