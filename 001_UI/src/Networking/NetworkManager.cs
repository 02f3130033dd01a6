using Networking.Api.Services;
using UnityEngine;

namespace Networking
{
    /// <summary>
    /// Owns the connections to the three TCP servers (matchmaking, tournaments, game rooms) and
    /// their address. It survives scene loads, so the tournament connection made in the menu goes
    /// on in the game scene; it ticks the connections every frame.
    /// </summary>
    public class NetworkManager : MonoBehaviour
    {
        [SerializeField] private string _ipAddress = "127.0.0.1";
        [SerializeField] private ushort _matchmakingPort = 7777;
        [SerializeField] private ushort _gamePort = 7778;
        [SerializeField] private ushort _tournamentPort = 7779;

        public System.Net.IPAddress IPAddress => System.Net.IPAddress.Parse(_ipAddress);
        public ushort MatchmakingPort => _matchmakingPort;
        public ushort GamePort => _gamePort;
        public ushort TournamentPort => _tournamentPort;

        public NetworkService MatchmakingNetworkService { get; private set; }
        public NetworkService TournamentNetworkService { get; private set; }
        public GameNetworkService GameNetworkService { get; private set; }

        public bool IsMatchmakingNetworkInited => MatchmakingNetworkService != null;
        public bool IsTournamentNetworkInited => TournamentNetworkService != null;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
            MatchmakingNetworkService?.Tick();
            TournamentNetworkService?.Tick();
            GameNetworkService?.Tick();
        }

        // The services read the stored access token (SecretsHandler, where AuthService reads it
        // too) when they connect; AuthService gives no token of its own.
        public void InitMatchmakingNetworkService(AuthService authService)
        {
            MatchmakingNetworkService = new NetworkService();
        }

        public void DeinitMatchmakingNetworkService()
        {
            MatchmakingNetworkService?.Disconnect();
            MatchmakingNetworkService = null;
        }

        public void InitTournamentNetworkService(AuthService authService)
        {
            TournamentNetworkService = new NetworkService();
        }

        public void DeinitTournamentNetworkService()
        {
            TournamentNetworkService?.Disconnect();
            TournamentNetworkService = null;
        }

        public void InitGameNetworkService(AuthService authService)
        {
            GameNetworkService = new GameNetworkService();
        }

        public void DeinitGameNetworkService()
        {
            GameNetworkService?.Disconnect();
            GameNetworkService = null;
        }
    }
}
