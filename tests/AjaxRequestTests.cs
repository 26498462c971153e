/*
 * Each test points Http.serverUrl at a local ReplyServer that answers with a set status and body,
 * posts one action through an AjaxRequest added to the game's object, runs a few frames and
 * reports whether the response callback ran. The asserts then check what else the reply changed:
 * the session id stored in PlayerPrefs, the Game.HasInitialAjaxFailes flag and the toast on the
 * overlay canvas. The tests share one started game, so each one sets beforehand any state that it
 * reads afterwards.
 */
using System.Collections.Generic;
using cyberio;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[Collection("started game")]
public class AjaxRequestTests
{
	// Posts one action to a server that answers as given; true when the callback ran.
	static bool Post(string action, int status, string body)
	{
		// Stays false unless AjaxRequest calls back, so the return value tells whether the reply
		// reached the caller at all.
		var called = false;
		// Kept so that the game's own server address can be put back after the post.
		var gameServer = Http.serverUrl;
		using (var server = new ReplyServer { status = status, body = body })
		{
			Http.serverUrl = server.Url;
			try
			{
				var request = Game.instance.gameObject.AddComponent<AjaxRequest>();
				request.Post(new Dictionary<string, string> { { "action", action } }, response => called = true);
				// Three frames are run so that the request can complete and call back before
				// called is read.
				PlayerLoop.Run(3);
			}
			finally
			{
				// Put back even when the post throws, so later tests do not talk to a server that
				// has been disposed.
				Http.serverUrl = gameServer;
			}
		}
		return called;
	}

	[Theory]
	[InlineData("{\"MaintenanceMode\":\"1\",\"SessionID\":\"new\"}")]
	[InlineData("{\"RequiredVersion\":\"9.9\",\"SessionID\":\"new\"}")]
	public void AMaintenanceOrVersionReplyEndsWithoutCallbackOrSessionChange(string reply)
	{
		// A known value, so any change the reply makes to the stored session id shows.
		PlayerPrefs.SetString("prefssessionid", "kept");

		Assert.False(Post("spdata", 200, reply));
		Assert.Equal("kept", PlayerPrefs.GetString("prefssessionid"));
	}

	[Fact]
	public void AReplyStoresItsSessionIdAndOneWithoutClearsIt()
	{
		Assert.True(Post("spdata", 200, "{\"SessionID\":\"abc\"}"));
		Assert.Equal("abc", PlayerPrefs.GetString("prefssessionid"));

		// This reply carries no SessionID, so the key stored by the first post is expected to be
		// removed.
		Assert.True(Post("spdata", 200, "{\"st\":1}"));
		Assert.False(PlayerPrefs.HasKey("prefssessionid"));
	}

	[Theory]
	[InlineData("spdata", true)]
	[InlineData("getguest", true)]
	[InlineData("getcloudmeta", true)]
	[InlineData("setdatapack", false)]
	public void AServerErrorCallsBackOnlyForTheStartActionsAndCloudMeta(string action, bool callsBack)
	{
		// Cleared first because the flag is shared across the collection and another test may have
		// set it.
		Game.HasInitialAjaxFailes = false;

		Assert.Equal(callsBack, Post(action, 500, "error"));
		Assert.Equal(action == "spdata" || action == "getguest", Game.HasInitialAjaxFailes);
		Assert.Contains(Translation.GetText("error-server"), TestScreen.Dump("OverlayCanvas/Toast"));
	}
}
