/*
 * A tweened gate panel. It offers a choice between playing the gate level, paying to skip the
 * gate, or inviting friends to pass it. Initialize supplies the energy system and the skip item,
 * and must run before Show or Update. Show stores three callbacks; exactly one of them (play, pass
 * or close) fires, and all three are cleared together when it does. Update tracks the energy state
 * and switches between the play button and a recharge countdown. The panel closes itself if the
 * current level moves away from the shown gate.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGateInfo : TweenVisible
{
    public GameObject level0Marker;
    public GameObject level1Marker;
    public GameObject level2Marker;

    public UIDateTime waitTime;
    public GameObject playButton;
    public TweenVisible backgroundDim;

    public Text cost;

    protected System.Action _playCallback;
    protected System.Action _passCallback;
    protected System.Action _closeCallback;

    protected EnergySystem _gateEnergy;
    protected CurrencyItem _gateSkip;
    protected GateInfo _currentGate;
    protected int _currentGateLevel;
    protected bool _levelAvailable;

    protected override void Start()
    {
        base.Start();
        _TEMP_Progress.progress.onCurrentLevelChanged += OnCurrentLevelChanged;
    }

    void OnDestroy()
    {
        _TEMP_Progress.progress.onCurrentLevelChanged -= OnCurrentLevelChanged;
    }

    void Update()
    {
        // The two flags are equal only when _levelAvailable is stale, e.g. true while energy is
        // empty, so it is recomputed.
        if (_levelAvailable == _gateEnergy.energyEmpty)
            RefreshLevelAvailable();

        if (!_levelAvailable)
            waitTime.UpdateTime(_gateEnergy.rechargeTimer);
    }

    public void Show(GateInfo g, int gL, System.Action onPlay, System.Action onPass, System.Action onClose, bool dimBackground = false)
    {
        Debug.Log("UIGateInfo Show  dfas 232544");
        _playCallback = onPlay;
        _passCallback = onPass;
        _closeCallback = onClose;

        _currentGate = g;
        _currentGateLevel = gL;

        // Same cumulative rule as the gate checkmarks: gate level 2 shows markers 0 and 1.
        level0Marker.SetActive(_currentGateLevel > 0);
        level1Marker.SetActive(_currentGateLevel > 1);
        level2Marker.SetActive(_currentGateLevel > 2);

        if (dimBackground)
            backgroundDim.Show();

        RefreshLevelAvailable();

        // Calls the base show with no arguments after all state above is set.
        Show();
    }

    public void Initialize(EnergySystem e, CurrencyItem c)
    {
        _gateEnergy = e;
        _gateSkip = c;
        cost.text = c.refillCost.ToString();
        
        waitTime.SetPrefix(Language.Get("GATE_TIMER") + System.Environment.NewLine);
    }

    public void Play()
    {
        if (!_levelAvailable)
            return;

        // Gate levels outside 0 to 2 leave LevelConfig.levelId unchanged.
        switch (_currentGateLevel)
        {
            case 0:
                LevelConfig.levelId = _currentGate.level0.levelId;
                break;
            case 1:
                LevelConfig.levelId = _currentGate.level1.levelId;
                break;
            case 2:
                LevelConfig.levelId = _currentGate.level2.levelId;
                break;
        }
        
        // All callbacks are cleared before invoking, so one Show yields at most one callback, and
        // a Show called from inside it keeps its new callbacks.
        var temp = _playCallback;
        _playCallback = null;
        _passCallback = null;
        _closeCallback = null;

        if (temp != null)
            temp();
    }


    public void Purchase()
    {
        if (!_gateSkip.Purchase())
        {
			AndroidJavaClass jc = new AndroidJavaClass("com.eldario.infa.u2jgame");
			jc.CallStatic ("showPosAds","videomorechance","UIGateInfo Purchase  videomorechance sd33");
        }

        // Passes the gate, then logs gold spent using the gold amount read after the purchase.
        _TEMP_Progress.progress.PassCurrentGate("purchased");
        SZ3Analytics.GoldSpentEvent(_gateSkip.refillCost, _TEMP_Progress.progress.gold.amount,
                                    _TEMP_Progress.progress.currentLevel, _TEMP_Progress.energy.energy, "gate_unlock");

        backgroundDim.Hide();
        // The pass callback runs through OnPassed once the hide finishes.
        Hide(OnPassed);
    }

    public void Invite()
    {
        // When not logged in, this only starts a login, and a second press is needed to invite.
        if (!GRFacebook.loggedIn)
        {
            SZ3Facebook.Login("gate_unlock");
            return;
        }
        SZ3Facebook.Invite3FriendsDialogue(OnInviteFriendsSuccess, OnInviteFriendsFailed, "gate_unlock");
    }

    public void Close()
    {
        backgroundDim.Hide();
        Hide(OnClosed);
    }

    protected void RefreshLevelAvailable()
    {
        // Playable exactly while gate energy is not empty.
        _levelAvailable = !_gateEnergy.energyEmpty;

        // Places the timer or Play label over the marker for the current gate level.
        switch (_currentGateLevel)
        {
            case 0:
                waitTime.transform.position = level0Marker.transform.position;
                break;
            case 1:
                waitTime.transform.position = level1Marker.transform.position;
                break;
            case 2:
                waitTime.transform.position = level2Marker.transform.position;
                break;
        }

        if (_levelAvailable)
            waitTime.SetText("Play");
        else
            waitTime.UpdateTime(_gateEnergy.rechargeTimer);

        playButton.SetActive(_levelAvailable);
    }

    protected void OnInviteFriendsSuccess()
    {
        _TEMP_Progress.progress.PassCurrentGate("facebook_invites");
        backgroundDim.Hide();
        Hide(OnPassed);
    }

    protected void OnInviteFriendsFailed()
    {
    }

    /// <summary>
    /// Same clear-then-invoke pattern as Play, here using the pass callback.
    /// </summary>
    protected void OnPassed()
    {
        var temp = _passCallback;
        _playCallback = null;
        _passCallback = null;
        _closeCallback = null;

        if (temp != null)
            temp();
    }

    protected void OnClosed()
    {
        var temp = _closeCallback;
        _playCallback = null;
        _passCallback = null;
        _closeCallback = null;

        if (temp != null)
            temp();
    }

    protected void OnCurrentLevelChanged()
    {
        if (!visible)
            return;

        if (_currentGate == null)
            return;

        // Closes when progress moves to a level other than the shown gate's, e.g. after the gate
        // was passed elsewhere.
        if (_TEMP_Progress.progress.currentLevel != _currentGate.level)
            Close();
    }
}
