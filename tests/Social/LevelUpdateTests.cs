using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.Social
{
	public class LevelUpdateTests : SocialTest
	{
		// level_data.txt as an earlier download left it: file version, count, then per level its id,
		// version and difficulty.
		static void CacheLevelData(params (int id, int version, float difficulty)[] levels)
		{
			using (var w = new BinaryWriter(File.Create(Path.Combine(Application.persistentDataPath, LevelUpdater.cachedDataPath))))
			{
				w.Write(LevelUpdater.fileVersion);
				w.Write(levels.Length);
				foreach (var l in levels)
				{
					w.Write((ushort)l.id);
					w.Write((ushort)l.version);
					w.Write(l.difficulty);
				}
			}
		}

		[Fact]
		public void CachedDataNewerThanALevelChangesItsVersionAndDifficulty_TheMenuUpdateSucceedsAtOnce()
		{
			// level_01 gets version 3 and difficulty 1.5; level_02's data is no newer than its build (1).
			CacheLevelData((1, 3, 1.5f), (2, 1, 2f));
			LevelManager level = Tests.Level.GameScene.Open(1);
			LevelInfo[] levels = _TEMP_Progress.levelsDirectory.levels;
			Assert.Equal(new[] { 3, 1, 1 }, new[] { levels[0].version, levels[1].version, levels[2].version });
			Assert.Equal(1.5f, level.difficultyModifier);

			int succeeded = 0, failed = 0;
			LevelUpdater.UpdateLevelData(() => succeeded++, () => failed++);
			Assert.Equal((1, 0), (succeeded, failed));

			PlayerLoop.Reset();
			level = Tests.Level.GameScene.Open(2);
			Assert.Equal(1, level.difficultyModifier);
		}
	}
}
