/*
 * Checks what SceneFixture recorded when the scene first loaded: the main menu's login and
 * survival buttons, its menu1 music, and a non-empty store.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("Game")]
	public class StartTests
	{
		[Fact]
		public void TheGameStartsToTheMainMenuWithItsMusic()
		{
			Assert.Contains("Button: Login to Play Online", SceneFixture.StartScreen);
			Assert.Contains("Button: Play Survival mode against the computer", SceneFixture.StartScreen);
			Assert.Equal("menu1", SceneFixture.StartMusic);
			Assert.NotEmpty(Store.Items);
		}
	}
}
