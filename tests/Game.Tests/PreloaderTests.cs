using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	[Collection("engine")]
	public class PreloaderTests
	{
		[Fact]
		public void LoadScene_FadesIn_LoadsAsync_FadesOut_AndFinishesOnce()
		{
			TestGame.Boot();
			var go = new GameObject("Preloader");
			go.SetActive(false);
			var p = go.AddComponent<Preloader>();
			p.canvasForeground = new GameObject("fg").AddComponent<CanvasGroup>();
			p.progressBar = new GameObject("bar").AddComponent<Image>();
			p.subtitleText = new GameObject("sub").AddComponent<Text>();
			p.tipsText = new GameObject("tip").AddComponent<Text>();
			p.controlsOverlay = new GameObject("controls");
			p.titleOverlay = new GameObject("title");
			p.subtitles = new[] { "one" };
			p.tips = new[] { "tip" };
			go.SetActive(true);
			int finished = 0;
			p.onPreloaderFinished += () => finished++;
			p.LoadScene("SceneNext");
			Assert.True(EngineLoop.RunUntil(() => finished > 0, 5f));
			EngineLoop.RunFor(0.5f);
			Assert.Equal(1, finished);
			Assert.Equal("SceneNext", SceneManager.GetActiveScene().name);
			Assert.Equal(1f, p.progressBar.fillAmount);
			Assert.False(go.activeSelf);
		}
	}
}
