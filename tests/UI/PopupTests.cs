using System;
using UnityEngine;
using Xunit;

namespace Tests.UI
{
	public class PopupTests : GameTest
	{
		// A popup as its prefab is: a panel that slides in and out over 0.5 s.
		static UIPopup Popup()
		{
			var go = new GameObject("popup");
			go.AddComponent<TweenVisibleTransform>().settings = new TweenVisibleTransformSettings
			{
				type = TransformTweenType.POSITION,
				shownValue = Vector3.zero,
				hiddenValue = new Vector3(0f, -500f, 0f),
				showSettings = Tests.Cpt.TweenVisibleTests.Timing(0.5f),
				hideSettings = Tests.Cpt.TweenVisibleTests.Timing(0.5f)
			};
			return go.AddComponent<UIPopup>();
		}

		static void PressBack()
		{
			PlayerLoop.SetKey(KeyCode.Escape, true);
			PlayerLoop.Step();
			PlayerLoop.SetKey(KeyCode.Escape, false);
		}

		[Fact]
		public void PopupShowsThenBackButtonHidesItAndCallsCloseOnce()
		{
			BackButtonState.Clear();
			UIPopup popup = Popup();
			PlayerLoop.RunFrames(2);
			Assert.False(popup.gameObject.activeSelf);

			int shown = 0, closed = 0;
			popup.Show(() => shown++, () => closed++);
			Assert.True(popup.gameObject.activeSelf);
			PlayerLoop.RunSeconds(0.6f);
			Assert.Equal(1, shown);
			Assert.Equal(0f, popup.transform.localPosition.y, 3);

			PressBack();
			Assert.False(popup.visible);
			Assert.Equal(0, closed); // still sliding out
			PlayerLoop.RunSeconds(0.6f);
			Assert.Equal(1, closed);
			Assert.False(popup.gameObject.activeSelf);
			Assert.Equal(-500f, popup.transform.localPosition.y, 3);

			// Closed for good: the back button no longer reaches it and another close calls nothing.
			PressBack();
			popup.Close();
			PlayerLoop.RunSeconds(0.6f);
			Assert.Equal(1, closed);
			Assert.Equal(1, shown);
		}
	}

	// BackButtonRegister stops making itself once its object is destroyed, which PlayerLoop.Reset does.
	sealed class BackButtonState : BackButtonRegister
	{
		public static void Clear()
		{
			_destroyed = false;
		}
	}
}
