// The game's models read from JSON in the game's own shape, through their own CreateFromJson.
using System;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class ModelTests
{
	[Fact]
	public void PlayerRegainsStaminaFromTheRecoveryChargeAndClampsAtMax()
	{
		// The expected values below follow from a 300 s recovery interval, so the config is set
		// before the player is read.
		GlobalVariables.config = GlobalConfig.CreateFromJson(JSON.Parse("{\"staminaRecoveryInterval\":300}"));
		var player = Player.CreateFromJson(JSON.Parse(
			"{\"id\":7,\"name\":\"Ann\",\"coin\":120,\"stamina\":3,\"max_stamina\":5,\"level\":4," +
			"\"exp_limit\":{\"level\":200,\"level_base\":100},\"unlimited_stamina\":{\"until\":0,\"charge\":450}}"));

		Assert.Equal(7, player.id);
		Assert.Equal("Ann", player.name);
		// nextLevelExp comes from exp_limit's level, 200.
		Assert.Equal(200, player.nextLevelExp);
		Assert.Equal(4, player.Stamina);                       // 450 s of charge is one whole interval
		// 450 s of charge is one 300 s interval plus 150 s, so the next point is 300 - 150 = 150 s
		// away.
		Assert.Equal(150, player.GetTimeUntilNextStaminaRecovery());
		// At 4 of 5 only that one point is missing, so full is also 150 s away.
		Assert.Equal(150, player.GetTimeUntilStaminaFull());
		Assert.False(player.IsStaminaUnlimited());

		var full = Player.CreateFromJson(JSON.Parse("{\"stamina\":4,\"max_stamina\":5,\"unlimited_stamina\":{\"charge\":3000}}"));
		// 3000 s is ten intervals, far more than the one missing point, and stamina stops at
		// max_stamina, 5.
		Assert.Equal(5, full.Stamina);
		Assert.Equal(0, full.GetTimeUntilStaminaFull());
	}

	[Fact]
	public void MalformedFieldsTakeTheCodesPaths()
	{
		Assert.Null(ProfitSummary.CreateFromJson(JSON.Parse("{\"type\":\"coin\"}")));   // type names are case-sensitive
		Assert.Null(Player.CreateFromJson(JSON.Parse("[1,2]")));                          // not an object
		// An id that is not a number throws rather than returning null.
		Assert.Throws<FormatException>(() => Mail.CreateFromJson(JSON.Parse("{\"id\":\"x1\"}")));
		var mail = Mail.CreateFromJson(JSON.Parse("{\"id\":\"1\",\"attach_type0\":\"Gem\"}"));
		// An unknown attachment type reads as None.
		Assert.Equal(Mail.AttachmentType.None, mail.attachmentTypes[0]);
	}
}
