/*
 * Shows a sync indicator and a dimmed background during login and progress sync, and a conflict
 * window when sync reports a conflict. A single instance lives across scene loads and listens to
 * login, credential and sync events. Failure and finish events hide the indicator. The object is
 * deactivated only once both the indicator and the conflict window are gone.
 */
using UnityEngine;

public class UISyncDisplay : MonoBehaviour {
  public UIConflictWindow conflictWindow;
  public TweenVisible syncDisplay;
  public TweenVisible backgroundDim;

  public static UISyncDisplay instance { get; protected set; }

  void Awake() {
    // A second copy destroys itself, so only the first instance stays.
    if (instance != null) {
      Destroy(gameObject);
      return;
    }
    DontDestroyOnLoad(gameObject);
    instance = this;
  }

  void Start() {
    GRFacebook.onInitialized += OnInitialized;
    GRFacebook.onLoginBegin += OnLoginBegin;
    GRFacebook.onLoggedIn += OnLoggedIn;
    GRFacebook.onLoggedInFailed += OnLoggedInFailed;
    // A cancelled login is handled like a failed one.
    GRFacebook.onLoggedInCancelled += OnLoggedInFailed;
    GRCognito.onRefreshCredsFailed += OnCredentialsFailed;

    _TEMP_Progress.progress.onSyncBegin += OnSyncBegin;
    _TEMP_Progress.progress.onSyncSuccess += OnSyncSuccess;
    // Failure uses the same handler that success reaches.
    _TEMP_Progress.progress.onSyncFailure += OnSyncEnd;
    _TEMP_Progress.progress.onSyncConflict += OnSyncConflict;
  }

  void OnDestroy() {
    // A destroyed duplicate must not clear the instance or remove the live instance's handlers.
    if (instance != this) {
      return;
    }
    instance = null;

    GRFacebook.onInitialized -= OnInitialized;
    GRFacebook.onLoginBegin -= OnLoginBegin;
    GRFacebook.onLoggedIn -= OnLoggedIn;
    GRFacebook.onLoggedInFailed -= OnLoggedInFailed;
    GRFacebook.onLoggedInCancelled -= OnLoggedInFailed;
    GRCognito.onRefreshCredsFailed -= OnCredentialsFailed;

    _TEMP_Progress.progress.onSyncBegin -= OnSyncBegin;
    _TEMP_Progress.progress.onSyncSuccess -= OnSyncSuccess;
    _TEMP_Progress.progress.onSyncFailure -= OnSyncEnd;
    _TEMP_Progress.progress.onSyncConflict -= OnSyncConflict;
  }

  protected void OnInitialized() {
    // Finishing initialization without a login hides the display, just as a failed login does.
    if (GRFacebook.loggedIn == false) {
      OnLoggedInFailed();
    }
  }

  protected void OnLoginBegin() {
    gameObject.SetActive(true);
    syncDisplay.Show();
    backgroundDim.Show();
  }

  protected void OnLoggedIn() {
  }

  protected void OnLoggedInFailed() {
    backgroundDim.Hide();
    syncDisplay.Hide(OnSyncDisplayHidden);
  }

  // Called when we fail to log in with cognito.
  protected void OnCredentialsFailed() {
    backgroundDim.Hide();
    syncDisplay.Hide(OnSyncDisplayHidden);
  }

  protected void OnSyncBegin() {
    gameObject.SetActive(true);
    // Set through visible here, whereas login start calls Show.
    syncDisplay.visible = true;
  }

  protected void OnSyncSuccess(bool levelChanged) {
    OnSyncEnd();
  }

  protected void OnSyncEnd() {
    backgroundDim.Hide();
    syncDisplay.Hide(OnSyncDisplayHidden);
  }

  protected void OnSyncConflict(SZ3ProgressData data) {
    gameObject.SetActive(true);
    // The result comes back through OnConflictResolved.
    conflictWindow.Show(data, _TEMP_Progress.progress, OnConflictResolved);
  }

  protected void OnSyncDisplayHidden() {
    // Keeps the object active while the conflict window is still open.
    if (conflictWindow.visible == false) {
      gameObject.SetActive(false);
    }
  }

  protected void OnConflictResolved(bool keepLocal) {
    _TEMP_Progress.progress.ResolveSyncConflict(keepLocal);

    // Stays active while the sync indicator still shows, so deactivation waits until both have
    // closed.
    if (syncDisplay.visible == false) {
      gameObject.SetActive(false);
    }
  }
}
