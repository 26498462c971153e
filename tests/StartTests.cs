/*
 * Checks what the shared start left: sixteen clubs loaded, club 1's name, a server customer whose
 * session, guest key and customer id match the stored preferences, and a start screen showing its
 * new game button and the name pop-up.
 */
using cyberio;
using UnityEngine;
using Xunit;

[Collection("started game")]
public class StartTests
{
	readonly StartedGame game;
	public StartTests(StartedGame game) { this.game = game; }

	[Fact]
	public void AGuestStartLoadsTheDataSignsInAndDrawsTheStartScreen()
	{
		Assert.Equal(16, Game.instance.g_ClubData.Count);
		Assert.Equal("Northport City", Club.GetName(1));

		var customer = Host.Program.server.Find(c => c.SessionID == game.session);
		Assert.NotNull(customer);
		Assert.Equal(PlayerPrefs.GetString("prefguestkey"), customer.PlatformUserID);
		Assert.Equal(customer.CustomerID.ToString(), PlayerPrefs.GetString("prefservercid"));

		Assert.Contains("Button GameCanvas/startScreen/NewGameBtn", game.screen);
		Assert.Contains("UsernameModal", game.screen);
	}
}
