using System;
using System.Linq;
using System.Text;
using Handlers;
using Networking.Api;
using Networking.Api.Common;
using Networking.Api.Enquiries;
using Networking.Api.Models;
using Networking.Api.Services;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The HTTP jobs through the client's own services against the stand-in API.
    /// </summary>
    public class NetApiTests
    {
        /// <summary>
        /// One tournament, "later", starts 3600 s after seeding. System 0 reads back as Swiss, as
        /// checked below.
        /// </summary>
        private const string Seed = @"{ ""Tournaments"": [ { ""Id"": ""later"", ""Name"": ""Later Swiss"", ""System"": 0,
            ""StartInSeconds"": 3600, ""WaitForPlayersTime"": 60, ""ToursCount"": 3, ""MainTime"": 600,
            ""AdditionalTime"": 5, ""BreakDuration"": 30 } ] }";

        [Fact]
        public void ReachabilityChecksAnswerTrueAgainstTheStandIn()
        {
            using var net = new NetHarness();
            // The address is static, so each test sets it before building a checker.
            TestEthernetEnquiry.CheckAddress = net.ApiUrl;
            var checker = new NetworkChecker(net.Runner);

            Assert.True(net.Await<bool>(cb => checker.CheckWwwReachabilityAsync(cb)));
            Assert.True(net.Await<bool>(cb => checker.CheckApiReachabilityAsync(cb, net.ApiUrl)));
            // The link is closed at the end of each test using a checker.
            checker.CloseLink();
        }

        [Fact]
        public void UnreachableApiGivesFalseAndErrorsNotExceptions()
        {
            using var net = new NetHarness();
            // No server answers at this address, so every call fails at the transport level.
            string dead = NetHarness.DeadUrl();
            TestEthernetEnquiry.CheckAddress = dead;
            var checker = new NetworkChecker(net.Runner);
            var auth = new AuthService(net.Runner, dead);
            var users = new UserService(net.Runner, dead);

            Assert.False(net.Await<bool>(cb => checker.CheckWwwReachabilityAsync(cb)));
            Assert.False(net.Await<bool>(cb => checker.CheckApiReachabilityAsync(cb, dead)));
            // Passing the service's UpdateTick lets the wait pump that service while the answer is
            // pending.
            var login = net.Await<Result<AuthTokens, AuthService.LoginErrorReason>>(
                cb => auth.LoginAsync("ann", "pw", cb), auth.UpdateTick);
            // A failed connection comes back as Unknown through the callback, not as a thrown
            // exception.
            Assert.Equal(AuthService.LoginErrorReason.Unknown, login.UnwrapError());
            var user = net.Await<Result<UserData, UserService.GetUserDataErrorReason>>(
                cb => users.GetUserDataAsync("someone", cb), users.UpdateTick);
            Assert.True(user.IsError);
            checker.CloseLink();
        }

        [Fact]
        public void AccountsRegisterLogInCheckAndRefresh()
        {
            using var net = new NetHarness();
            var (annId, _) = net.SignUp("ann");

            var login = net.Await<Result<AuthTokens, AuthService.LoginErrorReason>>(
                cb => net.Auth.LoginAsync("ann", "secret-ann", cb)).Unwrap();
            // The token calls below take no tokens as arguments and read the ones stored here.
            SecretsHandler.UpdateAuth(login.AccessToken, login.RefreshToken);
            var checkedId = net.Await<Result<string, AuthService.CheckTokenErrorReason>>(
                cb => net.Auth.CheckAccessTokenAsync(cb));
            Assert.Equal(annId, checkedId.Unwrap());

            var refreshed = net.Await<Result<AuthTokens, AuthService.UpdateTokenErrorReason>>(
                cb => net.Auth.UpdateAccessTokenAsync(cb)).Unwrap();
            // A refresh hands out a new refresh token as well as a new access token.
            Assert.NotEqual(login.RefreshToken, refreshed.RefreshToken);
            // The access token's payload still names the same account.
            Assert.Equal(annId, TokenUtils.GetPayload<JwtModelsVault.AccessToken>(refreshed.AccessToken).ID);
        }

        [Fact]
        public void WrongPasswordExpiredAndBadTokensAreTheServicesErrors()
        {
            using var net = new NetHarness();
            var (annId, _) = net.SignUp("ann");

            var login = net.Await<Result<AuthTokens, AuthService.LoginErrorReason>>(
                cb => net.Auth.LoginAsync("ann", "wrong", cb));
            Assert.True(login.IsError);

            // The stand-in would answer WrongToken to this unsigned token; ExpiredToken shows that
            // the expiry was checked here and nothing was asked.
            long past = DateTimeOffset.UtcNow.AddDays(-1).ToUnixTimeSeconds();
            SecretsHandler.UpdateAuth(Token(annId, past), Token(annId, past));
            Assert.Equal(AuthService.CheckTokenErrorReason.ExpiredToken, net.Await<Result<string, AuthService.CheckTokenErrorReason>>(
                cb => net.Auth.CheckAccessTokenAsync(cb)).UnwrapError());
            Assert.Equal(AuthService.UpdateTokenErrorReason.ExpiredToken, net.Await<Result<AuthTokens, AuthService.UpdateTokenErrorReason>>(
                cb => net.Auth.UpdateAccessTokenAsync(cb)).UnwrapError());

            long future = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds();
            SecretsHandler.UpdateAuth(Token(annId, future), Token(annId, future));
            Assert.Equal(AuthService.CheckTokenErrorReason.WrongToken, net.Await<Result<string, AuthService.CheckTokenErrorReason>>(
                cb => net.Auth.CheckAccessTokenAsync(cb)).UnwrapError());
            Assert.Equal(AuthService.UpdateTokenErrorReason.WrongToken, net.Await<Result<AuthTokens, AuthService.UpdateTokenErrorReason>>(
                cb => net.Auth.UpdateAccessTokenAsync(cb)).UnwrapError());
        }

        [Fact]
        public void UserDataGivesNameAndRating()
        {
            using var net = new NetHarness();
            var (annId, _) = net.SignUp("ann");
            var users = new UserService(net.Runner, net.ApiUrl);

            var data = net.Await<Result<UserData, UserService.GetUserDataErrorReason>>(
                cb => users.GetUserDataAsync(annId, cb), users.UpdateTick).Unwrap();

            Assert.Equal("ann", data.UserName);
            // A fresh account starts at a rating of 1200.
            Assert.Equal(1200, data.Rating);
        }

        [Fact]
        public void GameDataGivesBothPlayersAndAnUnknownGameIsAnError()
        {
            using var net = new NetHarness();
            var (annId, _) = net.SignUp("ann");
            var (bobId, _) = net.SignUp("bob");
            string gameId;
            lock (net.Server.Store.Sync)
                gameId = net.Server.Store.CreateGame(bobId, annId, 300, 5, DateTime.UtcNow).Id;
            var games = new GamesService(net.Runner, net.ApiUrl);

            var data = net.Await<Result<GameData, GamesService.GetGameDataErrorReason>>(
                cb => games.GetGameDataAsync(gameId, cb), games.UpdateTick).Unwrap();
            // The game has no result, so start and end ratings are both 1200.
            Assert.Equal((bobId, "bob", 1200, 1200), (data.WhitePlayer.Id, data.WhitePlayer.UserName,
                data.WhitePlayer.StartRating, data.WhitePlayer.EndRating));
            Assert.Equal((annId, "ann", 1200, 1200), (data.BlackPlayer.Id, data.BlackPlayer.UserName,
                data.BlackPlayer.StartRating, data.BlackPlayer.EndRating));

            var unknown = net.Await<Result<GameData, GamesService.GetGameDataErrorReason>>(
                cb => games.GetGameDataAsync("no-such-game", cb), games.UpdateTick);
            Assert.True(unknown.IsError);
        }

        [Fact]
        public void TournamentsListDataToursScoresAndSigning()
        {
            using var net = new NetHarness(Seed);
            var (annId, annTokens) = net.SignUp("ann");
            var tournaments = new TournamentsService(net.Runner, net.ApiUrl);
            // Every tournament call pumps this service while it waits.
            T Ask<T>(Action<Action<T>> call) => net.Await(call, tournaments.UpdateTick);

            var all = Ask<Result<TournamentHeadersChunk, TournamentsService.GetAllTournamentsErrorReason>>(
                tournaments.GetAllTournamentsDataAsync).Unwrap();
            var header = Assert.Single(all.Chunk);
            Assert.Equal(("later", TournamentStatus.WaitingForPlayers, TournamentSystem.Swiss), (header.Id, header.Status, header.System));
            var starting = Ask<Result<TournamentHeadersChunk, TournamentsService.GetStartingTournamentsErrorReason>>(
                tournaments.GetStartingTournamentsAsync).Unwrap();
            Assert.Equal("later", Assert.Single(starting.Chunk).Id);

            // A null reason means the sign-on succeeded.
            Assert.Null(Ask<TournamentsService.SignOnTournamentErrorReason?>(
                cb => tournaments.SignOnTournamentAsync("later", annTokens.AccessToken, cb)));
            var data = Ask<Result<TournamentData, TournamentsService.GetTournamentDataErrorReason>>(
                cb => tournaments.GetTournamentDataAsync("later", cb)).Unwrap();
            Assert.Equal(("Later Swiss", 3, 600, 5, 60, 30), (data.Name, data.ToursCount, data.MainTime, data.AdditionalTime,
                data.WaitForPlayersTime, data.BreakDuration));
            // The start was seeded 3600 s ahead; the range allows up to 100 s since seeding.
            Assert.InRange((data.StartDate - DateTime.UtcNow).TotalSeconds, 3500, 3600);
            Assert.Equal(("ann", 1200), (Assert.Single(data.Participants).UserName, data.Participants[0].Rating));
            Assert.Empty(Ask<Result<System.Collections.Generic.List<TournamentTourResult>, TournamentsService.GetTournamentToursErrorReason>>(
                cb => tournaments.GetTournamentToursAsync("later", cb)).Unwrap());
            var score = Assert.Single(Ask<Result<System.Collections.Generic.List<TournamentUserScore>, TournamentsService.GetTournamentScoresErrorReason>>(
                cb => tournaments.GetTournamentScoresAsync("later", cb)).Unwrap());
            // A player who has only signed on has a score of 0.
            Assert.Equal((annId, 0f), (score.UserId, score.Score));

            Assert.Null(Ask<TournamentsService.SignOffTournamentErrorReason?>(
                cb => tournaments.SignOffTournamentAsync("later", annTokens.AccessToken, cb)));
            Assert.Empty(Ask<Result<TournamentData, TournamentsService.GetTournamentDataErrorReason>>(
                cb => tournaments.GetTournamentDataAsync("later", cb)).Unwrap().Participants);
        }

        [Fact]
        public void SignOnWithABadTokenIsRefused()
        {
            using var net = new NetHarness(Seed);
            var (annId, _) = net.SignUp("ann");
            var tournaments = new TournamentsService(net.Runner, net.ApiUrl);
            string forged = Token(annId, DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds());

            Assert.Equal(TournamentsService.SignOnTournamentErrorReason.Unknown, net.Await<TournamentsService.SignOnTournamentErrorReason?>(
                cb => tournaments.SignOnTournamentAsync("later", forged, cb), tournaments.UpdateTick));
            // The refused sign-on leaves the participant list empty.
            Assert.Empty(net.Await<Result<TournamentData, TournamentsService.GetTournamentDataErrorReason>>(
                cb => tournaments.GetTournamentDataAsync("later", cb), tournaments.UpdateTick).Unwrap().Participants);
        }

        /// <summary>
        /// A three-part token with the given payload and a signature the stand-in did not make.
        /// </summary>
        private static string Token(string id, long exp)
        {
            // Base64url without padding, the encoding used for each token part.
            static string Part(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            // The parts are header, payload and signature joined by dots; exp is in Unix seconds.
            return Part("{\"alg\":\"HS256\",\"typ\":\"JWT\"}") + "." + Part($"{{\"Id\":\"{id}\",\"exp\":{exp}}}") + "." + Part("not-signed");
        }
    }
}
