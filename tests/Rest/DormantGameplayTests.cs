using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Tests.Level;

namespace Tests.Rest
{
	/// <summary>
	/// Parts nothing in the game creates, as a scene would hold them, in level_03: one screen with a
	/// goal of 5, zombies on the floor (y -16) at columns 6, 9, 14, 18, 25, 29 (x = 2 * column - 32).
	/// </summary>
	public class DormantGameplayTests : RestTest
	{
		static Zombie ZombieAt(int column)
		{
			return Object.FindObjectsOfType<Zombie>().FirstOrDefault(z => z.point.x == column);
		}

		static Vector3 Column(int column)
		{
			return new Vector3(2 * column - 32, -16f, 0f);
		}

		[Fact]
		public void ASlicedMultiMeshMovesTheEdgesOfAPlacedChildMeshInItsOwnSpace()
		{
			// A 2 x 2 quad placed at (3, 0) in the frame and scaled twice: x 1..5 and y -2..2 there.
			GameObject frame = new GameObject("Frame");
			frame.SetActive(false);
			SlicedMultiMesh sliced = frame.AddComponent<SlicedMultiMesh>();
			MeshFilter quad = Add<MeshFilter>(sliced, "Quad");
			quad.transform.localPosition = new Vector3(3f, 0f, 0f);
			quad.transform.localScale = new Vector3(2f, 2f, 1f);
			quad.sharedMesh = new Mesh();
			quad.sharedMesh.vertices = new[] { new Vector3(-1f, -1f, 0f), new Vector3(1f, -1f, 0f), new Vector3(-1f, 1f, 0f), new Vector3(1f, 1f, 0f) };
			sliced.filters = new[] { quad };
			sliced.top = 1f;
			sliced.bottom = -1f;
			sliced.left = 2f;
			sliced.right = 4f;
			frame.SetActive(true);

			// The top edge 1 up and the right edge 2 right, in the frame: x 1..7 and y -2..3 there.
			sliced.SetOffsets(1f, 0f, 0f, 2f);
			Vector3[] expected = { new Vector3(-1f, -1f, 0f), new Vector3(2f, -1f, 0f), new Vector3(-1f, 1.5f, 0f), new Vector3(2f, 1.5f, 0f) };
			Vector3[] actual = quad.mesh.vertices;
			Assert.True(expected.Zip(actual, (e, v) => e == v).All(same => same), string.Join(" ", actual));
			NoFaults();
		}

		[Fact]
		public void PowerupsAreBoughtSelectedAimedAndUsedUp()
		{
			LevelManager m = GameScene.Open(3);
			GameScene.Introduce();
			UIPowerupInGameManager slots = new GameObject("Powerups").AddComponent<UIPowerupInGameManager>();
			slots.manager = m;
			Currency gold = _TEMP_Progress.progress.gold;
			int startGold = gold.amount;

			// The shop screen for bombs: three for 5 gold.
			CollectablePowerup bombs = new CollectablePowerup("Blows up what is near", new ObfuscatedFile("powerups"), "bombs", 0, 3, gold, 5, "Bomb");
			UIPurchaseScreen shop = Tweened<UIPurchaseScreen>(new GameObject("Shop"), false);
			shop.powerupButton = Add<Button>(shop, "Buy");
			shop.label = Add<Text>(shop, "Label");
			shop.count = Add<Text>(shop, "Count");
			shop.description = Add<Text>(shop, "Description");
			shop.cost = Add<Text>(shop, "Cost");
			CollectablePowerup bought = null;
			shop.Show(bombs, p => bought = p);
			PlayerLoop.RunSeconds(0.3f);
			Assert.Equal(("Bomb", "x3", "Blows up what is near", "5"), (shop.label.text, shop.count.text, shop.description.text, shop.cost.text));
			Assert.True(shop.powerupButton.enabled);
			shop.Purchase();
			shop.Purchase(); // once only
			PlayerLoop.RunSeconds(0.3f);
			Assert.Same(bombs, bought);
			Assert.Equal((3, startGold - 5), (bombs.amount, gold.amount));
			Assert.False(shop.gameObject.activeSelf);

			// Without the gold the screen still shows, but buying does nothing.
			gold.Spend(gold.amount - 4);
			bought = null;
			shop.Show(bombs, p => bought = p);
			Assert.False(shop.powerupButton.enabled);
			shop.Purchase();
			Assert.Null(bought);
			Assert.Equal((3, 4), (bombs.amount, gold.amount));

			// The bomb, selected, holds the hero's aim; released over column 14 it blows up that zombie.
			SelectablePowerupExplosive bomb = ScriptableObject.CreateInstance<SelectablePowerupExplosive>();
			bomb.radius = 3f;
			bomb.indicatorPrefab = new GameObject("Indicator").transform;
			bomb.Initialize(m, slots, bombs);
			bomb.Select();
			Assert.Same(bomb, m.selectedPowerup);
			GameScene.Drag(0.6f, Column(10), Column(14));
			Assert.Null(m.selectedPowerup);
			Assert.Equal(2, bombs.amount);
			PlayerLoop.RunSeconds(3f);
			Assert.Null(ZombieAt(14));
			Assert.Equal(5, Object.FindObjectsOfType<Zombie>().Length);
			Assert.Empty(BulletBase.activeBullets);
			Assert.Equal(3, m.shotsRemaining);

			// The replacing pick (the doubling one works the same): released on nothing it stays
			// selected; released on a zombie it is used.
			SelectablePowerupReplace replace = ScriptableObject.CreateInstance<SelectablePowerupReplace>();
			replace.Initialize(m, slots, null);
			replace.Select();
			GameScene.Drag(0.1f, new Vector3(-20f, 10f, 0f));
			Assert.Same(replace, m.selectedPowerup);
			GameScene.Drag(0.1f, new Vector3(-20f, 10f, 0f), Column(6));
			Assert.Null(m.selectedPowerup);
			Assert.Equal(2, bombs.amount);
			NoFaults();
		}

		static UIBonusItem Item(UIBonusRoulette roulette, float x, BonusItemData data)
		{
			UIBonusItem item = Add<UIBonusItem>(roulette.itemParent, "Item");
			item.transform.localPosition = new Vector3(x, 0f, 0f);
			item.markerPosition = new Vector3(0f, 50f, 0f);
			item.text = Add<Text>(item, "Text");
			item.count = Add<Text>(item, "Count");
			item.SetData(data);
			return item;
		}

		// Shows the roulette, taps twice (the second tap rolls nothing more) and waits out the roll.
		static int Roll(UIBonusRoulette roulette, UIBonusItem[] items)
		{
			roulette.Show();
			Assert.Equal(0f, Time.timeScale);
			Assert.False(roulette.marker.gameObject.activeSelf);
			for (int i = 0; i < 2; i++)
			{
				GameScene.Touch(Vector3.zero, TouchPhase.Began);
				PlayerLoop.Step();
				roulette.UpdateInput();
				GameScene.Touch(Vector3.zero, TouchPhase.Ended);
				PlayerLoop.Step();
			}
			Assert.True(roulette.marker.gameObject.activeSelf);
			PlayerLoop.RunSeconds(6f);
			Assert.False(roulette.shown);
			Assert.Equal(1f, Time.timeScale);
			int picked = System.Array.FindIndex(items, it => it.transform.position + it.markerPosition == roulette.marker.position);
			Assert.InRange(picked, 0, 1);
			return picked;
		}

		[Fact]
		public void LeastNeededBonusPointsGoToTheOpenGoalClosestToDone()
		{
			LevelManager m = GameScene.Open(3);
			ZombieGoalSettings kind = m.zombieGoals[0].settings;
			ZombieGoal done = new ZombieGoal { settings = kind, needed = 2 };
			done.CountPoints(2, 2);
			m.spawnManager.zombieGoals = new[] { done, new ZombieGoal { settings = kind, needed = 9 }, new ZombieGoal { settings = kind, needed = 4 } };
			BonusPoints points = ScriptableObject.CreateInstance<BonusPoints>();
			points.selectionType = BonusPointSelectionType.LEASTNEEDED;
			points.countType = BonusPointCountType.AMOUNT;
			points.countValue = 3;

			BonusItemData d = points.GetData(m);
			Assert.Equal((2, 3), (d.index, d.count));
		}

		[Fact]
		public void TheBonusRoulettePicksAnItemAndGivesItsBonus_TheWeaponChoiceFollowsAmmoAndCooldown()
		{
			LevelManager m = GameScene.Open(3);
			GameScene.Introduce();
			UIBonusRoulette roulette = new GameObject("Roulette").AddComponent<UIBonusRoulette>();
			roulette.itemParent = Child(roulette, "Items").transform;
			roulette.marker = Child(roulette, "Marker").transform;
			BonusShots shots = ScriptableObject.CreateInstance<BonusShots>();
			shots.shotCount = 2;
			BonusPoints points = ScriptableObject.CreateInstance<BonusPoints>();
			points.selectionType = BonusPointSelectionType.MOSTNEEDED;
			points.countType = BonusPointCountType.AMOUNT;
			points.countValue = 3;
			UIBonusItem[] items = { Item(roulette, 0f, shots.GetData(m)), Item(roulette, 300f, points.GetData(m)) };
			Assert.Equal(("More shots", "x2"), (items[0].text.text, items[0].count.text));
			Assert.Equal("x3", items[1].count.text);
			roulette.Initialize(m);
			Assert.False(roulette.shown);

			// Shown, it stops the game until a touch rolls it; the marker stays on the picked item,
			// whose bonus alone is given.
			int picked = Roll(roulette, items);
			PlayerLoop.RunSeconds(3f);
			Assert.Equal(picked == 0 ? 5 : 3, m.shotsRemaining);
			Assert.Equal(picked == 1 ? 3 : 0, m.zombieGoals[0].count);

			// Each roll draws afresh: rolled again, the other item comes up too.
			int[] picks = { 1 - picked, picked };
			for (int i = 0; i < 8 && picks.Contains(0); i++)
				picks[Roll(roulette, items)]++;
			Assert.DoesNotContain(0, picks);
			Assert.Equal(3 + 2 * picks[0], m.shotsRemaining);

			// Weapons: a pistol without an ammo limit, a rocket with two shots and a turn to wait.
			UIWeaponSelect select = new GameObject("Weapons").AddComponent<UIWeaponSelect>();
			UIWeaponButton pistol = Button(select, Weapon("Pistol", 0, 0));
			UIWeaponButton rocket = Button(select, Weapon("Rocket", 2, 1));
			Assert.Equal(("pistol", false, "2"), (pistol.weaponName.text, pistol.ammo.gameObject.activeSelf, rocket.ammo.text));
			Assert.Null(select.FireCurrentWeapon());

			rocket.SendMessage("OnClick");
			Assert.Same(rocket, select.selectedButton);
			Assert.Same(rocket.weapon.bulletPrefab, select.FireCurrentWeapon());
			rocket.Refresh();
			Assert.Equal(("1", "2", true), (rocket.ammo.text, rocket.cooldown.text, rocket.disabledBg.activeSelf));
			pistol.SendMessage("OnClick");
			Assert.Same(pistol, select.selectedButton);
			Assert.False(rocket.selectedBg.activeSelf);
			Assert.Same(pistol.weapon.bulletPrefab, select.FireCurrentWeapon());
			Assert.Null(select.FireCurrentWeapon()); // this turn's shot is spent

			// Waiting turns: the rocket comes back after two, with its last shot, then is gone for good.
			rocket.PassTurn();
			pistol.PassTurn();
			rocket.SendMessage("OnClick");
			Assert.Same(pistol, select.selectedButton);
			rocket.PassTurn();
			rocket.SendMessage("OnClick");
			Assert.NotNull(select.FireCurrentWeapon());
			rocket.PassTurn();
			rocket.PassTurn();
			Assert.Equal((false, false, true), (rocket.weapon.available, rocket.ammo.gameObject.activeSelf, rocket.disabledBg.activeSelf));
			Assert.Null(select.FireCurrentWeapon());

			// Breakable bonus boxes and ammo pickups go on the first hit.
			BonusBox box = new GameObject("BonusBox").AddComponent<BonusBox>();
			box.Initialize(m);
			box.Hit(new BulletHitInfo());
			Ammo ammo = new GameObject("Ammo").AddComponent<Ammo>();
			ammo.Hit();
			PlayerLoop.Step();
			Assert.True(box == null && ammo == null);
			NoFaults();
		}

		[Fact]
		public void AGunHeldByTwoEqualHandsSitsMidwayAndATornLimbsOtherBonesStillTakeTheLivingPose()
		{
			// The gun, held by two hands of equal weight; one hand moves 2 to the right.
			GameObject go = new GameObject("Gun");
			go.SetActive(false);
			CharacterWeapon gun = go.AddComponent<CharacterWeapon>();
			gun.animator = Add<Animator>(gun, "Model");
			gun.anim = go.AddComponent<Animation>();
			gun.muzzleFlash = Add<Animator>(gun, "Flash");
			gun.shell = Add<RecycleableObject>(null, "Shell");
			gun.sounds = ScriptableObject.CreateInstance<SoundCollection>();
			gun.sounds.soundEffects = new SoundEffect[0];
			Transform left = Child(null, "Left").transform, right = Child(null, "Right").transform;
			gun.anchors = new[] { Hand(left), Hand(right) };
			go.SetActive(true);
			gun.UpdateIK(); // starts capturing the hands' hold
			PlayerLoop.Step();
			left.position = new Vector3(2f, 0f, 0f);
			gun.UpdateIK();
			Assert.Equal(1f, go.transform.position.x, 3);

			// A blast tears the arm at its first bone; the second bone still takes the living pose.
			ZombieRagdollSection arm = new GameObject("Arm").AddComponent<ZombieRagdollSection>();
			arm.ragdollJoints = new[] { Bone(arm, "upper"), Bone(arm, "lower") };
			arm.attachedJoint = arm.ragdollJoints[0].gameObject.AddComponent<CharacterJoint>();
			var living = new System.Collections.Generic.Dictionary<string, ZombieJoint>();
			foreach (var (name, y) in new[] { ("upper", 2f), ("lower", 1f) })
			{
				living[name] = new GameObject(name).AddComponent<ZombieJoint>();
				living[name].transform.position = new Vector3(5f, y, 0f);
			}
			arm.Explode(living, new Vector3(5f, 2f, 0f), 2f, 1f, Color.red);
			Assert.Equal(new Vector3(5f, 1f, 0f), arm.ragdollJoints[1].transform.position);

			// A fall whose clip was missing when sampled has no length; posing its last frame returns.
			AnimationSegmentFall fall = ScriptableObject.CreateInstance<AnimationSegmentFall>();
			fall.animationName = "Fall";
			fall.SampleData(gun.anim, null, null, 0.1f);
			Assert.True(System.Threading.Tasks.Task.Run(() => fall.SetLastFrameWeight(gun.anim, 1f)).Wait(2000));
			NoFaults();
		}

		static WeaponAnchor Hand(Transform t)
		{
			return new WeaponAnchor { weightValue = 1f, joint = t, anchor = t };
		}

		static ZombieRagdollJoint Bone(ZombieRagdollSection section, string name)
		{
			ZombieRagdollJoint bone = Add<ZombieRagdollJoint>(section, name);
			bone.jointName = name;
			bone.gameObject.AddComponent<Rigidbody>();
			bone.gameObject.AddComponent<BoxCollider>();
			return bone;
		}

		static Weapon Weapon(string name, int shots, int cooldown)
		{
			WeaponSettings s = ScriptableObject.CreateInstance<WeaponSettings>();
			s.weaponName = name;
			s.shots = shots;
			s.cooldown = cooldown;
			GameObject bullet = new GameObject(name + "Bullet");
			bullet.SetActive(false);
			s.bulletPrefab = bullet.AddComponent<Bullet>();
			return new Weapon(s);
		}

		static UIWeaponButton Button(UIWeaponSelect select, Weapon w)
		{
			UIWeaponButton b = Add<UIWeaponButton>(select, w.weaponName);
			b.weaponName = Add<Text>(b, "Name");
			b.ammo = Add<Text>(b, "Ammo");
			b.cooldown = Add<Text>(b, "Cooldown");
			b.enabledBg = Child(b, "Enabled");
			b.disabledBg = Child(b, "Disabled");
			b.selectedBg = Child(b, "Selected");
			b.Create(select, w);
			return b;
		}
	}
}
