// J41: the game's models read from JSON in the game's own shape, through their own CreateFromJson.
using System;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class ModelTests
{
	[Fact]
	public void PlayerRegainsStaminaFromTheRecoveryChargeAndClampsAtMax()
	{
		GlobalVariables.config = GlobalConfig.CreateFromJson(JSON.Parse("{\"staminaRecoveryInterval\":300}"));
		var player = Player.CreateFromJson(JSON.Parse(
			"{\"id\":7,\"name\":\"Ann\",\"coin\":120,\"stamina\":3,\"max_stamina\":5,\"level\":4," +
			"\"exp_limit\":{\"level\":200,\"level_base\":100},\"unlimited_stamina\":{\"until\":0,\"charge\":450}}"));

		Assert.Equal(7, player.id);
		Assert.Equal("Ann", player.name);
		Assert.Equal(200, player.nextLevelExp);
		Assert.Equal(4, player.Stamina);                       // 450 s of charge is one whole interval
		Assert.Equal(150, player.GetTimeUntilNextStaminaRecovery());
		Assert.Equal(150, player.GetTimeUntilStaminaFull());
		Assert.False(player.IsStaminaUnlimited());

		var full = Player.CreateFromJson(JSON.Parse("{\"stamina\":4,\"max_stamina\":5,\"unlimited_stamina\":{\"charge\":3000}}"));
		Assert.Equal(5, full.Stamina);
		Assert.Equal(0, full.GetTimeUntilStaminaFull());
	}

	[Fact]
	public void MissionAndMailReadTheirFields()
	{
		var mission = Mission.CreateFromJson(JSON.Parse(
			"{\"id\":\"9000000001\",\"type\":\"PlayCount\",\"target\":3,\"progress\":1,\"reward_coin\":50," +
			"\"parameter_kids\":1,\"parameter_movement\":2,\"parameter_joint\":3,\"mission_text-en270350\":\"play songs\"}"));
		Assert.Equal(9000000001L, mission.id);
		Assert.Equal(0, mission.songId);                        // missing song id falls back to 0
		Assert.Equal(new[] { 1, 2, 3 }, mission.parameters);
		Assert.Equal("play のうち songs", mission.GetDescription());

		var mail = Mail.CreateFromJson(JSON.Parse(
			"{\"id\":\"42\",\"detail\":\"gift\",\"attach_type0\":\"Coin\",\"attach_int0\":100,\"attach_type1\":\"Song\",\"attach_int1\":3,\"attach_int1_attach\":1}"));
		Assert.Equal(42L, mail.id);
		Assert.Equal(new[] { Mail.AttachmentType.Coin, Mail.AttachmentType.Song }, mail.attachmentTypes);
		Assert.Equal(100, mail.attachmentParams[0, 0]);
		Assert.Equal(1, mail.attachmentParams[1, 1]);
	}

	[Theory]
	[InlineData("{\"type\":\"Coin\",\"coinInitial\":10,\"coinFinal\":60}", typeof(CurrencyProfitSummary))]
	[InlineData("{\"type\":\"Currency\",\"currency\":\"diamond\",\"initial\":1,\"final\":3}", typeof(CurrencyProfitSummary))]
	[InlineData("{\"type\":\"Mission\",\"progressInitial\":1,\"progressFinal\":2,\"target\":3}", typeof(MissionProfitSummary))]
	[InlineData("{\"type\":\"Song\",\"songId\":2,\"isNew\":true}", typeof(SongProfitSummary))]
	[InlineData("{\"type\":\"Stamina\",\"maxStamina\":5,\"stamina\":1,\"staminaFinal\":5}", typeof(StaminaProfitSummary))]
	[InlineData("{\"type\":\"Exp\"}", typeof(ExpProfitSummary))]
	[InlineData("{\"type\":\"Item\",\"itemId\":8}", typeof(ItemProfitSummary))]
	[InlineData("{\"type\":\"Image\"}", typeof(ImageProfitSummary))]
	[InlineData("{\"type\":\"ExtremeUnlockPoint\",\"extremeUnlockPointInitial\":1,\"extremeUnlockPointFinal\":2}", typeof(ExtremeUnlockPointProfitSummary))]
	[InlineData("{\"type\":\"UnlockPoint\",\"songId\":2,\"unlockPointInitial\":0,\"unlockPointFinal\":1}", typeof(UnlockPointProfitSummary))]
	[InlineData("{\"type\":\"Collectible\",\"eventId\":1,\"countInitial\":0,\"countFinal\":4}", typeof(CollectibleProfitSummary))]
	[InlineData("{\"type\":\"FirstSevenDayAttendance\"}", typeof(FirstSevenDayAttendanceProfitSummary))]
	[InlineData("{\"type\":\"Text\"}", typeof(TextProfitSummary))]
	public void EachProfitSummaryKindReadsAsItsClass(string json, Type expected)
	{
		var summary = ProfitSummary.CreateFromJson(JSON.Parse(json));
		Assert.IsType(expected, summary);
		if (summary is CurrencyProfitSummary currency && json.Contains("coinFinal"))
		{
			Assert.Equal("Coin", currency.currency);
			Assert.Equal(60, currency.final);
		}
	}

	[Fact]
	public void MalformedFieldsTakeTheCodesPaths()
	{
		Assert.Null(ProfitSummary.CreateFromJson(JSON.Parse("{\"type\":\"coin\"}")));   // type names are case-sensitive
		Assert.Null(Player.CreateFromJson(JSON.Parse("[1,2]")));                          // not an object
		Assert.Throws<FormatException>(() => Mail.CreateFromJson(JSON.Parse("{\"id\":\"x1\"}")));
		var mail = Mail.CreateFromJson(JSON.Parse("{\"id\":\"1\",\"attach_type0\":\"Gem\"}"));
		Assert.Equal(Mail.AttachmentType.None, mail.attachmentTypes[0]);
	}
}
