/*
 * Plays levels through PlayKit's helpers to check the continue and rewind offers. Each test fires
 * shots, runs the player loop until a HUD screen or state appears, and reads the level manager,
 * the HUD and saved progress. The first use of each offer is free, has no close button and ignores
 * Close. Buying it shows up as an ad call in the logs. A rewind puts back the last turn's
 * character, camera, zombie columns, goals and shots, and calls Rewind on each registered
 * rewindable.
 */
using System.Linq;
using UnityEngine;
using Tests.Level;
using Xunit;
using static Tests.Play.PlayKit;

namespace Tests.Play
{
	public class ContinueRewindTests : PlayTest
	{
		// Something in the level that a rewind puts back (as a puppy goal item registers itself).
		class Rewindable : IRewindable
		{
			public int turns, rewinds;
			public bool destroyed { get { return false; } }
			public void StartTurn() { turns++; }
			public void Rewind() { rewinds++; }
		}

		bool AdShown(string place)
		{
			// An ad counts as shown when a logged Android call to showPosAds names the placement.
			return logs.Any(l => l.StartsWith("AndroidJavaClass") && l.Contains("showPosAds(" + place));
		}

		[Fact]
		public void TheFirstContinueIsFreeAndCannotBeDeclined_TakingItAddsTwoShotsAndPlayGoesOn()
		{
			LevelManager m = Open(3);
			Shoot(Upwards());
			Shoot(Upwards());
			// With the level's shots used up, the continue offer comes up once this shot plays
			// out.
			Fire(Upwards());

			Assert.True(RunUntil(() => hud.continueScreen.visible));
			// The game waits for the answer.
			Assert.Equal(0f, Time.timeScale);
			Assert.False(hud.continueScreen.closeButton.gameObject.activeSelf);
			Assert.Equal("Free", hud.continueScreen.cost.text);

			// Close does nothing on the free offer: it stays up, the lose screen stays hidden and
			// time stays stopped.
			hud.continueScreen.Close();
			Assert.True(hud.continueScreen.visible);
			Assert.False(hud.levelLose.visible);
			Assert.Equal(0f, Time.timeScale);

			// Buying adds two shots, resumes time and saves that the continue was unlocked.
			hud.continueScreen.Purchase();
			Assert.True(AdShown("videomorechance"));
			Assert.False(hud.continueScreen.visible);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(2, m.shotsRemaining);
			Assert.True(_TEMP_Progress.progress.unlockedContinue);
			PlayerLoop.RunSeconds(1f);
			Assert.True(hud.topBar.visible);
			Assert.Equal(2, ShotsShown());
			Assert.False(m.controlDisabled);

			Shoot(AlongTheFloor);
			Assert.Equal(1, m.shotsRemaining);
			Assert.Equal("3/5", hud.goals.goalImages[0].goalText.text);
		}

		[Fact]
		public void RewindPutsTheLastTurnBackOncePerTurn_TheFreeOfferCannotBeClosed()
		{
			LevelManager m = Open(2);
			Rewindable thing = new Rewindable();
			// Objects registered here get Rewind called when a rewind is bought.
			m.AddRewindable(thing);
			Shoot(Upwards());
			Assert.Equal(1, m.currentArea);
			Assert.Equal(new[] { 14, 18, 25, 29, 36, 40 }, Columns());

			// The rewind button.
			hud.Rewind();
			Assert.True(hud.rewindScreen.visible);
			Assert.False(hud.topBar.visible);
			Assert.False(hud.rewindScreen.closeButton.gameObject.activeSelf);
			Assert.Equal("Free", hud.rewindScreen.cost.text);
			// Close is ignored on the free offer, and nothing is put back before buying.
			hud.rewindScreen.Close();
			Assert.True(hud.rewindScreen.visible);
			Assert.Equal(1, m.currentArea);

			hud.rewindScreen.Purchase();
			Assert.True(AdShown("videomorechance"));
			Assert.False(hud.rewindScreen.visible);
			Assert.True(_TEMP_Progress.progress.unlockedRewind);
			// The hero walks back and the camera pans back to the first firing point.
			Assert.True(RunUntil(() => !m.controlDisabled));
			PlayerLoop.RunSeconds(1f);
			Assert.Equal(0, m.currentArea);
			Assert.Equal(new Vector3(-52f, -16f, 0f), m.character.transform.position);
			Assert.Equal(-22f, GameScene.camera.transform.position.x, 1);
			Assert.Equal(new[] { 6, 9, 14, 18, 25, 29 }, Columns());
			Assert.Equal("0/8", hud.goals.goalImages[0].goalText.text);
			Assert.Equal(5, m.shotsRemaining);
			Assert.Equal(5, ShotsShown());
			Assert.Equal(1, thing.rewinds);
			Assert.True(hud.topBar.visible);
			// The button is disabled after one rewind in this turn.
			Assert.False(hud.rewindButton.interactable);

			// Once per turn: now paid, and it puts nothing back.
			hud.Rewind();
			Assert.True(hud.rewindScreen.closeButton.gameObject.activeSelf);
			hud.rewindScreen.Purchase();
			PlayerLoop.RunSeconds(1f);
			Assert.Equal(0, m.currentArea);
			Assert.Equal(5, m.shotsRemaining);
			Assert.Equal(1, thing.rewinds);
		}

		[Fact]
		public void RewindingAShotTakenInTheRampageKeepsTheRampage()
		{
			LevelManager m = Open(2);
			Shoot(AlongTheFloor);
			Fire(AlongTheFloor);
			// Waiting for the rampage, its last stand framing and control in turn means the
			// rampage turn is under way before the next shot.
			Assert.True(RunUntil(() => LevelManager.rampage));
			Assert.True(RunUntil(() => hud.lastStand.framing.visible, 3f));
			Assert.True(RunUntil(() => !m.controlDisabled));

			Shoot(Upwards());
			hud.Rewind();
			hud.rewindScreen.Purchase();
			Assert.True(RunUntil(() => !m.controlDisabled));
			// The rewind gives back the shot taken in the rampage, leaving 3, and the rampage flag
			// stays set.
			Assert.Equal(3, m.shotsRemaining);
			Assert.True(LevelManager.rampage);
		}

		[Fact]
		public void RewindingARefilledWaveLeavesTheRevivedZombiesOnTheirCells()
		{
			// level_04: the repeating group refills the cells of the zombies the shot killed.
			LevelManager m = Open(4);
			Shoot(Upwards());
			Shoot(Upwards());
			Assert.True(RunUntil(() => !m.controlDisabled));
			Fire(AlongTheFloor);
			// Waits until the shot has cleared every column.
			Assert.True(RunUntil(() => Columns().Length == 0));
			// The shot throws the bodies off their cells, as the engine's physics would.
			foreach (ZombieRagdoll r in Object.FindObjectsOfType<ZombieRagdoll>())
				r.transform.position += new Vector3(0f, 30f, 0f);
			// Lifting the bodies frees their cells, so the repeating group refills them.
			Assert.True(RunUntil(() => Columns().Length > 0));
			Assert.True(RunUntil(() => !m.controlDisabled));

			hud.Rewind();
			hud.rewindScreen.Purchase();
			Assert.True(RunUntil(() => !m.controlDisabled));
			// Extra time lets any refill that might follow the rewind happen before the columns
			// are read.
			PlayerLoop.RunSeconds(3f);
			Assert.Equal(new[] { 25, 29, 36, 40, 47, 51 }, Columns());

			// The cells are still taken, so the next refill puts no second zombie on them.
			Shoot(Upwards());
			Assert.Equal(new[] { 25, 29, 36, 40, 47, 51 }, Columns());
		}
	}
}
