// The start: TitleScene started through the engine stand-in's frame loop.
using UnityEngine;
using Xunit;

public class TitleSceneTests
{
	[Fact]
	public void TitleSceneStampsTheVersionAndLoadsTheStoredTheme()
	{
		// No scene yet, so the theme can be registered before TitleScene loads and reads the
		// stored theme name.
		using (var run = new GameRun())
		{
			var silver = Engine.NewPrefab("Silver");
			var theme = silver.AddComponent<Theme>();
			var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			theme.resourceNames = new System.Collections.Generic.List<string> { "background" };
			theme.resources = new System.Collections.Generic.List<Object> { sprite };
			PlayerPrefs.SetString("currentTheme", "Silver");
			Engine.RegisterResource("Themes/Silver", silver);

			Engine.LoadScene("TitleScene");
			run.Do("wait 0.5");

			// Read with a default of 0, so 71 shows that the title wrote the key.
			Assert.Equal(71, PlayerPrefs.GetInt("startVersion", 0));
			var target = new GameObject("target").AddComponent<SpriteRenderer>();
			ThemeHelper.ApplyResource(target, "background");
			// The loaded theme maps "background" to its single resource, so the very same sprite
			// instance comes back.
			Assert.Same(sprite, target.sprite);
			Assert.Empty(Engine.Exceptions);
		}
	}
}
