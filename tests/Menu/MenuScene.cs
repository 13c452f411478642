/*
 * Assembles the menu scene for tests entirely in code. It builds the persistent UI (loading
 * screen, level info with a score list, energy popup, gate info) and the menu (title, daily
 * button, scrolling map, level layout, and the level, gate, unlock and friend prefabs), setting
 * each field those components read. Each tree is created under an inactive root and activated only
 * once it is wired, and Load then runs one frame. Accessors expose the built buttons and the
 * scroll position, and Tap and PressBack feed input to the running scene.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tests.Menu
{
	// The "menu" scene's objects and the prefabs they instantiate, with the fields the scene sets.
	// Prefabs are kept under an inactive "prefabs" object: their copies come out live.
	class MenuScene
	{
		// Map layout: viewport 1000 wide, content 4000 (scroll range 3000); levels 1..3 at x 300, 900,
		// 1500 and the gate (before level 3) at 1200, so the levels scroll to 0.1, 0.3 and 0.5.
		public static readonly float[] LevelScroll = { 0.1f, 0.3f, 0.5f };

		/// <summary>
		/// Handles the tests inspect and drive, filled in by Load.
		/// </summary>
		public global::Menu menu;
		public Button title;
		public Button daily;
		public UILevelLayout layout;
		public RectTransform content;
		public UISwapImage mapImage;

		// The persistent UI (normally from the boot scene): loading screen, level and gate info, energy popup.
		public static UIPersistentElements Persistent()
		{
			GameObject root = Inactive("UIPersistentElements");
			UIPersistentElements p = root.AddComponent<UIPersistentElements>();
			GameObject prefabs = Child(root, "prefabs");
			prefabs.SetActive(false);
			// Starts hidden (shown = false); a test can call Show on it before loading the menu
			// and expect it gone afterwards.
			p.loadingScreen = Tweened<TweenVisible>(Child(root, "Loading"), false);
			p.dyingLightButton = Child(root, "DyingLightButton");

			// Given an Image because the level-info test reads the background texture from this
			// Image's material.
			UILevelInfo info = Child(root, "LevelInfo", typeof(RectTransform), typeof(Image)).AddComponent<UILevelInfo>();
			GameObject ig = info.gameObject;
			info.levelNameDisplay = Add<Text>(ig, "Name");
			info.goalImages = new[] { Add<Image>(ig, "Goal0"), Add<Image>(ig, "Goal1"), Add<Image>(ig, "Goal2") };
			info.backgroundDim = Add<TweenVisible>(root, "LevelInfoDim");
			info.weaponImage = Add<Image>(ig, "Weapon");
			info.inviteButton = Child(ig, "Invite");
			info.loginButton = Child(ig, "Login");
			info.scoreList = Child(ig, "Scores", typeof(RectTransform), typeof(ScrollRect)).AddComponent<UIScoreList>();
			// Vertical scrolling only.
			ScrollRect scroll = info.scoreList.GetComponent<ScrollRect>();
			scroll.horizontal = false;
			scroll.content = Add<RectTransform>(info.scoreList.gameObject, "Content");
			info.scoreList.noFriendsMessage = Child(info.scoreList.gameObject, "NoFriends");
			UIScoreListElement row = Child(prefabs, "ScoreRow", typeof(RectTransform)).AddComponent<UIScoreListElement>();
			row.userImage = Add<Image>(row.gameObject, "Image");
			row.userName = Add<Text>(row.gameObject, "Name");
			row.score = Add<Text>(row.gameObject, "Score");
			row.contentBounds = new Bounds(Vector3.zero, new Vector3(400f, 100f, 0f));
			info.scoreList.elementPrefab = row.gameObject;

			UIEnergyPopup energy = Child(root, "EnergyPopup").AddComponent<UIEnergyPopup>();
			// The energy popup is reached through the level info rather than the persistent root,
			// and the no-lives test finds it that way.
			info.energyPopup = energy;
			energy.energyDisplay = Add<UIEnergyDisplay>(energy.gameObject, "Energy");
			energy.energyDisplay.energyDisplay = Add<Text>(energy.energyDisplay.gameObject, "Count");
			energy.energyDisplay.rechargeTime = Add<UIDateTime>(energy.energyDisplay.gameObject, "Recharge");
			energy.energyDisplay.rechargeTime.time = Add<Text>(energy.energyDisplay.rechargeTime.gameObject, "Text");
			energy.cost = Add<Text>(energy.gameObject, "Cost");
			energy.image = Child(energy.gameObject, "Image");
			energy.purchaseButton = Child(energy.gameObject, "Purchase");
			energy.requestButton = Child(energy.gameObject, "Request");
			energy.backgroundDim = Add<TweenVisible>(root, "EnergyDim");
			energy.notifyFull = Add<Toggle>(energy.gameObject, "NotifyFull");

			// Uses the same 0.25 s scale tween as the loading screen and starts hidden.
			UIGateInfo gate = Tweened<UIGateInfo>(Child(root, "GateInfo"), false);
			p.gateInfo = gate;
			gate.level0Marker = Child(gate.gameObject, "Marker0");
			gate.level1Marker = Child(gate.gameObject, "Marker1");
			gate.level2Marker = Child(gate.gameObject, "Marker2");
			gate.waitTime = Add<UIDateTime>(gate.gameObject, "WaitTime");
			gate.waitTime.time = Add<Text>(gate.waitTime.gameObject, "Text");
			gate.playButton = Child(gate.gameObject, "Play");
			gate.backgroundDim = Add<TweenVisible>(root, "GateDim");
			gate.cost = Add<Text>(gate.gameObject, "Cost");

			p.levelInfo = info;
			// Activated last: Unity runs Awake and OnEnable only when an object becomes active, so
			// every field above is already set when the components start.
			root.SetActive(true);
			return p;
		}

		// Builds the scene (and the persistent UI if the boot scene left none), then runs its first frame.
		public static MenuScene Load()
		{
			// Builds the persistent UI only when no instance exists, so a test that built it first
			// (for example, to show the loading screen beforehand) keeps its own copy.
			if (UIPersistentElements.instance == null)
				Persistent();
			var s = new MenuScene();
			GameObject root = Inactive("Menu");
			GameObject prefabs = Child(root, "prefabs");
			prefabs.SetActive(false);

			global::Menu menu = s.menu = root.AddComponent<global::Menu>();
			menu.music = root.AddComponent<AudioSource>();
			menu.defaultMusic = Resources.Load<AudioClip>("Music/Menu");
			menu.dyingLightMusic = Resources.Load<AudioClip>("Music/Menu_DL");
			// The background sprite path map_0 is looked up under one of these directories; the
			// theme test expects Map/map_0 by default and Map_DL/map_0 when the reskin is active.
			menu.defaultMapDirectory = "Map/";
			menu.dyingLightMapDirectory = "Map_DL/";

			GameObject titleGo = Child(root, "Title", typeof(Image));
			menu.titleScreen = Tweened<TweenVisible>(titleGo, true);
			s.title = titleGo.AddComponent<Button>();
			// The whole title image is a button; a click on it goes to OnHideTitleScreenClicked,
			// and Tap(s.title) in the tests arrives here.
			s.title.onClick.AddListener(menu.OnHideTitleScreenClicked);
			menu.playButton = Child(titleGo, "Play");
			s.daily = Child(root, "DailyLevels", typeof(Image)).AddComponent<Button>();
			s.daily.onClick.AddListener(menu.ShowDailyLevels);

			GameObject mapGo = Child(root, "Map", typeof(RectTransform));
			// The viewport and content sizes behind the LevelScroll values.
			mapGo.GetComponent<RectTransform>().sizeDelta = new Vector2(1000f, 600f);
			ScrollRect scroll = mapGo.AddComponent<ScrollRect>();
			menu.scrollImageSwap = mapGo.AddComponent<UIScrollImageSwap>();
			menu.scrollImageSwap.imageLoadDistance = 2000f;
			menu.scrollImageSwap.imageUnloadDistance = 3000f;
			s.content = scroll.content = Add<RectTransform>(mapGo, "Content");
			s.content.sizeDelta = new Vector2(4000f, 600f);
			s.mapImage = Child(s.content.gameObject, "Background", typeof(RectTransform)).AddComponent<UISwapImage>();
			s.mapImage.spritePath = "map_0";

			UILevelLayout layout = s.layout = Add<UILevelLayout>(s.content.gameObject, "Levels");
			layout.manager = menu;
			layout.segments = new[] { new LevelPathSegment { start = 1, end = 3, points = new[] {
				Point(300f, LevelPathSegmentPointType.LEVEL), Point(900f, LevelPathSegmentPointType.LEVEL),
				Point(1200f, LevelPathSegmentPointType.GATE), Point(1500f, LevelPathSegmentPointType.LEVEL) } } };
			// One spiral prefab is shared by level and gate buttons. A level button can end up
			// parented under a UILevelButtonSpiral, which is why Level(n) finds buttons by their
			// text rather than by position in the tree.
			Transform spiral = Child(prefabs, "Spiral").transform;
			spiral.gameObject.AddComponent<UILevelButtonSpiral>().spiral = Child(spiral.gameObject, "Swirl").transform;

			// The Image and Button added here are what the tests read for colour and interactable
			// state.
			UILevelButton button = Child(prefabs, "LevelButton", typeof(RectTransform), typeof(Image), typeof(Button)).AddComponent<UILevelButton>();
			button.GetComponent<Image>().sprite = Resources.Load<Sprite>("Map/level_button");
			button.text = Add<Text>(button.gameObject, "Number");
			button.star0 = Child(button.gameObject, "Star0");
			button.star1 = Child(button.gameObject, "Star1");
			button.star2 = Child(button.gameObject, "Star2");
			button.shadowlessSprite = Resources.Load<Sprite>("Map/level_button_current");
			button.spiralPrefab = spiral;
			// The unlock effect; its explosion child starts inactive, and the unlock test expects
			// the effect gone after 3 s.
			UILevelButtonUnlock unlock = button.unlockPrefab = Child(prefabs, "LevelUnlock").AddComponent<UILevelButtonUnlock>();
			unlock.blocker = Add<Image>(unlock.gameObject, "Blocker");
			unlock.explosion = Add<Animator>(unlock.gameObject, "Explosion");
			unlock.explosion.gameObject.SetActive(false);
			unlock.animationName = "Explode";
			layout.levelButton = button;

			UIGateButton gate = Child(prefabs, "GateButton", typeof(RectTransform), typeof(Image), typeof(Button)).AddComponent<UIGateButton>();
			gate.checkmark0 = Child(gate.gameObject, "Check0");
			gate.checkmark1 = Child(gate.gameObject, "Check1");
			gate.checkmark2 = Child(gate.gameObject, "Check2");
			gate.spiralPrefab = spiral;
			layout.gateButton = gate;

			UIMap map = menu.map = mapGo.AddComponent<UIMap>();
			map.levelLayout = layout;
			map.scroll = scroll;
			map.scrollParent = s.content;
			// The points lie on y = 0, so this offset is what lifts the player's marker: level 3
			// at x 1500 puts the marker at local (1500, 80, 0).
			map.offset = new Vector2(0f, 80f);
			map.friendPrefab = Child(prefabs, "MapFriend").AddComponent<UIMapFriend>();
			map.friendPrefab.userImage = Add<Image>(map.friendPrefab.gameObject, "Picture");

			// Activated only after all wiring, for the same reason as in Persistent. The single
			// Step then runs Start and the first Update, and that frame is the state the tests
			// assert on.
			root.SetActive(true);
			PlayerLoop.Step();
			return s;
		}

		/// <summary>
		/// The normalized horizontal position from 0 to 1, compared against LevelScroll.
		/// </summary>
		public float scrolled { get { return menu.map.scroll.horizontalNormalizedPosition; } }
		public UIMapFriend[] friends { get { return content.GetComponentsInChildren<UIMapFriend>(); } }
		public UIGateButton gate { get { return layout.GetComponentInChildren<UIGateButton>(true); } }
		/// <summary>
		/// Both lookups pass true to include inactive objects, so locked or hidden buttons still
		/// count.
		/// </summary>
		public UILevelButton[] levels { get { return layout.GetComponentsInChildren<UILevelButton>(true); } }

		// The button showing level number n (1-based), wherever the spiral has moved it.
		public UILevelButton Level(int n)
		{
			// Matches on the number text. Array.Find returns null when no button shows n, and
			// returns the first match if more than one does.
			return Array.Find(levels, b => b.text.text == n.ToString());
		}

		// A tap as the event system delivers it: every click handler on the object gets it.
		public static void Tap(Component target)
		{
			// Calls each click handler directly instead of raycasting through the event system.
			// The button is set to Left because a UI Button ignores other buttons. Any
			// interactable or active check is left to each handler, so a non-interactable Button
			// still ignores the tap.
			var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, pointerPress = target.gameObject };
			foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
				handler.OnPointerClick(data);
		}

		public static void PressBack()
		{
			// Key down for one frame and up on the next, so code that polls the key sees a single
			// press followed by a release.
			PlayerLoop.SetKey(KeyCode.Escape, true);
			PlayerLoop.Step();
			PlayerLoop.SetKey(KeyCode.Escape, false);
			PlayerLoop.Step();
		}

		static LevelPathSegmentPoint Point(float x, LevelPathSegmentPointType type)
		{
			return new LevelPathSegmentPoint(new Vector2(x, 0f), type);
		}

		// A panel that scales in and out over 0.25 s (the other areas' scenes use it too).
		internal static T Tweened<T>(GameObject go, bool shown) where T : TweenVisible
		{
			// Scale is 0 when hidden and 1 when shown, 0.25 s each way; the tests wait 0.3 s so
			// the tween has finished before they check.
			go.AddComponent<TweenVisibleTransform>().settings = new TweenVisibleTransformSettings
			{
				type = TransformTweenType.SCALE,
				shownValue = Vector3.one,
				hiddenValue = Vector3.zero,
				showSettings = Tests.Cpt.TweenVisibleTests.Timing(0.25f),
				hideSettings = Tests.Cpt.TweenVisibleTests.Timing(0.25f)
			};
			T t = go.AddComponent<T>();
			t.defaultShown = shown;
			return t;
		}

		static GameObject Inactive(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name);
			// worldPositionStays false keeps the child's local position, rotation and scale at
			// their defaults instead of adjusting them to hold a world position.
			go.transform.SetParent(parent.transform, false);
			foreach (Type t in components)
				go.AddComponent(t);
			return go;
		}

		static T Add<T>(GameObject parent, string name) where T : Component
		{
			return Child(parent, name).AddComponent<T>();
		}
	}
}
