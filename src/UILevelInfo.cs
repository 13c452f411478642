/*
 * Level details popup. Show fills the goal icons, the day title, the score list, the background
 * textures and the weapon sprite for one LevelInfo, then opens through the base UIPopup Show with
 * the close callback. Play either opens the energy popup when energy is empty, or sets
 * LevelConfig.levelId, unregisters from the back button and hands control to the play callback
 * while suppressing the close callback. Awake gives the popup its own copy of the background
 * material; Update feeds that copy an inverse transform matrix every frame, and OnDestroy destroys
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelInfo : UIPopup
{
    public Text levelNameDisplay;
    public Image[] goalImages;
    public UIPurchaseScreen purchaseScreen;
    public UIEnergyPopup energyPopup;
    public TweenVisible backgroundDim;

	public UIScoreList scoreList;

    public GameObject inviteButton;
    public GameObject loginButton;

    public Image weaponImage;

    protected RectTransform _transform;
    protected Image _backgroundImage;
    protected Material _backgroundImageMaterial;

    protected LevelInfo _level;

    protected System.Action _playCallback;

    protected override void Awake()
    {
        base.Awake();

        _transform = GetComponent<RectTransform>();
        _backgroundImage = GetComponent<Image>();
        // A per-instance copy lets the textures and the matrix be set without changing the shared
        // material asset; OnDestroy has to destroy it, since instantiated materials are not freed
        // along with the object.
        _backgroundImageMaterial = Instantiate(_backgroundImage.material);
        _backgroundImage.material = _backgroundImageMaterial;
        
        GRFacebook.onLoggedIn += RefreshButtons;
        GRFacebook.onLoggedOut += RefreshButtons;
    }

    private void OnDestroy()
    {
        GRFacebook.onLoggedIn -= RefreshButtons;
        GRFacebook.onLoggedOut -= RefreshButtons;
        Destroy(_backgroundImageMaterial);
    }

    private void Update()
    {
        float scale = _transform.sizeDelta.y * _transform.localScale.y;
        // The matrix places the origin at the popup's x and the rect's minimum y and scales by the
        // on-screen height, so its inverse gives the shader height-relative units; for example, a
        // height of 800 at local scale 0.5 gives a scale of 400.
        Matrix4x4 matrix = Matrix4x4.TRS(new Vector3(_transform.position.x, _transform.rect.min.y, 0f), Quaternion.identity, new Vector3(scale, scale, 1f));		
		_backgroundImageMaterial.SetMatrix("_VertexTransform", matrix.inverse);
    }

    public void Show(LevelInfo l, GoalImage[] goals, System.Action onPlayClicked, System.Action onCloseClicked, bool dimBackground = false)
    {
        Debug.Log("eldario: UILevelInfo Show 21ee" + "w");

        // Goal slots past goals.Length are hidden; with 3 slots and 2 goals, slot 2 is turned off.
        for(int i = 0; i < goalImages.Length; ++i)
        {
            if(i >= goals.Length)
            {
                goalImages[i].gameObject.SetActive(false);
            }
            else
            {
                goalImages[i].gameObject.SetActive(true);
                goalImages[i].sprite = goals[i].sprite;
            }
        }

        _level = l;

        // The displayed day number is the zero-based index plus one.
        levelNameDisplay.text = Language.Get("DAY") + " " + (l.index+1);

        _playCallback = onPlayClicked;

        // The score list takes the directory entry at the level's index, not the passed LevelInfo
        // itself.
        scoreList.SetLevel(_TEMP_Progress.levelsDirectory.levels[_level.index]);

        if(dimBackground)
        {
            backgroundDim.Show();
        }

        _backgroundImageMaterial.SetTexture("_BackgroundTex", l.backgroundTexture);
        _backgroundImageMaterial.SetTexture("_ParallaxTex", l.parallaxTexture);

        weaponImage.sprite = l.weaponSprite;

        RefreshButtons();

        // Opening happens through the base two-argument Show, which receives the close callback.
        Show(null, onCloseClicked);
    }

    public void Play()
    {
        if(_TEMP_Progress.energy.energyEmpty)
        {
			// The second argument tells the energy popup which scene it was opened from.
			energyPopup.Show(false, Application.loadedLevelName == "game" ? "level_info_game" : "level_info_menu");
        }
        else
        {
            LevelConfig.levelId = _level.levelId;
            BackButtonRegister.instance.UnRegisterListener(this);
            // The callback is copied and cleared before it is invoked, so a repeated Play cannot
            // run it twice; clearing _closeCallback keeps the close path from also firing.
            System.Action callback = _playCallback;
            _playCallback = null;
            _closeCallback = null;  // do not call close callback
            if(callback != null)
            {
                callback();
            }
        }
    }

    public void ShowPurchaseWindow(CollectablePowerup powerup)
    {
        Debug.Log("eldario: UILevelInfo ShowPurchaseWindow sdfsadf");
        purchaseScreen.Show(powerup, OnPurchaseItem);
    }

    public void InviteFriends()
    {
        Debug.Log("eldario: UILevelInfo InviteFriends sdf2323");
        SZ3Facebook.InviteFriendsDialogue("level_select");
    }

    protected void OnPurchaseItem(CollectablePowerup powerup)
    {
    }

    protected void RefreshButtons()
    {
        bool loggedIn = GRFacebook.loggedIn;
        inviteButton.SetActive(loggedIn == false);
        loginButton.SetActive(loggedIn == false);
    }

	protected override void ClosePopup(System.Action callback)
	{
        // Every close hides the dim, drops the play callback and clears the score list before the
        // base close runs with the given callback.
        backgroundDim.Hide();
		_playCallback = null;
		scoreList.ClearLevel();
		base.ClosePopup(callback);
	}
}
