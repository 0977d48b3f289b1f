/*
 * Builds the scrollable PvE map once, after the PvE manager has its level and location settings,
 * by stacking location tiles, level widgets, gates and a king castle into a vertical layout, and
 * then refreshes it on each show. The build fills dictionaries of level widgets, tile transforms,
 * per-location road checkpoints, gates and boss widgets, and the show handlers read them to update
 * stars, bosses, roads and gates from the profile, so they expect the build to have finished. On
 * show it moves the level widgets onto their own canvas, draws the roads and may scroll to the
 * last played level. The raid button runs either a supplied task or an opponent search, with the
 * map buttons locked and the background blurred.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenriNo.AppLogic.Pvp.Client;
using FenriNo.AppLogic.Pve.Common.Profile;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Pve.Common.Settings.Ext;
using FenriNo.Common.Utils;
using FenriNo.Menu.Effects;
using FenriNo.Menu.Utils;
using JalriNor;
using JalriNor.Global;
using JalriNor.Logic.Actions;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Settings.Common;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveMapScreenController : ZUiBaseWidget
    {
        #region Events

        /// <summary>
        /// Raised once for each raid that starts, right after its coroutine begins; clicks ignored
        /// during a running raid do not raise it.
        /// </summary>
        public event Action eventRaidButtonClicked;

        #endregion

        #region Properties
        
        /// <summary>
        /// When set, CoRaid yields this task instead of the default opponent search, so no search
        /// screen is opened and the blur is removed as soon as the task ends.
        /// </summary>
        public Func<IEnumerator> raidButtonTask { get; set; }
        public ZUiPveRaidButtonWidget raidButton => _buttonRaid;
        public ZButton backButton => _buttonHome;
        public ZUiPveHomeWidget homeWidget => _homeWidget;
        public ZUiPveJailWidget jailWidget => _jailWidget;
        
        /// <summary>
        /// Read in DoDidShow; when false the view keeps its current scroll position on show.
        /// </summary>
        public bool autoScroll
        {
            get => _autoScroll;
            set => _autoScroll = value;
        }

        #endregion

        #region Private fields

        private const string _prefabLevelName = "level_widget";
        
        /// <summary>
        /// Keyed by location id: BuildLocation indexes it for every location and DrawHomeRoad reads
        /// "garden", so each of these ids needs an entry or the indexer throws.
        /// </summary>
        [SerializeField] private StringColorDictionary _roadColorsDict = new StringColorDictionary();

        /// <summary>
        /// Level number to widget, including the king castle's boss widget for the final level.
        /// </summary>
        private Dictionary<int, ZUiPveLevelWidget> _levelWidgetsDict = new Dictionary<int, ZUiPveLevelWidget>();
        /// <summary>
        /// Level number to the RectTransform of the tile hosting it, used as the scroll target;
        /// entries are recorded even for tiles where no widget was spawned.
        /// </summary>
        private Dictionary<int, RectTransform> _levelsLocationsDict = new Dictionary<int, RectTransform>();
        private Dictionary<string, LineRenderer> _locationRoadRenderers = new Dictionary<string, LineRenderer>();
        /// <summary>
        /// Location id to its level widgets in build order; road points follow this order, and the
        /// first "garden" entry is where the home road ends.
        /// </summary>
        private Dictionary<string, List<ZUiPveLevelWidget>> _levelsPerLocationDict = new Dictionary<string, List<ZUiPveLevelWidget>>();
        private Dictionary<string, ZUiPveGateWidget> _gatesDict = new Dictionary<string, ZUiPveGateWidget>();
        
        /// <summary>
        /// Boss widgets in build order; UpdateLevelsView shows the first whose starsCount is
        /// negative.
        /// </summary>
        private List<ZUiPveLevelBossWidget> _bossLevelWidgets = new List<ZUiPveLevelBossWidget>();

        private ZUiPveKingCastleWidget _kingCastleWidget;

        /// <summary>
        /// Non-null while a raid runs, which makes further raid clicks no-ops.
        /// </summary>
        private Coroutine _raidCoroutine;

        private bool _autoScroll = true;
         
        #endregion

        #region Unity API
        
        [SerializeField] private Camera _uiCamera;

        [Header("Bottom Panel")]
        [SerializeField] private GameObject _bottomPanel;
        [SerializeField] private ZButton _buttonHome;
        [SerializeField] private ZUiPveRaidButtonWidget _buttonRaid;

        [Header("Scrollable View")]
        [SerializeField] private VerticalLayoutGroup _verticalLayoutGroup;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private Canvas _canvasLevelWidgets;
        [SerializeField] private ZUiPveHomeWidget _homeWidget;
        
        [Header("Roads")]
        [SerializeField] private Canvas _canvasRoads;
        [SerializeField] private GameObject _roadRendererPrefab;

        [Header("Actions")]
        [SerializeField] private ZAspectAction _aspectAction;
        [SerializeField] private ZAction _scrollAction;
        /// <summary>
        /// Taken from the first location tile that has a jail component.
        /// </summary>
        private ZUiPveJailWidget _jailWidget;

        /// <summary>
        /// The build is a coroutine because it has to wait for the settings, so DoInit returns
        /// before the map exists.
        /// </summary>
        protected override void DoInit()
        {
            StartCoroutine(CoBuildPveMap());
        }

        protected override void DoWillShow(object context)
        {
            UpdateLevelsView(ZNewGlob<ZPveManager>.instance.profileData);
        }

        protected override void DoDidShow(object context)
        {
            // Passing true keeps each widget at its current world position while it moves from its
            // tile onto the level canvas.
            foreach (var prefab in _levelWidgetsDict)
            {
                prefab.Value.transform.SetParent(_canvasLevelWidgets.transform, true);
            }

            // Road points are anchor world positions converted into road-canvas space, so they are
            // computed after the widgets have settled.
            DrawHomeRoad();
            UpdateRoads();
            UpdateGates();

            if (autoScroll)
            {
                // The indexer throws if lastPlayedLevel is not a built level number.
                var trTarget = GetLastLevelTransform();
                if (!trTarget.IsVisibleFrom(_uiCamera))
                {
                    // Animates only when the target tile is not visible from the UI camera.
                    StartCoroutine(CoScrollTo(trTarget));
                }
            }

            ZObjectExtEvent.SendEvent(this,"pve_screen_opened");
        }

        #endregion

        #region Public API
        
        /// <summary>
        /// A click while a raid is running is ignored.
        /// </summary>
        public void OnRaidButtonClicked()
        {
            if (_raidCoroutine == null)
            {
                _raidCoroutine = StartCoroutine(CoRaid());

                if (eventRaidButtonClicked != null)
                {
                    eventRaidButtonClicked();
                }
            }
        }

        public void OnBackToLobbyScreenButtonClicked()
        {
            ZNewGlob<ZUiManager>.instance.ShowScreen("lobby_screen", null);
        }

        /// <summary>
        /// Returns the live dictionary values, including the king castle's boss widget.
        /// </summary>
        public IEnumerable<ZUiPveLevelWidget> GetLevelWidgets()
        {
            return _levelWidgetsDict.Values;
        }

        public void ShowBottomPanel()
        {
            _bottomPanel.SetActive(true);
        }

        public void HideBottomPanel()
        {
            _bottomPanel.SetActive(false);
        }

        /// <summary>
        /// Jumps at once, with the same position formula as CoScrollTo; needs a jail widget.
        /// Example: jail at local y -900 with height 200 gives |-900-100| = 1000, and with a min
        /// height of 4000 that is 0.25, so the normalized position is 0.75 (1 is the top).
        /// </summary>
        public void ScrollToJail()
        {
            var jailTransform = _jailWidget.GetComponent<RectTransform>();
            var layoutTransform = _verticalLayoutGroup.GetComponent<RectTransform>();
            var minHeight = LayoutUtility.GetMinHeight(layoutTransform);
            var posY = Mathf.Clamp01((Mathf.Abs(layoutTransform.InverseTransformPoint(jailTransform.position).y -
                jailTransform.sizeDelta.y / 2)) / minHeight);
            _scrollRect.verticalNormalizedPosition = 1 - posY;
        }

        public IEnumerator CoAppearHero()
        {
            yield return jailWidget.CoAppearHero(_aspectAction);
        }

        /// <summary>
        /// After the scroll finishes, the hero leaves the jail, but only if a jail was found during
        /// the build.
        /// </summary>
        public IEnumerator CoScrollToHome()
        {
            var trTarget = homeWidget.GetComponent<RectTransform>();
            yield return CoScrollTo(trTarget);

            if (jailWidget != null)
            {
                yield return jailWidget.CoDisappearHero(_aspectAction);
            }
        }

        #endregion

        #region Private API

        private RectTransform GetLastLevelTransform()
        {
            var lastLevel = ZNewGlob<ZPveManager>.instance.profileData.lastPlayedLevel;
            return _levelsLocationsDict[lastLevel];
        }
        
        /// <summary>
        /// Turns the target's distance from the layout's top into a 0..1 fraction of the layout's
        /// min height, then plays the scroll action with 1 minus that fraction and waits for it to
        /// end.
        /// </summary>
        private IEnumerator CoScrollTo(RectTransform trTarget)
        {
            var layoutTransform = _verticalLayoutGroup.GetComponent<RectTransform>();
            var minHeight = LayoutUtility.GetMinHeight(layoutTransform);
            var posY = Mathf.Clamp01((Mathf.Abs(layoutTransform.InverseTransformPoint(trTarget.position).y -
                                                      trTarget.sizeDelta.y / 2)) / minHeight);
            var anim = _aspectAction.PlayAction(_scrollAction, new[]
            {
                new KeyValuePair<string, object>("target", _scrollRect.gameObject),
                new KeyValuePair<string, object>(ZActionKey.position, 1 - posY)
            });
            yield return this.WaitAction(anim);
        }

        /// <summary>
        /// mapProgress decides only which levels are updated; their stars and awaited flag are read
        /// from the manager's profile data.
        /// </summary>
        private void UpdateLevelsView(FenriNo.AppLogic.Pve.Common.Profile.ZProfileDataPve mapProgress)
        {
            foreach (var pair in _levelWidgetsDict)
            {
                var levelNo = pair.Key;
                if (mapProgress.levelsProgress.ContainsKey(levelNo))
                {
                    var stars = ZNewGlob<ZPveManager>.instance.profileData.levelsProgress[levelNo];
                    var isLevelAwaited = ZNewGlob<ZPveManager>.instance.profileData.lastPlayedLevel == levelNo;
                    pair.Value.UpdateView(stars, isLevelAwaited);
                }
            }

            // All bosses are hidden first, then only the earliest built boss with negative stars
            // is shown.
            Array.ForEach(_bossLevelWidgets.ToArray(), bossWidget => bossWidget.HideBoss());
            var bossVisibleWidget = _bossLevelWidgets.Find(x => x.starsCount < 0);
            if (bossVisibleWidget != null)
            {
                bossVisibleWidget.ShowBoss();
            }
            // The king castle boss is also shown when it is a different skin from the visible boss
            // and still has negative stars; this reads _kingCastleWidget, which only the "lab"
            // build sets.
            if(bossVisibleWidget != null && 
               bossVisibleWidget.settings.skin != _kingCastleWidget.bossWidget.settings.skin &&
               _kingCastleWidget.bossWidget.starsCount < 0)
            {
                _kingCastleWidget.bossWidget.ShowBoss();
            }
        }

        /// <summary>
        /// Each location is built and then its gate, and "lab" is built as the last location, whose
        /// final level becomes the king castle. Since every object is made the first sibling, later
        /// objects sit higher in the layout, so the map reads from the bottom up.
        /// </summary>
        private IEnumerator CoBuildPveMap()
        {
            yield return new WaitUntil(() => ZNewGlob<ZPveManager>.instance.levelsSettings != null);
            yield return new WaitUntil(() => ZNewGlob<ZPveManager>.instance.locationsSettings != null);

            foreach (var locationSettings in ZNewGlob<ZPveManager>.instance.locationsSettings.pveLocationSettingsList)
            {
                BuildLocation(locationSettings, locationSettings.idLocation == "lab");
                BuildGate(locationSettings);
            }

            // MinSize makes the content's height equal to the layout's min height, which the
            // scroll formulas divide by.
            var verticalFitter = _verticalLayoutGroup.GetComponent<ContentSizeFitter>();
            if (verticalFitter == null)
            {
                verticalFitter = _verticalLayoutGroup.gameObject.AddComponent<ContentSizeFitter>();
            }
            verticalFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            verticalFitter.verticalFit = ContentSizeFitter.FitMode.MinSize;
        }

        /// <summary>
        /// The returned GameObject is only an empty named object; tiles, castle and map are
        /// parented to the layout, not to it.
        /// </summary>
        private GameObject BuildLocation(ZPveLocationSettings locationSettings, bool isLastLocation = false)
        {
            var location = new GameObject("location_" + locationSettings.idLocation);
            // The counter is reset before this location's first GetNextLocationObject call.
            ZNewGlob<ZPrefabric>.instance.ResetLocationTypeCounter();

            if (locationSettings.isContainsNewMap)
            {
                var mapsGo = ZNewGlob<ZPrefabric>.instance.GetLocationMapObject(locationSettings.idLocation,
                    _verticalLayoutGroup.transform);
                mapsGo.transform.SetAsFirstSibling();
            }

            // A location's levels are the settings whose skin matches the location's skin, in list
            // order.
            var levelsLocationSettings = ZSettingsManager.instance.GetSettings<ZPveLevelSettingsHolder>()
                .pveLevelSettingsList.FindAll(x=> x.skin == ZPveSettingsUtil.GetSkinByLocationId(locationSettings.idLocation));

            // For the last location the loop skips the final level, which becomes the king castle;
            // with 10 levels, indices 0 to 8 get tiles.
            var lastLevel = isLastLocation ? levelsLocationSettings.Count - 1 : levelsLocationSettings.Count;
            for (var i = 0; i < lastLevel; i++)
            {
                var levelSettings = levelsLocationSettings[i];
                var locationGo =
                    ZNewGlob<ZPrefabric>.instance.GetNextLocationObject(locationSettings.idLocation,
                        _verticalLayoutGroup.transform);

                var locationLevelUi = locationGo.GetComponent<ZUiPveLocationItemWidget>();
                _levelsLocationsDict[levelSettings.levelNo] = locationGo.GetComponent<RectTransform>();

                // Only the first tile that carries a jail component becomes the jail.
                TryShowJail(locationGo);
                var levelWidget = SetupLevelWidget(locationLevelUi, levelSettings);
                // Making each tile the first sibling places it above the ones built before it.
                locationGo.transform.SetAsFirstSibling();
                if (levelWidget != null)
                {
                    // Add throws if two levels share a level number.
                    _levelWidgetsDict.Add(levelSettings.levelNo, levelWidget);
                    SaveRoadCheckpoint(locationSettings, levelWidget);
                    if (levelWidget is ZUiPveLevelBossWidget)
                    {
                        _bossLevelWidgets.Add(levelWidget as ZUiPveLevelBossWidget);
                    }
                }
            }

            if (isLastLocation)
            {
                var lastLevelSettings =
                    levelsLocationSettings.FindLast(x => x != null);
                // An empty level list or a final level that is not a Boss throws here, which ends
                // the build coroutine.
                if (lastLevelSettings != null && lastLevelSettings.type == ZPveLevelSettings.Type.Boss)
                {
                    var goKingCastle =
                        ZNewGlob<ZPrefabric>.instance.GetLocationKingCastleObject(_verticalLayoutGroup.transform);

                    _kingCastleWidget = goKingCastle.GetComponent<ZUiPveKingCastleWidget>();
                    _levelsLocationsDict[lastLevelSettings.levelNo] = goKingCastle.GetComponent<RectTransform>();

                    _kingCastleWidget.Setup(lastLevelSettings);

                    _levelWidgetsDict.Add(lastLevelSettings.levelNo, _kingCastleWidget.bossWidget);
                    _bossLevelWidgets.Add(_kingCastleWidget.bossWidget);
                    
                    SaveRoadCheckpoint(locationSettings, _kingCastleWidget.bossWidget);

                    goKingCastle.transform.SetAsFirstSibling();
                }
                else
                {
                    throw new ArgumentException("Last level in pve settings is not Boss level");
                }
            }

            // Every location gets its own road renderer, tinted from _roadColorsDict.
            var roadRenderer = BuildLineRenderer();
            roadRenderer.name = string.Format("{0}_{1}", roadRenderer.name, locationSettings.idLocation);
            var locationColor = _roadColorsDict[locationSettings.idLocation];
            roadRenderer.startColor = locationColor;
            roadRenderer.endColor = locationColor;
            _locationRoadRenderers.Add(locationSettings.idLocation, roadRenderer.GetComponent<LineRenderer>());

            return location;
        }

        private void TryShowJail(GameObject goLocation)
        {
            if (_jailWidget == null)
            {
                _jailWidget = goLocation.GetComponent<ZUiPveJailWidget>();
                if (_jailWidget != null)
                {
                    _jailWidget.Switch(true);
                }
            }
        }

        /// <summary>
        /// Resetting local position and scale after parenting lines the renderer up with the road
        /// canvas, in whose local space the points are computed.
        /// </summary>
        private LineRenderer BuildLineRenderer()
        {
            var goRenderer = Instantiate(_roadRendererPrefab);
            goRenderer.transform.parent = _canvasRoads.transform;
            goRenderer.transform.localPosition = Vector3.zero;
            goRenderer.transform.localScale = Vector3.one;
            return goRenderer.GetComponent<LineRenderer>();
        }

        /// <summary>
        /// Returns null when the tile has no location item widget or the factory spawns nothing,
        /// and BuildLocation then skips registration.
        /// </summary>
        private ZUiPveLevelWidget SetupLevelWidget(ZUiPveLocationItemWidget locationItemWidget, ZPveLevelSettings levelSettings)
        {
            ZUiPveLevelWidget levelUi = null;

            if (locationItemWidget != null)
            {
                levelUi = ZNewGlob<ZUiPveLevelWidgetFactory>.instance.Spawn(levelSettings,
                    locationItemWidget.levelWidgetPosition,
                    Quaternion.identity,
                    locationItemWidget.transform);

                if (levelUi != null)
                {
                    levelUi.Setup(levelSettings);
                }
            }

            return levelUi;
        }

        private void BuildGate(ZPveLocationSettings locationSettings)
        {
            var locCondition = ZNewGlob<ZPveManager>.instance
                .locationsSettings
                .pveLocationSettingsList
                .Find(a => a.idLocation == locationSettings.idLocation)
                .condition;
            // Gates are added as first siblings after the location's tiles, so each gate sits
            // above its location.
            var gateObject =
                ZNewGlob<ZPrefabric>.instance.GetLocationGateObject(locationSettings.idLocation,
                    _verticalLayoutGroup.transform);
            var gateWidget = gateObject.GetComponent<ZUiPveGateWidget>();
            gateWidget.locationId = locationSettings.idLocation;
            gateWidget.UpdateView(ZNewGlob<ZPveManager>.instance.profileData);
            gateObject.transform.SetAsFirstSibling();
            // Add throws on a duplicate location id; gates are refreshed again on every show.
            _gatesDict.Add(locationSettings.idLocation, gateWidget);
        }

        private void SaveRoadCheckpoint(ZPveLocationSettings locationSettings, ZUiPveLevelWidget levelWidget)
        {
            var idLocation = locationSettings.idLocation;
            if (_levelsPerLocationDict.ContainsKey(idLocation))
            {
                _levelsPerLocationDict[idLocation].Add(levelWidget);
            }
            else
            {
                var levels = new List<ZUiPveLevelWidget>();
                levels.Add(levelWidget);
                _levelsPerLocationDict.Add(idLocation, levels);
            }
        }

        private void UpdateGates()
        {
            foreach (var gate in _gatesDict)
            {
                gate.Value.UpdateView(ZNewGlob<ZPveManager>.instance.profileData);
            }
        }

        /// <summary>
        /// Only locations present in the profile's locationsProgress get a road, and levels whose
        /// starsCount is -2 are left out. Example: five levels with two at -2 give a three-point
        /// line; a location with no points keeps its renderer unchanged.
        /// </summary>
        private void UpdateRoads()
        {
            foreach (var pair in _levelsPerLocationDict)
            {
                if (ZNewGlob<ZPveManager>.instance.profileData.locationsProgress.ContainsKey(pair.Key))
                {
                    var levels = pair.Value;
                    var points = new List<Vector3>();

                    foreach (var level in levels)
                    {
                        if (level.starsCount != -2)
                        {
                            // Only the first anchor of each level is used.
                            var point = _canvasRoads.transform.InverseTransformPoint(level.GetComponent<ZUiPveRoadAnker>().ankers[0].position);
                            points.Add(point);
                        }
                    }

                    if (points.Count > 0)
                    {
                        var roadRenderer = _locationRoadRenderers[pair.Key];
                        DrawRoads(points, roadRenderer);
                    }
                }
            }
        }

        private void DrawRoads(List<Vector3> ankersPositions, LineRenderer roadRenderer)
        {
            // positionCount is reset to the list size, so points left from an earlier, longer road
            // are dropped.
            roadRenderer.positionCount = ankersPositions.Count;
            for (int i = 0; i < ankersPositions.Count; i++)
            {
                roadRenderer.SetPosition(i, ankersPositions[i]);
            }
        }

        /// <summary>
        /// Joins the home anchor to the first garden level in the garden colour, building a new
        /// line renderer on each call; it needs a "garden" checkpoint list.
        /// </summary>
        private void DrawHomeRoad()
        {
            var home = _canvasRoads.transform.InverseTransformPoint(_homeWidget.GetComponent<ZUiPveRoadAnker>().ankers[0].position);
            var gardenLvl1 = _canvasRoads.transform.InverseTransformPoint(_levelsPerLocationDict["garden"][0].GetComponent<ZUiPveRoadAnker>().ankers[0].position);
            var points = new List<Vector3>();
            points.Add(home);
            points.Add(gardenLvl1);
            var lineGo = BuildLineRenderer();
            lineGo.startColor = _roadColorsDict["garden"];
            lineGo.endColor = _roadColorsDict["garden"];
            DrawRoads(points, lineGo);
        }

        /// <summary>
        /// Locks both buttons and blurs the lobby background, then runs either raidButtonTask or an
        /// opponent search job that opens the search screen with the mode settings when it
        /// succeeds.
        /// </summary>
        private IEnumerator CoRaid()
        {
            _buttonHome.interactable = false;
            _buttonRaid.isInteractable = false;
            ZNewGlob<ZBlurManager>.instance.EnableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
            
            var searchScreenRequested = false;
            if(raidButtonTask != null)
            {
                yield return raidButtonTask();
            }
            else
            {
                var job = new ZJobSearchOpponent(null);
                yield return this.ScheduleAndWaitJob(job);
                if(job.ans.isSuccessful)
                {
                    searchScreenRequested = true;
                    ZNewGlob<ZUiManager>.instance.ShowScreen("search_opponent_screen", job.ans.gameplayModeSettings);
                }
            }

            // Buttons and the running flag are released before the blur wait, so a new raid can
            // start while the blur is still on.
            _buttonHome.interactable = true;
            _buttonRaid.isInteractable = true;
            _raidCoroutine = null;
            // When the search-opponent screen was requested, the blur stays on until it is shown.
            if (searchScreenRequested)
            {
                yield return new WaitWhile(() => !ZNewGlob<ZUiManager>.instance.IsScreenShown("search_opponent_screen"));
            }
            ZNewGlob<ZBlurManager>.instance.DisableBlur(ZNewGlob<ZUiManager>.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
        }
        
        #endregion
    }
}
