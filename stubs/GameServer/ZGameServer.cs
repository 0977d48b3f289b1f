// Stands in for the game's server, which is not rebuilt. Listens on 127.0.0.1 and answers each
// request from what earlier requests stored (profiles by id, saved profiles, leaderboard entries,
// session tokens, kept in a file of its data folder across its restarts), from its clock, and from
// the settings data that ships with the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using FenriNo.AppLogic.Consumables.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Profile;
using FenriNo.AppLogic.Defence.Common.Settings;
using FenriNo.AppLogic.Defence.Common.Settings.Ext;
using FenriNo.AppLogic.Dungeon.Common.Settings;
using FenriNo.AppLogic.Upgrade.Common.Settings;
using FenriNo.Common.Settings.Gameplay;
using FenriNo.Common.Settings.Profile;
using FenriNo.AppLogic.Leaderboard.Common.Protocol.V1;
using FenriNo.AppLogic.Profile.Common;
using FenriNo.AppLogic.Profile.Common.Protocol.V1;
using FenriNo.AppLogic.Ritual.Common.Profile.Ext;
using FenriNo.AppLogic.Ritual.Common.Settings;
using FenriNo.AppLogic.Settings.Common.Serialization;
using FenriNo.AppLogic.Settings.Common.Protocol.V1;
using FenriNo.AppLogic.Time.Common.Protocol.V1;
using FenriNo.AppLogic.VersionControl.Common.Protocol.V1;
using JalriNor.Network.Common.Protocol;
using JalriNor.Network.Common.Protocol.Connection;
using JalriNor.Network.Common.Protocol.General;
using JalriNor.Network.Service.PurchaseVerification.Common.Protocol.V1;
using JalriNor.Network.Service.SessionRecovery.Common.Protocol.V1;
using WebSocketSharp.Server;

namespace GameServer
{
    public class ZGameServer : IDisposable
    {
        public class Session
        {
            public string token;
            public string profileId;
        }

        /// <summary>
        /// What the server keeps across its restarts, in one file of its data folder.
        /// </summary>
        public class Stored
        {
            public Dictionary<string, ZProfileData> profiles = new Dictionary<string, ZProfileData>();
            public Dictionary<string, ZLeaderboardUserInfo> leaderboard = new Dictionary<string, ZLeaderboardUserInfo>();
            public Dictionary<string, Session> sessionsByToken = new Dictionary<string, Session>();
        }

        private const string _servicePath = "/";

        private const string _storedFileName = "server.json";

        private readonly object _lock = new object();

        private readonly WebSocketServer _webSocketServer;

        private readonly ZISerializer _serializer = new ZJsonSerializer();

        private readonly Stored _stored;

        private readonly Dictionary<string, ZProfileData> _profiles;

        private readonly Dictionary<string, ZLeaderboardUserInfo> _leaderboard;

        private readonly Dictionary<string, Session> _sessionsByToken;

        private readonly ZGameServerData _data = new ZGameServerData();

        public int port { get; private set; }

        /// <summary>
        /// The folder the server keeps its data in: what it stored and the settings bunch it serves.
        /// </summary>
        public string dataFolder { get; private set; }

        /// <summary>
        /// Every type a request or answer may carry: the protocol messages and the profile events
        /// that saved snapshots hold.
        /// </summary>
        public List<Type> messageTypes { get; private set; }

        /// <summary>
        /// Reads what an earlier run stored in dataFolder, if anything.
        /// </summary>
        public ZGameServer(int port, string dataFolder)
        {
            this.port = port;
            this.dataFolder = dataFolder;
            var storedFile = Path.Combine(dataFolder, _storedFileName);
            _stored = File.Exists(storedFile) ? _serializer.Deserialize<Stored>(File.ReadAllBytes(storedFile)) : new Stored();
            _profiles = _stored.profiles;
            _leaderboard = _stored.leaderboard;
            _sessionsByToken = _stored.sessionsByToken;
            messageTypes = ZProtocolsUtility.GetMessageTypes().ToList();
            messageTypes.AddRange(typeof(ZProfileEvent).Assembly.GetTypes()
                .Where(type => typeof(ZProfileEvent).IsAssignableFrom(type) && !type.IsAbstract));

            _webSocketServer = new WebSocketServer(IPAddress.Loopback, port);
            _webSocketServer.AddWebSocketService(_servicePath, () => new ZGameServerConnection(this));
        }

        /// <summary>
        /// The port of the server url in the network config that ships with the game.
        /// </summary>
        public static int ReadConfiguredPort()
        {
            return new Uri(ZGameServerData.ReadServerUrl()).Port;
        }

        public void Start()
        {
            _webSocketServer.Start();
        }

        public void Stop()
        {
            if (_webSocketServer.IsListening)
            {
                _webSocketServer.Stop();
            }
        }

        /// <summary>
        /// Stops, then waits for an answer still being computed, so that its data folder is no longer
        /// written once this returns.
        /// </summary>
        public void Dispose()
        {
            Stop();
            lock (_lock)
            {
            }
        }

        /// <summary>
        /// Closes every open connection; what the server stored stays, so a client can recover its
        /// session on the next connection.
        /// </summary>
        public void DropConnections()
        {
            var sessions = _webSocketServer.WebSocketServices[_servicePath].Sessions;
            foreach (var id in sessions.ActiveIDs.ToList())
            {
                sessions.CloseSession(id);
            }
        }

        /// <summary>
        /// The answer to one request, carrying the request's transaction id, or null for a message
        /// that wants no answer.
        /// </summary>
        public object Answer(object request, ZGameServerConnection connection)
        {
            ZProtocolMessage answer;
            lock (_lock)
            {
                answer = Compute(request, connection);
            }
            if (answer != null)
            {
                answer.transactionId = ((ZProtocolMessage)request).transactionId;
            }
            return answer;
        }

        private ZProtocolMessage Compute(object request, ZGameServerConnection connection)
        {
            if (request is ZClientConnectRequest) return Connect((ZClientConnectRequest)request, connection);
            if (request is ZClientGetSessionTokenRequest) return GetSessionToken(connection);
            if (request is ZClientTryRecoverSessionRequest) return TryRecoverSession((ZClientTryRecoverSessionRequest)request, connection);
            if (request is ZClientSyncTimeRequest) return SyncTime((ZClientSyncTimeRequest)request);
            if (request is ZClientCheckAppVersionRequest) return CheckAppVersion((ZClientCheckAppVersionRequest)request);
            if (request is ZClientSyncSettingsRequest) return SyncSettings((ZClientSyncSettingsRequest)request);
            if (request is ZClientLoginRequest) return Login((ZClientLoginRequest)request, connection);
            if (request is ZClientSaveProfileRequest) return SaveProfile((ZClientSaveProfileRequest)request);
            if (request is ZClientPutRequest) return PutLeaderboard((ZClientPutRequest)request);
            if (request is ZClientListRequest) return ListLeaderboard((ZClientListRequest)request);
            if (request is ZClientPurchaseVerificationRequest) return VerifyPurchase((ZClientPurchaseVerificationRequest)request);
            if (request is ZClientFacebookBindRequest) return FacebookBind((ZClientFacebookBindRequest)request);
            if (request is ZClientFacebookAcceptBindingRequest) return FacebookAcceptBinding((ZClientFacebookAcceptBindingRequest)request);
            if (request is ZProtocolNotification) return null;

            return new ZServerErrorNotification
            {
                responseAnsCode = ZServerErrorNotification.AnsCode.wrongMessageReceived,
                errorMessage = string.Format("{0} is not a request this server answers", request.GetType().Name)
            };
        }

        private ZProtocolMessage Connect(ZClientConnectRequest request, ZGameServerConnection connection)
        {
            var known = ZProtocolsUtility.protocols.ToList();
            var unknown = request.protocols.Where(protocol => !known.Contains(protocol)).ToList();
            if (unknown.Count > 0)
            {
                return new ZServerConnectResponse
                {
                    ansCode = ZServerConnectResponse.AnsCode.wrongParameters,
                    errorMessage = "unknown protocols: " + string.Join(", ", unknown)
                };
            }

            connection.session = new Session();
            return new ZServerConnectResponse { ansCode = ZServerConnectResponse.AnsCode.ok, sessionId = connection.connectionId };
        }

        private ZProtocolMessage GetSessionToken(ZGameServerConnection connection)
        {
            return new ZServerGetSessionTokenResponse { ansCode = ZSimpleAnsCode.ok, sessionToken = NewToken(SessionOf(connection)) };
        }

        /// <summary>
        /// A known token hands its session (with the profile logged in on it) to this connection;
        /// either way the connection's session gets a fresh token.
        /// </summary>
        private ZProtocolMessage TryRecoverSession(ZClientTryRecoverSessionRequest request, ZGameServerConnection connection)
        {
            if (string.IsNullOrEmpty(request.sessionToken))
            {
                return new ZServerTryRecoverSessionResponse
                {
                    ansCode = ZServerTryRecoverSessionResponse.AnsCode.wrongParameters,
                    updatedSessionToken = NewToken(SessionOf(connection))
                };
            }

            Session recovered;
            var code = ZServerTryRecoverSessionResponse.AnsCode.recoveringFailed;
            if (_sessionsByToken.TryGetValue(request.sessionToken, out recovered))
            {
                connection.session = recovered;
                code = ZServerTryRecoverSessionResponse.AnsCode.recoveredSuccessfully;
            }

            return new ZServerTryRecoverSessionResponse { ansCode = code, updatedSessionToken = NewToken(SessionOf(connection)) };
        }

        private ZProtocolMessage SyncTime(ZClientSyncTimeRequest request)
        {
            return new ZServerSyncTimeResponse
            {
                ansCode = ZSimpleAnsCode.ok,
                clientTime = request.clientTime,
                serverTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
        }

        private ZProtocolMessage CheckAppVersion(ZClientCheckAppVersionRequest request)
        {
            bool playable = !string.IsNullOrEmpty(request.version) && _data.playableVersions.Contains(request.version);
            return new ZServerCheckAppVersionResponse
            {
                ansCode = playable ? ZServerCheckAppVersionResponse.AnsCode.playable : ZServerCheckAppVersionResponse.AnsCode.needUpdate
            };
        }

        private ZProtocolMessage SyncSettings(ZClientSyncSettingsRequest request)
        {
            var response = new ZServerSyncSettingsResponse { version = _data.settingsVersion };
            if (request.version == _data.settingsVersion)
            {
                response.ansCode = ZServerSyncSettingsResponse.Ans.upToDate;
            }
            else
            {
                response.ansCode = ZServerSyncSettingsResponse.Ans.needUpdate;
                response.filesToUpdate = _data.SettingsFileUrls(dataFolder);
            }
            return response;
        }

        /// <summary>
        /// No id: a new profile for the given name. An id: the profile stored under it.
        /// </summary>
        private ZProtocolMessage Login(ZClientLoginRequest request, ZGameServerConnection connection)
        {
            ZProfileData profile = null;
            string error = null;

            if (string.IsNullOrEmpty(request.userId))
            {
                if (string.IsNullOrEmpty(request.userName) || request.userName.Trim().Length == 0)
                {
                    error = "a new profile needs a name";
                }
                else
                {
                    profile = NewProfile(request.userName.Trim());
                    _profiles[profile.id] = profile;
                }
            }
            else if (!_profiles.TryGetValue(request.userId, out profile))
            {
                error = string.Format("no profile with id {0}", request.userId);
            }

            if (profile == null)
            {
                return new ZServerLoginResponse { ansCode = ZServerLoginResponse.AnsCode.wrongParameters, errorMessage = error };
            }

            profile.lastActiveTime = DateTime.UtcNow;
            SessionOf(connection).profileId = profile.id;
            Store();
            return new ZServerLoginResponse { ansCode = ZServerLoginResponse.AnsCode.ok, profileData = profile };
        }

        /// <summary>
        /// A new player's profile: the first level of the progress settings, the starting consumables of the shipped settings, the hero, the orb-stealing chance, the room objects, the upgradable objects and the gold and orbs generators at their first grade, two totem slots and six inventory slots for orbs (those with an
        /// unlock condition in the shipped settings locked), and the defence inventory with the two
        /// base maps and a free slot, each locked as the shipped settings' lockedSlots say.
        /// </summary>
        private ZProfileData NewProfile(string userName)
        {
            var profile = new ZProfileData();
            profile.id = Guid.NewGuid().ToString("N");
            profile.user.name = userName;
            profile.hero.grade = 1;
            var progress = _data.Settings<ZProgressSettings>();
            profile.progress.level = progress != null && progress.levels.Count > 0 ? progress.levels.Min(x => x.value) : 1;
            var baseOrbProbability = _data.Settings<ZBaseOrbProbabilitySettings>();
            profile.dungeon.baseOrbProbability.grade = 1;
            profile.dungeon.baseOrbProbability.probability = baseOrbProbability != null ? baseOrbProbability.grades[1] : 0f;
            // The room objects of the grade table and the objects the upgrades table names start at their first grade.
            var objectGrades = _data.Settings<ZGradeRoomObjectTableSettings>();
            objectGrades?.items.Where(x => x.grade == 1).ToList().ForEach(x => profile.dungeon.objectsGrades[x.type] = 1);
            var upgrades = _data.Settings<ZUpgradeTableSettings>();
            upgrades?.items.ForEach(x => profile.upgrades.grades[x.targetObjectKey] = 1);
            var goldGenerator = _data.Settings<ZGoldGeneratorTableSettings>();
            if (goldGenerator != null && goldGenerator.grades.ContainsKey(1))
            {
                profile.dungeon.goldGenerator.grade = 1;
                profile.dungeon.goldGenerator.value = goldGenerator.grades[1].value;
                profile.dungeon.goldGenerator.duration = goldGenerator.grades[1].duration;
            }
            var orbsGenerator = _data.Settings<ZOrbsGeneratorTableSettings>();
            if (orbsGenerator != null && orbsGenerator.grades.ContainsKey(1))
            {
                profile.dungeon.orbsGenerator.grade = 1;
                profile.dungeon.orbsGenerator.duration = orbsGenerator.grades[1].duration;
                profile.dungeon.orbsGenerator.valuesRange = orbsGenerator.grades[1].valuesRange.Clone();
            }
            var slotsUnlock = _data.Settings<ZOrbSlotsUnlockSettings>();
            profile.ritual.orbsContainer.AddSlots(8);
            profile.ritual.orbsContainer.slots.ForEach(slot => slot.locked = slotsUnlock != null && slotsUnlock.slotsConditions.ContainsKey(slot.id));
            profile.ritual.slotIds.AddRange(new[] { 0, 1 });
            profile.ritual.orbInventory.slotIds.AddRange(new[] { 2, 3, 4, 5, 6, 7 });
            var consumables = _data.Settings<ZConsumablesGeneralSettings>();
            if (consumables != null)
            {
                profile.consumables.gold = consumables.initialGoldValue;
                profile.consumables.gems = consumables.initialGemsValue;
                profile.consumables.keys.value = consumables.initialKeys;
                profile.consumables.keys.maxValue = consumables.maxKeys;
                profile.consumables.powerUps = new Dictionary<ZGpPowerUpType, int>(consumables.initialPowerUps);
                profile.consumables.chips = new Dictionary<string, int>(consumables.initialChips);
            }
            var defence = _data.Settings<ZDefenceGeneralSettings>();
            for (var i = 0; i < 3; i++)
            {
                profile.defence.inventory.Add(new ZProfileDataDefenceMapUnsealedSlot
                {
                    index = i,
                    locked = defence != null && defence.lockedSlots.ContainsKey(i) && defence.lockedSlots[i],
                    map = i < 2 && defence != null ? defence.CreateBaseMap() : null
                });
            }
            return profile;
        }

        /// <summary>
        /// Each snapshot is the profile after its events; they are applied in order, so the stored
        /// profile ends as the last one.
        /// </summary>
        private ZProtocolMessage SaveProfile(ZClientSaveProfileRequest request)
        {
            if (string.IsNullOrEmpty(request.userId) || !_profiles.ContainsKey(request.userId))
            {
                return new ZServerSaveProfileResponse
                {
                    ansCode = ZServerSaveProfileResponse.AnsCode.wrongParameters,
                    errorMessage = string.Format("no profile with id {0}", request.userId)
                };
            }
            if (request.snapshots.Any(snapshot => snapshot.profile == null || snapshot.profile.id != request.userId))
            {
                return new ZServerSaveProfileResponse
                {
                    ansCode = ZServerSaveProfileResponse.AnsCode.wrongParameters,
                    errorMessage = "a snapshot holds no profile or another profile"
                };
            }

            foreach (var snapshot in request.snapshots)
            {
                var profile = snapshot.profile;
                profile.lastActiveTime = DateTime.UtcNow;
                _profiles[request.userId] = profile;
                Console.WriteLine("profile {0} saved after {1}", request.userId,
                    string.Join(", ", snapshot.events.Select(profileEvent => profileEvent.GetType().Name)));
            }
            Store();
            return new ZServerSaveProfileResponse { ansCode = ZServerSaveProfileResponse.AnsCode.ok };
        }

        private ZProtocolMessage PutLeaderboard(ZClientPutRequest request)
        {
            if (request.userInfo == null || string.IsNullOrEmpty(request.userInfo.userId) || !_profiles.ContainsKey(request.userInfo.userId))
            {
                return new ZServerPutResponse { ansCode = ZServerPutResponse.AnsCode.forbiddenRequest, errorMessage = "unknown player" };
            }
            _leaderboard[request.userInfo.userId] = request.userInfo;
            Store();
            return new ZServerPutResponse { ansCode = ZServerPutResponse.AnsCode.ok };
        }

        /// <summary>
        /// Entries ordered by power, then level, at most limit of them (all when limit is not
        /// positive).
        /// </summary>
        private ZProtocolMessage ListLeaderboard(ZClientListRequest request)
        {
            IEnumerable<ZLeaderboardUserInfo> entries = _leaderboard.Values
                .OrderByDescending(entry => entry.power)
                .ThenByDescending(entry => entry.userLevel);
            if (request.limit > 0)
            {
                entries = entries.Take(request.limit);
            }
            return new ZServerListResponse { ansCode = ZServerListResponse.AnsCode.ok, results = entries.ToList() };
        }

        /// <summary>
        /// No store can be asked from here, so a well-formed receipt is never confirmed.
        /// </summary>
        private ZProtocolMessage VerifyPurchase(ZClientPurchaseVerificationRequest request)
        {
            bool wellFormed = request.purchase != null && !string.IsNullOrEmpty(request.purchase.receipt) && !string.IsNullOrEmpty(request.purchase.productId);
            return new ZServerPurchaseVerificationResponse
            {
                ansCode = wellFormed ? ZServerPurchaseVerificationResponse.AnsCode.cannotBeVerified : ZServerPurchaseVerificationResponse.AnsCode.wrongParameters
            };
        }

        /// <summary>
        /// The social network cannot be asked from here, so no access token is taken as valid.
        /// </summary>
        private ZProtocolMessage FacebookBind(ZClientFacebookBindRequest request)
        {
            ZProfileData profile;
            bool known = !string.IsNullOrEmpty(request.profileId) && _profiles.TryGetValue(request.profileId, out profile);
            return new ZServerFacebookBindResponse
            {
                ansCode = known ? ZServerFacebookBindResponse.AnsCode.invalidAccessToken : ZServerFacebookBindResponse.AnsCode.wrongParameters
            };
        }

        private ZProtocolMessage FacebookAcceptBinding(ZClientFacebookAcceptBindingRequest request)
        {
            ZProfileData profile;
            bool known = !string.IsNullOrEmpty(request.profileId) && _profiles.TryGetValue(request.profileId, out profile);
            return new ZServerFacebookAcceptBindingResponse
            {
                ansCode = known ? ZServerFacebookAcceptBindingResponse.AnsCode.invalidAccessToken : ZServerFacebookAcceptBindingResponse.AnsCode.wrongParameters
            };
        }

        private Session SessionOf(ZGameServerConnection connection)
        {
            if (connection.session == null)
            {
                connection.session = new Session();
            }
            return connection.session;
        }

        /// <summary>
        /// Gives the session a fresh token; its old token recovers nothing any more.
        /// </summary>
        private string NewToken(Session session)
        {
            if (session.token != null)
            {
                _sessionsByToken.Remove(session.token);
            }
            session.token = Guid.NewGuid().ToString("N");
            _sessionsByToken[session.token] = session;
            Store();
            return session.token;
        }

        /// <summary>
        /// Writes what the server stored into its data folder (through a temporary file, so that a
        /// stop halfway leaves the earlier file whole).
        /// </summary>
        private void Store()
        {
            Directory.CreateDirectory(dataFolder);
            var storedFile = Path.Combine(dataFolder, _storedFileName);
            File.WriteAllBytes(storedFile + ".tmp", _serializer.Serialize(_stored));
            File.Move(storedFile + ".tmp", storedFile, true);
        }
    }
}
