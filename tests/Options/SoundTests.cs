/*
 * Checks the effects manager's pool of audio sources and the sound and music buttons. Effects play
 * either by name through a loader's collections or as effects passed in directly. Each takes a
 * source from the pool of maxActiveSounds sources on the _SFXManager object, and that source is
 * stopped and disabled once its clip ends. The button tests load the menu scene and toggle sound
 * and music, then restart through PlayerLoop.Reset and StartUp.Services to read the saved choices
 * back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Options
{
	public class SoundTests : GameTest
	{
		static AudioSource[] Pool()
		{
			// Finds the pool by its object's name and returns every source on it, playing or not.
			return GameObject.Find("_SFXManager").GetComponents<AudioSource>();
		}

		[Fact]
		public void NamedEffectsPlayFromThePoolAndGoBackWhenDone()
		{
			// Initialize sets up the pool before any sound plays.
			SFXManager.Initialize();
			GameObject root = OptionsKit.Root("menu");
			AudioClip click = Resources.Load<AudioClip>("Sounds/click");
			// The loader registers the UI collection, which lets the button's "click" name
			// resolve.
			OptionsKit.Add<SFXLoader>(root, "sounds").collections = new[] { Resources.Load<SoundCollection>("Sounds/UI") };
			UIButtonSounds button = OptionsKit.Add<UIButtonSounds>(root, "play");
			button.onClick = "click";
			root.SetActive(true);
			PlayerLoop.Step();

			button.OnPointerClick(null);
			// An unknown name plays nothing, so only the click is counted.
			SFXManager.PlaySound("nothing by that name");
			AudioSource[] playing = Pool().Where(s => s.isPlaying).ToArray();
			// The pool holds maxActiveSounds sources from the start, whether they play or not.
			Assert.Equal(SFXManager.maxActiveSounds, Pool().Length);
			Assert.Single(playing);
			Assert.Equal((click, 0.5f), (playing[0].clip, playing[0].volume));

			// The clip lasts 1 s; its source is stopped and handed back to the pool 0.1 s later.
			PlayerLoop.RunSeconds(1.2f);
			Assert.All(Pool(), s => Assert.False(s.isPlaying || s.enabled));
		}

		[Fact]
		public void ADelayedOrSlowedSoundPlaysToItsEnd()
		{
			SFXManager.Initialize();
			AudioClip click = Resources.Load<AudioClip>("Sounds/click");
			SFXManager.PlaySound(new SoundEffect { name = "late", sound = click }, delay: 0.5f);
			SFXManager.PlaySound(new SoundEffect { name = "slow", sound = click }, pitch: 0.5f);
			// The 1 s clip ends 1.5 s in when delayed by 0.5 s, 2 s in at half pitch.
			PlayerLoop.RunSeconds(1.2f);
			// At 1.2 s the plain clip would have ended, but both of these end later, so both still
			// play.
			Assert.Equal(2, Pool().Count(s => s.isPlaying));
			// At 2.2 s both have ended and their sources are back in the pool.
			PlayerLoop.RunSeconds(1f);
			Assert.All(Pool(), s => Assert.False(s.isPlaying || s.enabled));
		}

		[Fact]
		public void ALimitedSoundWhoseSourceIsTakenPlaysAgainOnANewSource()
		{
			SFXManager.Initialize();
			AudioClip click = Resources.Load<AudioClip>("Sounds/click");
			AudioClip armor = Resources.Load<AudioClip>("Sounds/zombie_armor");
			var limited = new SoundEffect { name = "zombie_armor", sound = armor, limitAmount = true };
			SFXManager.PlaySound(limited);
			// Fills the rest of the pool, so all maxActiveSounds sources are busy, the limited
			// sound's included.
			for (int i = 1; i < SFXManager.maxActiveSounds; i++)
				SFXManager.PlaySound(new SoundEffect { name = "click" + i, sound = click });
			// The pool is full: the next sound takes the oldest source, the limited one's.
			SFXManager.PlaySound(new SoundEffect { name = "shoot", sound = Resources.Load<AudioClip>("Sounds/zombie_shoot") });
			// The shot sound took the limited sound's source, so the limited sound plays again on
			// another source; exactly one source then plays its clip.
			SFXManager.PlaySound(limited);
			Assert.Single(Pool(), s => s.isPlaying && s.clip == armor);
		}

		// The options popup's sound button and the menu's music button, as the player finds them after a restart.
		static (UISoundButton, UIMuteButton, global::Menu) Options()
		{
			// Loads the menu scene for its music source, and builds the buttons beside it.
			global::Menu menu = Tests.Menu.MenuScene.Load().menu;
			GameObject root = OptionsKit.Root("options");
			UISoundButton sound = OptionsKit.Add<UISoundButton>(root, "sound");
			sound.buttonText = sound.gameObject.AddComponent<Text>();
			UIMuteButton music = OptionsKit.Add<UIMuteButton>(root, "music");
			music.buttonText = music.gameObject.AddComponent<Text>();
			music.sound = menu.music;
			music.prefsKey = "music";
			music.languageKey = "MUSIC";
			root.SetActive(true);
			// Twelve frames let the buttons and the music start and draw their labels.
			PlayerLoop.RunFrames(12);
			return (sound, music, menu);
		}

		[Fact]
		public void SoundOffAndMusicMuteAreSavedAndComeBackOnTheNextStart()
		{
			StartUp.Services();
			var (sound, music, menu) = Options();
			Assert.Equal(("Sound : On", "Music : On", 1f), (sound.buttonText.text, music.buttonText.text, AudioListener.volume));
			Assert.True(menu.music.isPlaying && !menu.music.mute);

			// Sound off sets the listener volume to 0, and music off mutes the menu music.
			sound.Click();
			music.Click();
			Assert.Equal(("Sound : Off", "Music : Off", 0f), (sound.buttonText.text, music.buttonText.text, AudioListener.volume));
			Assert.True(menu.music.mute);

			// A restart without quitting: both choices must come back from saved prefs.
			PlayerLoop.Reset();
			StartUp.Services();
			(sound, music, menu) = Options();
			Assert.Equal((0f, true), (AudioListener.volume, menu.music.mute));
			Assert.Equal(("Sound : Off", "Music : Off"), (sound.buttonText.text, music.buttonText.text));
			music.Click();
			// Unmuting saves 1 under the button's prefs key.
			Assert.Equal((false, 1), (menu.music.mute, PlayerPrefs.GetInt("music")));
		}
	}
}
