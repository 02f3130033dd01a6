using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Example;
using Handlers;
using Misc;
using Networking;
using Networking.Api.Models;
using Networking.Api.Services;
using Stubs.Server;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// The stand-in servers in-process on free loopback ports and a fresh stand-in engine; frames
    /// run on the test's thread, paced to the wall clock while waiting for the network.
    /// </summary>
    public sealed class NetHarness : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "net-tests-" + Guid.NewGuid().ToString("N"));
        public readonly StandInServer Server;
        public readonly CoroutineRunner Runner;
        public readonly AuthService Auth;

        public string ApiUrl => Server.ApiUrl;

        public NetHarness(string seedJson = null, double noShowSeconds = 60, TimeSpan? accessTokenLifetime = null)
        {
            Directory.CreateDirectory(Folder);
            string seedFile = null;
            if (seedJson != null)
            {
                seedFile = Path.Combine(Folder, "seed.json");
                File.WriteAllText(seedFile, seedJson);
            }
            Server = StandInServer.Start(new ServerOptions
            {
                LogsFolder = Path.Combine(Folder, "logs"), SeedFile = seedFile,
                NoShowTimeout = TimeSpan.FromSeconds(noShowSeconds),
                AccessTokenLifetime = accessTokenLifetime ?? TimeSpan.FromMinutes(30)
            });

            Host.Reset();
            Host.DataRoot = ClientStart.DataRoot;
            Runner = new GameObject("Runner").AddComponent<CoroutineRunner>();
            Auth = new AuthService(Runner, ApiUrl);
        }

        public void Dispose()
        {
            Host.Reset();
            Server.Dispose();
        }

        /// <summary>
        /// Runs frames (the services' UpdateTick each frame, as the scenes do, then tick) until the
        /// condition holds or the wall-clock limit passes, sleeping sleepMs after each frame.
        /// </summary>
        public bool RunUntil(Func<bool> condition, double seconds = 10, Action tick = null, int sleepMs = 2)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                    return false;
                Host.RunFrame();
                Auth.UpdateTick();
                tick?.Invoke();
                Thread.Sleep(sleepMs);
            }
            return true;
        }

        /// <summary>
        /// Runs a service call that answers through a callback on UpdateTick and returns the answer.
        /// </summary>
        public T Await<T>(Action<Action<T>> call, Action tick = null)
        {
            bool done = false;
            T answer = default;
            call(result =>
            {
                answer = result;
                done = true;
            });
            if (!RunUntil(() => done, 10, tick))
                throw new TimeoutException("No answer from the service");
            return answer;
        }

        /// <summary>
        /// Registers a user through AuthService and makes its tokens the stored ones.
        /// </summary>
        public (string Id, AuthTokens Tokens) SignUp(string userName)
        {
            var tokens = Await<Networking.Api.Result<AuthTokens, AuthService.RegisterErrorReason>>(
                cb => Auth.RegisterAsync(userName, "secret-" + userName, cb)).Unwrap();
            SecretsHandler.UpdateAuth(tokens.AccessToken, tokens.RefreshToken);
            return (Networking.Api.TokenUtils.GetPayload<Networking.Api.JwtModelsVault.AccessToken>(tokens.AccessToken).ID, tokens);
        }

        /// <summary>
        /// A NetworkManager as a scene holds it, pointed at the stand-in.
        /// </summary>
        public NetworkManager CreateNetworkManager()
        {
            var manager = new GameObject("NetworkManager").AddComponent<NetworkManager>();
            SerializedFieldFiller.Set(manager, "_ipAddress", "127.0.0.1");
            SerializedFieldFiller.Set(manager, "_matchmakingPort", Server.Options.MatchmakingPort);
            SerializedFieldFiller.Set(manager, "_gamePort", Server.Options.GamePort);
            SerializedFieldFiller.Set(manager, "_tournamentPort", Server.Options.TournamentPort);
            return manager;
        }

        /// <summary>
        /// A loopback port where nothing listens (until someone takes it).
        /// </summary>
        public static ushort FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return (ushort)port;
        }

        /// <summary>
        /// An API address where nothing listens.
        /// </summary>
        public static string DeadUrl() => $"http://127.0.0.1:{FreePort()}/";
    }
}
