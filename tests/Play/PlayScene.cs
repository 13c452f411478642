using UnityEngine;
using UnityEngine.UI;

namespace Tests.Play
{
	// Builds the in-level objects a level scene and its prefabs hold, with the fields those set.
	static class PlayScene
	{
		// A zombie as its prefab is: mesh, fire, head, animation, sounds, ragdoll, and a collider on
		// the zombie layer that routes hits to it; spawned on the grid. Some models have no head.
		public static Zombie Zombie(string name, Vector3 position, bool withHead = true)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			go.layer = global::Zombie.DEFAULT_LAYER;
			go.transform.position = position;
			go.AddComponent<BoxCollider>();
			var z = go.AddComponent<Zombie>();
			go.AddComponent<ZombieCollision>().zombie = z;
			z.meshRenderer = go.AddComponent<SkinnedMeshRenderer>();
			z.zombieAnimation = go.AddComponent<Animation>();
			z.fire = go.AddComponent<ZombieFire>();
			z.fire.zombie = z;
			z.fire.fireNodes = new ZombieFireNode[0];
			if (withHead)
			{
				z.head = new GameObject("head").transform;
				z.head.SetParent(go.transform, false);
			}
			z.joints = new ZombieJoint[0];
			z.armorPieces = new ArmorPiece[0];
			z.colliders = new Collider[0];
			z.zombieSounds = ScriptableObject.CreateInstance<SoundCollection>();
			z.zombieSounds.soundEffects = new SoundEffect[0];

			var ragdoll = new GameObject("ragdoll");
			ragdoll.SetActive(false);
			z.ragdollPrefab = ragdoll.AddComponent<ZombieRagdoll>();
			z.ragdollPrefab.sections = new ZombieRagdollSection[0];
			z.ragdollPrefab.fadeMaterial = new Material((Shader)null);
			z.ragdollPrefab.burnMaterial = new Material((Shader)null);

			go.SetActive(true);
			z.Spawn(new GridPoint(0, 0));
			return z;
		}

		// The way an explosion kills a zombie it reaches.
		public static void Explode(Zombie z)
		{
			z.GetComponent<ZombieCollision>().KillExpolosion(z.transform.position, 2f, 5f);
		}

		public static ZombieGoal Goal(Zombie kind, int needed)
		{
			var settings = ScriptableObject.CreateInstance<ZombieGoalSettings>();
			settings.zombie = kind;
			settings.color = Color.red;
			return new ZombieGoal { settings = settings, needed = needed };
		}

		// The HUD's point manager with its "+N" label prefab.
		public static UIPointManager Points(params ZombieGoal[] goals)
		{
			var label = new GameObject("pointDisplay");
			label.SetActive(false);
			var display = label.AddComponent<UIPointDisplay>();
			display.text = label.AddComponent<Text>();

			var points = new GameObject("points").AddComponent<UIPointManager>();
			points.pointDisplayPrefab = display;
			points.Initialize(goals, new LevelGoal[0], null);
			return points;
		}

		// A HUD goal icon at the top of the screen, showing the goal.
		public static UIGoalImage GoalImage(IGoal goal, UIPointManager points)
		{
			var go = new GameObject("goalImage");
			go.SetActive(false);
			var goalImage = go.AddComponent<UIGoalImage>();
			goalImage.defaultShown = true;
			goalImage.goalText = Child<Text>(go, "text");
			goalImage.image = Child<Image>(go, "image");
			goalImage.checkMark = Child<Image>(go, "check");
			go.transform.position = new Vector3(100f, 900f, 0f);
			go.SetActive(true);
			goalImage.Initialize(goal, null, points, null);
			return goalImage;
		}

		static T Child<T>(GameObject parent, string name) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go.AddComponent<T>();
		}
	}

	// The game's static switches outlive PlayerLoop.Reset; these reach them through the classes'
	// own protected members.
	sealed class LevelState : LevelManager
	{
		public static void SetRampage(bool on)
		{
			rampage = on;
		}
	}

	sealed class InputState : InputManager
	{
		public static void Clear()
		{
			_initialized = false;
		}
	}
}
