using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Tests.Progress
{
	public class PunchCardAndSaveTests : GameTest
	{
		const string saveName = _TEMP_Progress.saveFileName;

		// The card _TEMP_Progress.Initialize makes: four stamps of 1 gold, a fifth of 3, an hour apart.
		static PunchCard Card(ObfuscatedFile file, Currency gold)
		{
			return new PunchCard(new PunchCardReward[] { new PunchCardReward(gold, 1), new PunchCardReward(gold, 1),
				new PunchCardReward(gold, 1), new PunchCardReward(gold, 1), new PunchCardReward(gold, 3) }, 3600, file, "punchCard");
		}

		[Fact]
		public void PunchCardPaysTheCurrentStampAndRefusesDuringItsCooldownAcrossALaunch()
		{
			var file = new ObfuscatedFile(saveName);
			var gold = new Currency(file, "gold", 0, "Gold");
			PunchCard card = Card(file, gold);

			Assert.True(card.ClaimCurrentReward());
			Assert.Equal(1, gold.amount);
			Assert.Equal(1, card.progress);
			Assert.InRange(card.cooldownTimer.TotalSeconds, 3590.0, 3600.0);
			Assert.False(card.ClaimCurrentReward());
			Assert.Equal(1, gold.amount);
			Assert.Equal(1, card.progress);

			// Saved as on leaving the game; the next launch still has one stamp and the cooldown.
			card.Save();
			gold.Save(file);
			file.Save();
			file = new ObfuscatedFile(saveName);
			gold = new Currency(file, "gold", 0, "Gold");
			card = Card(file, gold);
			Assert.Equal(1, gold.amount);
			Assert.Equal(1, card.progress);
			Assert.False(card.ClaimCurrentReward());

			// On the last stamp with the hour gone by: its 3 gold are paid and the card starts over.
			file.SetInt("punchCard" + PunchCard.progressKey, 4);
			file.SetDateTime("punchCard" + PunchCard.nextRewardKey, DateTime.UtcNow.AddSeconds(-1));
			card = Card(file, gold);
			Assert.True(card.ClaimCurrentReward());
			Assert.Equal(4, gold.amount);
			Assert.Equal(0, card.progress);
		}

		[Fact]
		public void SavedValuesReadBackAndAnEditedValueReadsAsTheDefault()
		{
			var file = new ObfuscatedFile(saveName);
			file.SetInt("gold_amount", 42);
			file.SetString("playerName", "Ann");
			file.SetDateTime("lastPlayed", new DateTime(2020, 1, 2));
			file.Save();

			// The file's name is the same on every launch, and no key is stored in plain text.
			Assert.Equal("a8914276fbca37f3452409978b0ccc80", LorviRo.GetHash(saveName));
			string path = Path.Combine(Application.persistentDataPath, LorviRo.GetHash(saveName) + ".txt");
			byte[] bytes = File.ReadAllBytes(path);
			Assert.DoesNotContain("gold_amount", Encoding.ASCII.GetString(bytes));

			var read = new ObfuscatedFile(saveName);
			Assert.Equal(42, read.GetInt("gold_amount", 5));
			Assert.Equal("Ann", read.GetString("playerName", "?"));
			Assert.Equal(new DateTime(2020, 1, 2), read.GetDateTime("lastPlayed", DateTime.MinValue));

			// A player edits the stored gold and the name: both read as their defaults, the rest still reads.
			bytes[ValueAt(bytes, "gold_amount")] ^= 1;
			bytes[ValueAt(bytes, "playerName") + 1] = (byte)'B'; // after the string's length byte
			File.WriteAllBytes(path, bytes);
			read = new ObfuscatedFile(saveName);
			Assert.Equal(5, read.GetInt("gold_amount", 5));
			Assert.Equal("?", read.GetString("playerName", "?"));
			Assert.Equal(new DateTime(2020, 1, 2), read.GetDateTime("lastPlayed", DateTime.MinValue));
		}

		[Fact]
		public void AClearedFileSavesEmptyAndANullStringSaves()
		{
			var file = new ObfuscatedFile(saveName);
			file.SetInt("gold_amount", 42);
			file.Save();
			file.Clear();
			file.Save();
			Assert.Equal(5, new ObfuscatedFile(saveName).GetInt("gold_amount", 5));

			file.SetInt("gold_amount", 7);
			file.SetString("playerName", null);
			file.Save();
			Assert.Equal(7, new ObfuscatedFile(saveName).GetInt("gold_amount", 5));
		}

		// Index of the stored value that follows a key's hashed name in the file.
		static int ValueAt(byte[] file, string key)
		{
			byte[] name = Encoding.ASCII.GetBytes(LorviRo.GetHash(key));
			int at = file.AsSpan().IndexOf(name);
			Assert.True(at >= 0);
			return at + name.Length;
		}
	}
}
