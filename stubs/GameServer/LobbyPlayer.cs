// Stand-in for the game's Lobby server: a logged-in player as the lobby keeps him (what his
// GamePlayer tables said, his ready state, his room).
using System.Collections.Generic;
using Google.FlatBuffers;
using WR3.Protocol;

namespace GameServer
{
    public class LobbyPlayer
    {
        public Session Session;
        public string PlayerId;
        public string NickName = "";
        public string GuildName = "";
        public long Level;
        public PlayerState State;
        public string Character = "", Ride = "", Pet = "", Capsule = "";
        public int StartStage;
        public List<KeyValuePair<string, string>> Options = new List<KeyValuePair<string, string>>();
        public Room Room;

        /// <summary>What the client tells of itself; the id, leader flag and state stay the server's.</summary>
        public void Read(GamePlayer p)
        {
            NickName = p.NickName ?? "";
            GuildName = p.GuildName ?? "";
            Level = p.Level;
            StartStage = p.StartStage;
            if (p.PlayerSetting.HasValue) ReadSetting(p.PlayerSetting.Value);
            Options.Clear();
            for (int i = 0; i < p.OptionsLength; i++)
                Options.Add(new KeyValuePair<string, string>(p.Options(i).Value.Key, p.Options(i).Value.Value));
        }

        public void ReadSetting(PlayerSetting s)
        {
            Character = s.Character ?? "";
            Ride = s.Ride ?? "";
            Pet = s.Pet ?? "";
            Capsule = s.Capsule ?? "";
        }

        public Offset<GamePlayer> Write(FlatBufferBuilder b)
        {
            StringOffset id = b.CreateString(PlayerId), nick = b.CreateString(NickName), guild = b.CreateString(GuildName);
            Offset<PlayerSetting> setting = PlayerSetting.CreatePlayerSetting(b, b.CreateString(Character), b.CreateString(Ride),
                b.CreateString(Pet), b.CreateString(Capsule));
            Offset<WR3.Protocol.KeyValuePair>[] options = new Offset<WR3.Protocol.KeyValuePair>[Options.Count];
            for (int i = 0; i < options.Length; i++)
                options[i] = WR3.Protocol.KeyValuePair.CreateKeyValuePair(b, b.CreateString(Options[i].Key ?? ""), b.CreateString(Options[i].Value ?? ""));
            VectorOffset optionVector = GamePlayer.CreateOptionsVector(b, options);
            return GamePlayer.CreateGamePlayer(b, id, nick, guild, Level, Room != null && Room.Leader == this, State, setting,
                StartStage, optionVector);
        }
    }
}
