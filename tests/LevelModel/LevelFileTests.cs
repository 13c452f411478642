/*
 * Round-trips a whole level file. The test builds a LevelData with grids, spawn groups, a path,
 * star thresholds and a character. It writes that data, then a prefab-name table and two placed
 * walls, into one byte array. It then reads everything back in the same order, instantiates and
 * wires the objects, and compares each part with what was written. Bytes produces the byte image,
 * and PlaceWall makes the walls whose transforms and sizes must survive the trip.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.LevelModel
{
	/// <summary>
	/// Inherits the temporary Resources set from LevelModelTest, so every name loaded here
	/// (lm_level, lm_hard, lm_hero, Constructs/lm_wall) resolves to the small test assets.
	/// </summary>
	public class LevelFileTests : LevelModelTest
	{
		/// <summary>
		/// Runs the callback against an in-memory stream and returns what it wrote. The final
		/// asserts also use it to compare two serializations byte for byte, since a method group
		/// such as d.spawnManager.Serialize fits the Action&lt;BinaryWriter&gt; parameter.
		/// </summary>
		static byte[] Bytes(Action<BinaryWriter> write)
		{
			MemoryStream stream = new MemoryStream();
			write(new BinaryWriter(stream));
			return stream.ToArray();
		}

		/// <summary>
		/// The rotation is about the z axis only, so the read-back check compares a single angle.
		/// </summary>
		static Wall PlaceWall(Wall prefab, Vector3 position, float angle, int width, int height)
		{
			Wall w = UnityEngine.Object.Instantiate(prefab);
			w.transform.position = position;
			w.transform.rotation = Quaternion.Euler(0f, 0f, angle);
			w.width = width;
			w.height = height;
			return w;
		}

		[Fact]
		public void LevelFileReadsBackAsWritten()
		{
			// A level as the editor holds it: grids, spawns, path, two walls.
			LevelBaseSettings level = LevelBaseSettings.LoadSettings("lm_level");
			LevelData d = new LevelData();
			// An 8 x 6 grid; the read-back expects it widened by five cells each side, so its
			// width becomes 8 + 5 + 5 = 18.
			d.grid = new Grid(8, 6);
			d.grid[new GridPoint(0, 0)] = GridSpaceOrientation.All;
			d.grid[new GridPoint(1, 0)] = GridSpaceOrientation.All;
			d.grid[new GridPoint(5, 3)] = GridSpaceOrientation.All;
			d.destructibleGrid = new DestructibleBlockGrid(8, 6);
			d.destructibleGrid[new GridPoint(4, 4)] = GridSpaceOrientation.All;
			// The first group is paced (12 zombies, not repeating) with two spawn cells; the
			// second repeats with one cell. Together they give the total of 3 spawn points checked
			// after reading.
			d.spawnManager = Manager(Group(level, 12, false, new GridPoint(3, 4), new GridPoint(25, 9)), Group(level, 0, true, new GridPoint(50, 1)));
			d.spawnManager.difficultySettings = LevelDifficultySettings.LoadSettings("lm_hard");
			d.spawnManager.difficultyModifier = 0.75f;
			// Only the second group gets continue weights; the first keeps null, and the read-back
			// must preserve that difference.
			d.spawnManager.zombieSpawns[1].continueWeights = d.spawnManager.zombieSpawns[1].weights;
			d.spawnManager.zombieSpawns[1].continueCount = 4;
			d.path = new PlayerPath(level);
			d.threeStarPercent = 1.5f;
			d.twoStarPercent = 1.2f;
			d.tutorialExplosionPowerup = true;
			d.freeContinues = true;
			d.character = Character.LoadCharacter("lm_hero");
			Wall prefab = Resources.Load<Wall>("Constructs/lm_wall");
			Wall[] walls = { PlaceWall(prefab, new Vector3(-3f, 2f, 1f), 90f, 4, 2), PlaceWall(prefab, new Vector3(6f, -1f, 1f), 0f, 1, 3) };

			// LevelData, then the prefab table and the objects, as LevelInfo.Load reads them.
			byte[] file = Bytes(writer =>
			{
				d.Serialize(writer);
				// The prefab table has one name, so every object below refers to it by index 0.
				writer.Write((byte)1);
				writer.Write("lm_wall");
				// A ushort count, matching the ReadUInt16 on the reading side.
				writer.Write((ushort)walls.Length);
				foreach (Wall w in walls)
				{
					// Per object: the prefab index, then a byte that the reader passes unchanged
					// to DeserializeData as its checksum argument.
					writer.Write((byte)0);
					writer.Write((byte)1);
					w.SerializeData(writer);
				}
			});

			// The reads must follow the written order exactly; LevelData(reader) has to stop right
			// where the prefab table begins.
			BinaryReader reader = new BinaryReader(new MemoryStream(file));
			LevelData r = new LevelData(reader);
			SaveableObject[] prefabs = new SaveableObject[reader.ReadByte()];
			for (int i = 0; i < prefabs.Length; i++)
			{
				prefabs[i] = (Resources.Load("Constructs/" + reader.ReadString()) as GameObject).GetComponent<SaveableObject>();
			}
			SaveableObject[] objects = new SaveableObject[reader.ReadUInt16()];
			for (int i = 0; i < objects.Length; i++)
			{
				SaveableObject prefabObject = prefabs[reader.ReadByte()];
				byte checksum = reader.ReadByte();
				// Each object is instantiated from its prefab before its own data is read, so
				// DeserializeData writes over the prefab's values.
				objects[i] = UnityEngine.Object.Instantiate(prefabObject);
				objects[i].DeserializeData(reader, checksum);
			}
			// OnDeserialized receives the full array, which is only complete after the read loop.
			// OnPlay then runs in a separate pass once every object has had that call.
			foreach (SaveableObject o in objects)
			{
				o.OnDeserialized(objects);
			}
			foreach (SaveableObject o in objects)
			{
				o.OnPlay();
			}
			// If either side read a field with the wrong width, the stream position would be off
			// here before any value was compared.
			Assert.Equal(file.Length, reader.BaseStream.Position);

			// Saved grids get five cells of margin each side; the rest reads back as written.
			Assert.Equal(new Grid(d.grid, 5, 5, 5, 5).gridSpaces, r.grid.gridSpaces);
			Assert.Equal(18, r.grid.width);
			Assert.Equal(d.destructibleGrid.gridSpaces, r.destructibleGrid.gridSpaces);
			// Same rather than Equal: the reader resolves settings by name and must get the very
			// instance the test loaded.
			Assert.Same(level, r.spawnManager.settings);
			Assert.Same(d.spawnManager.difficultySettings, r.spawnManager.difficultySettings);
			Assert.Same(d.spawnManager.zombieGoals[0].settings, r.spawnManager.zombieGoals[0].settings);
			Assert.Same(d.spawnManager.zombieSpawns[0].collection, r.spawnManager.zombieSpawns[0].collection);
			Assert.Null(r.spawnManager.zombieSpawns[0].continueWeights);
			Assert.Same(d.spawnManager.zombieSpawns[1].weights, r.spawnManager.zombieSpawns[1].continueWeights);
			// Comparing the serialized bytes covers every spawn-manager field without listing
			// them.
			Assert.Equal(Bytes(d.spawnManager.Serialize), Bytes(r.spawnManager.Serialize));
			Assert.True(r.spawnManager.zombieSpawns[0].spawns[new GridPoint(25, 9)]);
			Assert.Equal(3, r.spawnManager.zombieSpawns[0].totalSpawnPoints + r.spawnManager.zombieSpawns[1].totalSpawnPoints);
			Assert.Equal(Bytes(d.path.Serialize), Bytes(r.path.Serialize));
			Assert.Equal(4, r.path.collections);
			Assert.Empty(r.levelGoals);
			// finalShots, disableExplosionPowerup and overrideSingleScreenSettings were never set
			// on d, so these values check that the unset fields survive as written.
			Assert.Equal((1.5f, 1.2f, false, true, true, false, 2), (r.threeStarPercent, r.twoStarPercent, r.disableExplosionPowerup, r.tutorialExplosionPowerup, r.freeContinues, r.overrideSingleScreenSettings, r.finalShots));
			Assert.Same(d.character, r.character);
			Assert.Null(r.themeSettings);

			for (int i = 0; i < walls.Length; i++)
			{
				Wall w = Assert.IsType<Wall>(objects[i]);
				Assert.Equal((walls[i].width, walls[i].height), (w.width, w.height));
				Assert.Equal(walls[i].transform.position, w.transform.position);
				// Compared by angle within 0.01 degrees, because a quaternion read back can differ
				// by tiny float amounts, or flip its sign, while describing the same rotation.
				Assert.True(Quaternion.Angle(walls[i].transform.rotation, w.transform.rotation) < 0.01f);
				// In play the one-cell wall is stretched over its cells.
				Assert.Equal(new Vector3(w.width, w.height, 1f), w.transform.localScale);
			}
		}
	}
}
