using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Options
{
	public class LocalizationTests : GameTest
	{
		// The language library's current language is static: a fresh process starts in English, and
		// later tests expect it.
		public LocalizationTests()
		{
			Language.SwitchLanguage(LanguageCode.English);
		}

		public override void Dispose()
		{
			Language.SwitchLanguage(LanguageCode.English);
			base.Dispose();
		}

		Text _label;
		TextMesh _mesh;
		UILanguageButton _french;

		// The menu as far as languages go: the selector that restores the saved choice, a label, a 3D
		// label and the French button.
		void Menu()
		{
			GameObject root = OptionsKit.Root("menu");
			OptionsKit.Add<UILanguageSelector>(root, "languages");
			_label = OptionsKit.Add<Text>(root, "continue");
			_label.gameObject.AddComponent<LocalizedText>().key = "CONTINUE";
			_mesh = OptionsKit.Add<TextMesh>(root, "sound");
			_mesh.gameObject.AddComponent<LocalizedTextMesh>().keyValue = "SOUND";
			_french = OptionsKit.Add<UILanguageButton>(root, "french");
			_french.languageCode = "fr";
			root.SetActive(true);
			PlayerLoop.Step();
		}

		[Fact]
		public void ChoosingALanguageRelabelsTheReloadedMenuAndSurvivesARestart()
		{
			PlayerLoop.sceneLoaded += level => Menu();
			Menu();
			Assert.Equal(("Continue", "Sound"), (_label.text, _mesh.text));

			_french.OnPointerClick(null);
			PlayerLoop.Step();
			Assert.Equal("menu", Application.loadedLevelName);
			Assert.Equal(("Continuer", "Son"), (_label.text, _mesh.text));

			// Killed without a quit message, then started again.
			PlayerLoop.Reset();
			Language.SwitchLanguage(LanguageCode.English);
			PlayerLoop.ReloadPlayerPrefs();
			Menu();
			Assert.Equal(LanguageCode.French, Language.CurrentLanguage());
			Assert.Equal("Continuer", _label.text);
		}

		[Fact]
		public void AnEmptyKeyKeepsTheAuthoredTextAndIsReported()
		{
			GameObject root = OptionsKit.Root("menu");
			Text text = OptionsKit.Add<Text>(root, "label");
			text.text = "Authored";
			text.gameObject.AddComponent<LocalizedText>().key = "";
			TextMesh mesh = OptionsKit.Add<TextMesh>(root, "mesh");
			mesh.text = "Authored 3D";
			mesh.gameObject.AddComponent<LocalizedTextMesh>().keyValue = "";
			root.SetActive(true);
			PlayerLoop.Step();

			Assert.Equal(("Authored", "Authored 3D"), (text.text, mesh.text));
			Assert.Single(faults, e => e.Contains("KeyValue") && e.Contains("mesh"));
		}
	}
}
