/*
 * Drives the league screen's two scroll views: a horizontal strip of league icons and a vertical
 * rating list built from pooled objects. Before showing, it fetches one header and two delimiter
 * objects from the pool. After showing, an unlocked league fills the list in the order top group,
 * mid delimiter, middle group, low delimiter, low group. It then starts a one-second countdown and
 * animates both scrolls toward the current league and the player's row. A locked league only
 * highlights the icons. List rows, the pooled decorations, the player's row and the remaining time
 * are shared fields. Hiding returns every list child to the pool and drops the league-finished
 * subscription.
 */
using UnityEngine;

using UnityEngine.UI;
using JalriNor.Global;
using JalriNor.Skeleton;
using System.Collections.Generic;
using FenriNo.Menu.Utils;
using JalriNor.Logic.Actions;
using System.Collections;
using JalriNor.Localization;
using FenriNo.AppLogic.League.Common.Profile;
using System.Linq;
using System;
using FenriNo.Menu.Effects;
using FenriNo.AppLogic.Chest.Common.Reward;
using FenriNo.AppLogic.League.Client.Localization;
using FenriNo.AppLogic.League.Common.Settings;
using FenriNo.AppLogic.Reward.Common.Settings;
using FenriNo.AppLogic.Consumables.Common.Reward;
using FenriNo.Skeleton.Events;
using FenriNo.Skeleton.Messages;



namespace FenriNo.AppLogic.League.Client.Ui
{
    /// <summary>
    /// Handle receives league updates and rebuilds the whole list through UpdateLeagueData, whether
    /// or not the list was already filled.
    /// </summary>
    public class ZUiLeagueScreenController : ZUiBaseWidget, ZIEventHandler<ZProfileEventLeagueUpdated>, ZIMessageHandler<ZProfileEventLeagueUpdated>
    {
        [SerializeField] private ZButton _backButton;
        [SerializeField] private ZButton _helpButton;
        public ZButton backButton { get { return _backButton; } }
        public ZButton helpButton { get { return _helpButton; } }
        
        [SerializeField] private Transform _trScrollContent;
        [SerializeField] private UnityEngine.UI.ScrollRect _leagueScroll;
        [SerializeField] private GameObject _goTarget;
        [SerializeField] private Text _textLeagueName;
        [SerializeField] private Text _textLeagueEndTime;
        [SerializeField] private Text _textLeagueHeader;
        [SerializeField] private ZUiLeagueIconSelectionWidget[] _leagueIconWidgets;
        private GameObject _scrollHeader;
        private GameObject _scrollDelimeterMid;
        private GameObject _scrollDelimeterLow;
        /// <summary>
        /// Remaining league time; each update sets it, and each tick of CoUpdateTimer decreases it
        /// by one second.
        /// </summary>
        private TimeSpan _spanTimeLeft;
        
        /// <summary>
        /// Icon widgets of the horizontal strip; both CoMoveTopScrollBar and UpdateLeagueSelection
        /// search this array.
        /// </summary>
        [SerializeField] private ZUiLeagueIconSelectionWidget[] _leagueIconSelections;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private GameObject _scrollContent;
        /// <summary>
        /// Row of the last non-bot user added to the list; CoUpdateScrollBar scrolls the list to
        /// it.
        /// </summary>
        private GameObject _heroScrollItem;
        /// <summary>
        /// Played through the aspect action for both scroll views, each time with a "target" object
        /// and a position parameter.
        /// </summary>
        [SerializeField] private ZAction _scrollAction;
        [SerializeField] private ZAspectAction _aspectAction;
        /// <summary>
        /// Set in DoDidShow and cleared in DoDidHide; CoUpdateTimer keeps ticking only while it is
        /// true.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// Handle of the running countdown, kept so that a new update can stop the old countdown
        /// before starting another.
        /// </summary>
        private Coroutine _timerCoroutine;

        protected override void DoWillShow(object context)
        {
            //устанавливает первоначальные компоненты для линии рейтинга (заголовок, конечную и промежуточную - как это указано в дизайне)
            InitScrollComponents();
        }

        protected override void DoDidShow(object context)
        {
            //выставляем чтобы линия рейтинга сразу обрамляла экран
            _leagueScroll.horizontalNormalizedPosition = 1f;
            // This flag must be set before UpdateLeagueData starts CoUpdateTimer below, because
            // the timer loop checks it before its first wait.
            _isActive = true;
            _textLeagueHeader.text = ZLocalization.String("league_screen_header");

            //через короткое время линия рейтинга будет двигаться таким образом, чтобы сменить иконку лиги
            StartCoroutine(CoMoveTopScrollBar());
            
            //блур фрейма лобби
            ZBlurManager.instance.EnableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));

            // Only the unlocked path fills the rating list and starts the timer and the list
            // scroll; the locked path builds no rows.
            if (!ZLeagueManager.instance.isLocked)
            {
                // если ЛИГА не заморожена значит игрок уже в ней прошел обучение
                UpdateLeagueData(ZLeagueManager.instance.leagueData);
                // Started only after UpdateLeagueData has filled the list, because it reads
                // _heroScrollItem and the content height.
                StartCoroutine(CoUpdateScrollBar());

                // обновляем отчет о повышении лиги (если есть)
                ZLeagueManager.instance.TryShowPersonDialog(true);
            }
            else
            {
                // если ЛИГА заморожена значит игрок еще не в ней
                UpdateLeagueSelection(ZLeagueManager.instance.leagueData);
                ZLeagueManager.instance.ShowLeagueNotAvailable();
            }

            // удаляем старые сообщения для избежания дублирования попапов и их зацепления за экран лиг
            var events = ZLeagueManager.instance.eventHolder.Get<ZProfileEventLeaguePositionChanged>();
            // Walking from the last index down keeps every remaining index valid even if Remove
            // shortens the same list.
            for (var i = events.Count - 1; i > -1; --i) ZLeagueManager.instance.eventHolder.Remove(events[i]);

            //подписываемся на событие если игрок вылетит из лиги
            ZLeagueManager.instance.leagueFinished += OnLeagueCompleted; 

            ZObjectExtEvent.SendEvent(this, "league_screen_opened");
        }

        protected override void DoWillHide()
        {
            //удаляем блур
            ZBlurManager.instance.DisableBlur(ZUiManager.instance.GetFrame(ZUiFrameKey.lobbyBackgroundFrame));
            //обнуляем содержимое scrollView
            ResetScrollComponents();

            //отписываемся от события если игрок вылетит из лиги
            ZLeagueManager.instance.leagueFinished -= OnLeagueCompleted;
        }

        protected override void DoDidHide()
        {
            _isActive = false;
            // возвращаем в начальное положение (скоорее для устранения багов)
            _leagueScroll.horizontalNormalizedPosition = 1f;
        }

        public void Handle(ZProfileEventLeagueUpdated message)
        {
            //видимо по умолчанию юзкейс лиги один - обновить информацию по лиге
            UpdateLeagueData(message);
        }

        public void OnBackButtonClick()
        {
            // Puts the rating list back at its top, since 1 is the top end of a vertical
            // ScrollRect, before leaving the screen.
            _scrollRect.verticalNormalizedPosition = 1;
            ZUiManager.instance.ShowPreviousScreen();
        }

        private IEnumerator CoUpdateTimer()
        {
            // Each pass waits one second, subtracts one second from _spanTimeLeft and reformats
            // the text; clearing _isActive or calling StopCoroutine ends the loop.
            while (_isActive)
            {
                yield return new WaitForSeconds(1);
                _spanTimeLeft = _spanTimeLeft.Subtract(TimeSpan.FromSeconds(1));
                _textLeagueEndTime.text = String.Format(ZLocalization.String("league_time_text"), ZMenuUtils.GetString(_spanTimeLeft, 0));
            }
        }

        private void OnLeagueCompleted()
        {
            // When the league finishes while this screen is shown, switches to the lobby screen.
            ZUiManager.instance.ShowScreen("lobby_screen", null);
        }

        private IEnumerator CoMoveTopScrollBar()
        {
            // Waits one second before moving the icon strip, which DoDidShow placed at its right
            // end.
            yield return new WaitForSeconds(1f);

            var currentLeagueType = (ZLeagueSettings.Type) ZLeagueManager.instance.leagueData.currentLeagueSettings.id;
            // First throws if no icon widget matches the current league type.
            var iconWidget = (from x in _leagueIconSelections where x.leagueName == currentLeagueType select x).First();
            float targetPosition = 1f;

            // Horizontal offset of the icon within the strip content: the parent's x, plus the
            // parent's width, plus the icon's own local x.
            var iconWidgetOffset = iconWidget.gameObject.transform.parent.localPosition.x + iconWidget.gameObject.transform.parent.GetComponent<RectTransform>().rect.width + iconWidget.gameObject.transform.localPosition.x;
            // Maps the offset to a normalized position that centres the icon; offsets within half
            // a viewport of either end snap to 0 or 1. Example: viewport 400, content 1200 and
            // offset 700 give (700 - 200) / (1200 - 400) = 0.625.
            if (iconWidgetOffset < _leagueScroll.viewport.rect.width / 2f) // is it close to a start
                targetPosition = 0;
            else if (iconWidgetOffset > _leagueScroll.content.rect.width - _leagueScroll.viewport.rect.width / 2f) // is it close to the end
                targetPosition = 1;
            else
            {
                targetPosition = (iconWidgetOffset - _leagueScroll.viewport.rect.width / 2f) / (_leagueScroll.content.rect.width - _leagueScroll.viewport.rect.width);
                targetPosition = Mathf.Clamp01(targetPosition);
            }

            // The strip's movement is animated by the aspect action, which gets the target
            // position and the scroll object as parameters.
            _aspectAction.PlayAction(_scrollAction, new KeyValuePair<string, object>(ZActionKey.position, targetPosition), new KeyValuePair<string, object>("target", _leagueScroll.gameObject));
        }

        /// <summary>
        /// делает линия рейтинга аккуратной в центре экрана
        /// </summary>
        /// <returns></returns>
        private IEnumerator CoUpdateScrollBar()
        {
            // Waits 0.1 seconds before reading the sizes of the freshly filled list.
            yield return new WaitForSeconds(0.1f);
            float scrollContenetHeight = _scrollContent.GetComponent<RectTransform>().sizeDelta.y;
            // Normalized distance of the player's row from the content top, taken from its y minus
            // half its height. Example: y -300, height 100 and content height 1000 give |-350| /
            // 1000 = 0.35, so the list scrolls to 1 - 0.35 = 0.65.
            float nearestPositionNormalized = Mathf.Clamp01(Mathf.Abs(_heroScrollItem.GetComponent<RectTransform>().localPosition.y - _heroScrollItem.GetComponent<RectTransform>().sizeDelta.y / 2) / scrollContenetHeight);
            var action = _aspectAction.PlayAction(_scrollAction, new KeyValuePair<string, object>("target", _scrollRect.gameObject), new KeyValuePair<string, object>(ZActionKey.position, 1f - nearestPositionNormalized));
            // The event is sent only after the scroll action has finished.
            yield return ZMonoBehaviourExtAction.WaitAction(this, action);
            ZObjectExtEvent.SendEvent(this, "league_position_scrolled");
        }

        /// <summary>
        /// заполнение информации по лиге (заголовока, линии, отображения времени и т.д.)
        /// </summary>
        /// <param name="leagueData"></param>
        private void UpdateLeagueData(ZProfileEventLeagueUpdated leagueData)
        {
            // A null update is ignored, and the current list and timer stay as they are.
            if (leagueData != null)
            {
                UpdateLeagueSelection(leagueData);
                // A second update while the screen is shown finds rows already present. Reset
                // returns all of them to the pool, including the header and delimiters, so Init
                // must fetch new decorations before FillScrollView uses them.
                if (_trScrollContent.childCount > 0)
                {
                    ResetScrollComponents();
                    InitScrollComponents();
                }
                FillScrollView(leagueData);
                
                // set league name
                var leagueName = ZLeagueTextKeys.GetLeagueName((ZLeagueSettings.Type) leagueData.currentLeagueSettings.id);
                _textLeagueName.text = string.Format(ZLocalization.String("league_screen_name_text"), leagueName);

                //set timeLeft
                _spanTimeLeft = leagueData.timeLeft;
                _textLeagueEndTime.text = string.Format(ZLocalization.String("league_time_text"), ZMenuUtils.GetString(_spanTimeLeft, 0));
                //запущено простое ожидание времени до след. обновления
                if (_timerCoroutine != null)
                    StopCoroutine(_timerCoroutine);
                // Stopping the earlier coroutine first keeps a single countdown running; two
                // countdowns would each subtract a second per tick.
                _timerCoroutine = StartCoroutine(CoUpdateTimer());
            }
        }

        //является ли текущая лига той, котораю зарегистрирована со стороны сервера - обновление изображений (подсвеи левель лиги)
        private void UpdateLeagueSelection(ZProfileEventLeagueUpdated leagueData)
        {
            // Passes the current league type to every icon widget in the strip.
            foreach (var widget in _leagueIconSelections)
            {
                widget.UpdateLeagueSelection((ZLeagueSettings.Type) leagueData.currentLeagueSettings.id);
            }
        }

        /// <summary>
        /// заполнение линии рейтинга - картинки, имени, очков
        /// </summary>
        /// <param name="leagueData"></param>
        private void FillScrollView(ZProfileEventLeagueUpdated leagueData)
        {
            // The current league's settings split leagueUserSettings into three consecutive
            // ranges. Example: playersAmount 20, groupTop 3 and groupLow 5 give a middle group of
            // 12, so the ranges are users 0-2, 3-14 and 15-19.
            int groupTop = leagueData.currentLeagueSettings.groupTop;
            int playerAmountMid = leagueData.currentLeagueSettings.playersAmount - leagueData.currentLeagueSettings.groupTop - leagueData.currentLeagueSettings.groupLow;
            int groupLow = leagueData.currentLeagueSettings.groupLow;

            // SetParent appends each object as the last child, so the order of these calls is the
            // on-screen order.
            AddToScroolView(_scrollHeader);
            // The header shows the top group's rewards and also receives the league settings and
            // remaining time for its hook; the delimiters receive only their own group's rewards.
            _scrollHeader.GetComponent<ZUiLeagueScrollHeaderWidget>().Setup( leagueData.currentLeagueSettings.rewardsTop
                , leagueData.currentLeagueSettings
                , leagueData.currentLeagueSettings.id, leagueData.timeLeft);
            AddUsersArrayToScroll(leagueData.leagueUserSettings.Take(groupTop).ToArray());
            AddToScroolView(_scrollDelimeterMid);
            _scrollDelimeterMid.GetComponent<ZUiLeagueScrollDelimeterWidget>().Setup(leagueData.currentLeagueSettings.rewardsMid);
            // If the user list is shorter than the settings imply, Skip and Take return fewer
            // users rather than failing.
            AddUsersArrayToScroll(leagueData.leagueUserSettings.Skip(groupTop).Take(playerAmountMid).ToArray());
            AddToScroolView(_scrollDelimeterLow);
            _scrollDelimeterLow.GetComponent<ZUiLeagueScrollDelimeterWidget>().Setup(leagueData.currentLeagueSettings.rewardsLow);
            AddUsersArrayToScroll(leagueData.leagueUserSettings.Skip(groupTop + playerAmountMid).Take(groupLow).ToArray());
        }

        /// <summary>
        /// добавление оппонентов в линию рейтинга
        /// </summary>
        /// <param name="usersSettingsArra"></param>
        private void AddUsersArrayToScroll(ZLeagueUserSettings[] usersSettingsArra)
        {
            for (int i = 0; i < usersSettingsArra.Length; i++)
            {
                // Every user row comes from the pool under the same key, and ResetScrollComponents
                // later returns it there.
                GameObject scrollItem = ZLeaguePrefabric.instance.GetObject("league_list_item");
                scrollItem.GetComponent<ZUiLeagueScrollItemWidget>().Setup(usersSettingsArra[i]);
                AddToScroolView(scrollItem);
                
                // If several users are not bots, the last one added becomes the hero row.
                if (usersSettingsArra[i].isBot == false)
                    _heroScrollItem = scrollItem;
            }
        }

        /// <summary>
        /// Добавление в линию рейтинга деталей верстки (разделительные линии, заголовок)
        /// </summary>
        /// <param name="scroolItem"></param>
        private void AddToScroolView(GameObject scroolItem)
        {
            // Activates the object and appends it to the list content. Its scale is reset to 1 and
            // its z to 0, while its x and y are kept.
            scroolItem.SetActive(true);
            scroolItem.transform.SetParent(_trScrollContent);
            scroolItem.transform.localScale = Vector3.one;
            scroolItem.transform.localPosition = new Vector3(scroolItem.transform.localPosition.x, scroolItem.transform.localPosition.y, 0);
        }

        /// <summary>
        /// Инициализация разных компоненов линии рейтига
        /// </summary>
        private void InitScrollComponents()
        {
            // The three decorations are fetched hidden, and AddToScroolView activates them when
            // FillScrollView places them. The two delimiters are separate objects from the same
            // pool key, so the mid and low rows can show different rewards.
            _scrollHeader = ZLeaguePrefabric.instance.GetObject("league_list_header");
            _scrollHeader.SetActive(false);
            _scrollDelimeterMid = ZLeaguePrefabric.instance.GetObject("league_list_delimeter");
            _scrollDelimeterMid.SetActive(false);
            _scrollDelimeterLow = ZLeaguePrefabric.instance.GetObject("league_list_delimeter");
            _scrollDelimeterLow.SetActive(false);
        }

        /// <summary>
        /// Удаление компоентов верстки линии рейтинга при закрытии экрана
        /// </summary>
        private void ResetScrollComponents()
        {
            // Children are first copied to a list, because reparenting them inside a loop over the
            // transform would change the set being enumerated.
            List<Transform> itemsToRemove = new List<Transform>();
            foreach (Transform childTransform in _trScrollContent)
                itemsToRemove.Add(childTransform);
            foreach (Transform transform in itemsToRemove)
            {
                // Each child is moved under this widget, hidden, and returned to the pool by its
                // widget type; header and delimiter widgets first stop their coroutines through
                // DropSetup.
                transform.SetParent(this.transform);
                transform.gameObject.SetActive(false);
                var headerWidget = transform.GetComponent<ZUiLeagueScrollHeaderWidget>();
                var delimeterWidget = transform.GetComponent<ZUiLeagueScrollDelimeterWidget>();
                var itemWidget = transform.GetComponent<ZUiLeagueScrollItemWidget>();
                if (headerWidget != null)
                {
                    headerWidget.DropSetup();
                    ZLeaguePrefabric.instance.DropObject(headerWidget.gameObject);
                }
                if (itemWidget != null)
                {
                    ZLeaguePrefabric.instance.DropObject(itemWidget.gameObject);
                }
                    
                if (delimeterWidget != null)
                {
                    delimeterWidget.DropSetup();
                    ZLeaguePrefabric.instance.DropObject(delimeterWidget.gameObject);
                }
            }
        }
    }
}
